/*
 * Shows a limit-break count as a row of pip objects, switching on the first value entries.
 */
namespace Star.UI{
	using UnityEngine;
	using UnityEngine.UI;


	public class LimitBreakIcon : MonoBehaviour{
			[SerializeField]
			private GameObject[] m_IconImageObjs = null;

		private GameObject m_GameObject = null;

		public GameObject GameObject{
			get{
				if(m_GameObject == null){
					m_GameObject = this.gameObject;
				}
				
				return m_GameObject;
			}
		}

		/// <summary>
		/// Example: value 3 with five pips activates indexes 0–2; any value at or above the array
		/// length lights every pip.
		/// </summary>
		public void SetValue(int value){
			for (int i = 0; i < m_IconImageObjs.Length; ++i) {
				m_IconImageObjs[i].SetActive(i < value);
			}
		}
	}
}
