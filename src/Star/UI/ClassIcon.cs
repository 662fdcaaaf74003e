/*
 * Shows the sprite for a class type on the Image attached to the same object. A class type without
 * its own case clears the sprite. SetActive toggles this object's own GameObject and caches the
 * reference on first use.
 */
namespace Star.UI{
	using UnityEngine;
	using UnityEngine.UI;

	public class ClassIcon : MonoBehaviour{
			[SerializeField]
			private Sprite m_Fighter = null;
			[SerializeField]
			private Sprite m_Magician = null;
			[SerializeField]
			private Sprite m_Priest = null;
			[SerializeField]
			private Sprite m_Knight = null;
			[SerializeField]
			private Sprite m_Alchemist = null;

		private Image m_IconObj = null;
		private GameObject m_GameObject = null;

		public void Apply(eClassType classType){

			// The Image is fetched on every Apply, so it must sit on this same object.
			m_IconObj = GetComponent<Image>();

			switch(classType){
				case eClassType.Fighter:
					m_IconObj.sprite = m_Fighter;
					break;
					
				case eClassType.Magician:
					m_IconObj.sprite = m_Magician;
					break;
					
				case eClassType.Priest:
					m_IconObj.sprite = m_Priest;
					break;
					
				case eClassType.Knight:
					m_IconObj.sprite = m_Knight;
					break;
					
				case eClassType.Alchemist:
					m_IconObj.sprite = m_Alchemist;
					break;
		
				// Values outside the five listed classes leave the icon blank.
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
