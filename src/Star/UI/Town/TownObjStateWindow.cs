/*
 * Shows one town object's details through TownObjInfo, keyed by a management ID, and closes from
 * its close, back or cancel callbacks.
 */
namespace Star.UI.Town
{
	using UnityEngine;
	using UnityEngine.UI;

	public class TownObjStateWindow : UIGroup
	{

		// ---------------------------------------
		// Data members

		private long	m_ObjMngID;

		[SerializeField]
		private TownObjInfo		m_ObjInfo;
		
		// ---------------------------------------
		// Public methods

		/// <summary>
		/// ウィンドウを開く
		/// </summary>
		public void Open(long mngID)
		{
			m_ObjMngID = mngID;

			// Details are filled only when GameSystem exists and is available, but the window
			// opens either way.
			if(SingletonMonoBehaviour<GameSystem>.Inst != null
				&& SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
			{
				this.Apply();
			}

			base.Open();
		}

		public void OnClickCloseButtonCallBack()
		{
			this.Close();
		}

		public void OnBackButtonCallBack()
		{
			this.Close();
		}
		
		public void OnCancelButtonCallBack()
		{
			this.Close();
		}

		// ---------------------------------------
		// Protected methods

		private void Apply()
		{
			m_ObjInfo.Apply(m_ObjMngID);
		}
	}
}
