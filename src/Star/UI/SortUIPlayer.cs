/*
 * Opens a sort overlay. SortUIArg carries the usage type and the callback run when the sort is
 * applied. OverlaySortPlayer always uses the SortUI scene, passes both values to SortUI and closes
 * the overlay when SortUI raises OnStartOut.
 */
using System;

namespace Star.UI
{
	/// <summary>
	/// Sort画面
	/// </summary>
	public class SortUIArg : OverlayUIArgBase
	{
		public UISettings.eUsingType_Sort m_UsingType;
		public Action m_OnFilterExecute;

		/// <summary>
		/// 一般的なフィルター構成
		/// </summary>
		public SortUIArg(UISettings.eUsingType_Sort usingType, Action OnExecute)
		{
			m_UsingType = usingType;
			m_OnFilterExecute = OnExecute;
		}
	}

	// クラス定義
	public class OverlaySortPlayer : OverlayUIPlayerBase
	{
		protected SortUI m_SortUI;
		private SceneDefine.eChildSceneID m_SceneID = SceneDefine.eChildSceneID.SortUI;

		//==============================================================
		// OverlayBase
		//==============================================================
		public override SceneDefine.eChildSceneID GetUISceneID()
		{
			return m_SceneID;
		}

        protected override void Setup(OverlayUIArgBase arg)
        {
            m_SortUI = GetUI<SortUI>();
            // The cast throws for any other argument type.
            SortUIArg sortArg = (SortUIArg)arg;
            // 呼び出し先の使用状況を元に設定
            m_SortUI.Setup(sortArg.m_UsingType, sortArg.m_OnFilterExecute);
            // PlayOut終了時にオーバーレイ終了
            m_SortUI.OnStartOut += GoToMenuEnd;
        }

		/// <summary>
		/// Forwards to the base, so the back button closes the overlay through GoToMenuEnd.
		/// </summary>
		protected override void OnClickBackButtonCallBack(bool isShortCut)
		{
			base.OnClickBackButtonCallBack(isShortCut);
		}
	}
}
