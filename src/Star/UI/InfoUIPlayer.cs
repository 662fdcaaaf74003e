/*
 * Opens an info overlay for a web address: InfoUIArg carries the start URL, and OverlayInfoPlayer
 * passes that URL to InfoUI.Setup once the InfoUI scene is loaded.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 各情報表示画面
	/// </summary>
	public class InfoUIArg : OverlayUIArgBase
	{//Webブラウザ　
		public string m_StartUrl;

		public InfoUIArg(string url)
		{
			m_StartUrl = url;
		}
	}

	// クラス定義
	public class OverlayInfoPlayer : OverlayUIPlayerBase
	{
		protected InfoUI m_InfoUI;
		private SceneDefine.eChildSceneID m_SceneID = SceneDefine.eChildSceneID.InfoUI;

		//==============================================================
		// OverlayBase
		//==============================================================
		public override SceneDefine.eChildSceneID GetUISceneID()
		{
			return m_SceneID;
		}

        protected override void Setup(OverlayUIArgBase arg)
        {
            m_InfoUI = GetUI<InfoUI>();
            InfoUIArg localArg = (InfoUIArg)arg;
            m_InfoUI.Setup(localArg.m_StartUrl);
        }

		/// <summary>
		/// Only forwards to the base handler, so the device back button closes the overlay through
		/// GoToMenuEnd.
		/// </summary>
		protected override void OnClickBackButtonCallBack(bool isShortCut)
		{
			base.OnClickBackButtonCallBack(isShortCut);
		}
	}
}
