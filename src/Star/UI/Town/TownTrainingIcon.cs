/*
 * A clickable icon that forwards clicks to the scene's TownMain, which it finds at Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
	public class TownTrainingIcon : MonoBehaviour
	{
		[SerializeField] private Image	m_IconImage;

		TownMain m_TownMain;

		/// <summary>
		/// アイコン表示用に仮で使っている.
		/// </summary>
		long m_CharaMngID;


		void Start () 
		{
			m_TownMain = GameObject.FindObjectOfType<TownMain>();
			// m_CharaMngID is set to -1 right before the check, so Start always hides the icon
			// image.
			m_CharaMngID = -1;

			// アイコンのアクティブ切り替え.
			if( m_CharaMngID != -1 )
			{
				this.m_IconImage.gameObject.SetActive( true );
			}
			else
			{
				this.m_IconImage.gameObject.SetActive( false );
			}
		}

		public void OnClickIconCallBack()
		{
			m_TownMain.OnClickTrainingIcon();
		}
	}
}
