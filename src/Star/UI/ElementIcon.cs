/*
 * Shows the sprite for an element type on the Image attached to the same object. SetActive toggles
 * this object's GameObject and caches the reference.
 */
namespace Star.UI{
	using UnityEngine;
	using UnityEngine.UI;

	public class ElementIcon : MonoBehaviour{
			[SerializeField]
			private Sprite m_Random = null;
			[SerializeField]
			private Sprite m_Fire = null;
			[SerializeField]
			private Sprite m_Water = null;
			[SerializeField]
			private Sprite m_Earth = null;
			[SerializeField]
			private Sprite m_Wind = null;
			[SerializeField]
			private Sprite m_Moon = null;
			[SerializeField]
			private Sprite m_Sun = null;

		private Image m_IconObj = null;
		private GameObject m_GameObject = null;

		public void Apply(eElementType element){

			// Fetched on every call, so the Image must be on this object.
			m_IconObj = GetComponent<Image>();

			switch(element){
				// None has no blank case of its own; it shows the m_Random sprite.
				case eElementType.None:
					m_IconObj.sprite = m_Random;
					break;

				case eElementType.Fire:
					m_IconObj.sprite = m_Fire;
					break;
					
				case eElementType.Water:
					m_IconObj.sprite = m_Water;
					break;
					
				case eElementType.Earth:
					m_IconObj.sprite = m_Earth;
					break;
					
				case eElementType.Wind:
					m_IconObj.sprite = m_Wind;
					break;
					
				case eElementType.Moon:
					m_IconObj.sprite = m_Moon;
					break;
					
				case eElementType.Sun:
					m_IconObj.sprite = m_Sun;
					break;

				// Only values without a case, not None, clear the sprite.
				default:
					m_IconObj.sprite = null;
					break;
			}
		}

		public void SetActive(bool flag)
		{
			if(m_GameObject == null){
				m_GameObject = this.gameObject;
			}

			m_GameObject.SetActive(flag);
		}
	}
}
