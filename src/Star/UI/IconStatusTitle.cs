/*
 * Swaps a serialized title image to the sprite of a stat type. CharaIconFrame uses it to label its
 * detail line, and each stat has its own assigned sprite.
 */
namespace Star.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class IconStatusTitle : MonoBehaviour {

		public enum eType{
			Lv,
			Hp,
			Atk,
			Mgc,
			Def,
			MDef,
			Spd,
			Cost,
		}

		[SerializeField]
		private Sprite m_SpriteLv = null;
		[SerializeField]
		private Sprite m_SpriteHp = null;
		[SerializeField]
		private Sprite m_SpriteAtk = null;
		[SerializeField]
		private Sprite m_SpriteMgc = null;
		[SerializeField]
		private Sprite m_SpriteDef = null;
		[SerializeField]
		private Sprite m_SpriteMDef = null;
		[SerializeField]
		private Sprite m_SpriteSpd = null;
		[SerializeField]
		private Sprite m_SpriteCost = null;

		[SerializeField]
		private Image m_Image = null; 

		/// <summary>
		/// There is no default case, so a value outside the enum leaves the current sprite in
		/// place.
		/// </summary>
		public void Apply(eType type){
			switch(type){
				case eType.Lv:
					m_Image.sprite = m_SpriteLv;
					break;

				case eType.Hp:
					m_Image.sprite = m_SpriteHp;
					break;

				case eType.Atk:
					m_Image.sprite = m_SpriteAtk;
					break;

				case eType.Mgc:
					m_Image.sprite = m_SpriteMgc;
					break;

				case eType.Def:
					m_Image.sprite = m_SpriteDef;
					break;

				case eType.MDef:
					m_Image.sprite = m_SpriteMDef;
					break;

				case eType.Spd:
					m_Image.sprite = m_SpriteSpd;
					break;

				case eType.Cost:
					m_Image.sprite = m_SpriteCost;
					break;
			}
		}
		
	}
}
