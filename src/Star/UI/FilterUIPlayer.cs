/*
 * Carries the settings for a filter overlay and plays it: FilterUIArg holds the usage type and the
 * callback run when a filter is applied. OverlayFilterPlayer picks the child scene from that type
 * in Open, then hands both values to the loaded FilterUI in Setup.
 */
using System;

namespace Star.UI
{
	/// <summary>
	/// Filter画面
	/// </summary>
	public class FilterUIArg : OverlayUIArgBase
	{
		public UISettings.eUsingType_Filter m_UsingType;
		public bool m_IsSupportTitleSelect;

		public Action m_OnFilterExecute;

		/// <summary>
		/// 一般的なフィルター構成
		/// </summary>
		public FilterUIArg(UISettings.eUsingType_Filter usingType, Action OnExecute)
		{
			m_UsingType = usingType;
			m_OnFilterExecute = OnExecute;
		}
	}

	// クラス定義
	public class OverlayFilterPlayer : OverlayUIPlayerBase
	{
		protected FilterUI m_FilterUI;
		private SceneDefine.eChildSceneID m_SceneID = SceneDefine.eChildSceneID.FilterUI;
		
		//==============================================================
		// OverlayUIPlayerBase
		//==============================================================
		// 毎回、シーンが生成される | Generate scene every time

		public override void Open(OverlayUIArgBase arg, Action OnClose, Action OnEnd)
		{
			base.Open(arg, OnClose, OnEnd);

			// The cast throws if a different argument type is passed. CharaListView, SupportTitle
			// and Recommend switch to the scrolling filter scene, and every other usage type keeps
			// FilterUI. This runs before the first UpdateStep, which is where the scene ID is
			// first read for loading.
			FilterUIArg localArg = (FilterUIArg)arg;
			switch(localArg.m_UsingType)
			{
				case UISettings.eUsingType_Filter.CharaListView:
				case UISettings.eUsingType_Filter.SupportTitle:
				case UISettings.eUsingType_Filter.Recommend:
					m_SceneID = SceneDefine.eChildSceneID.ScrollFilterUI;
					break;
			}
		}

		//==============================================================
		// OverlayBase
		//==============================================================
		public override SceneDefine.eChildSceneID GetUISceneID()
		{
			return m_SceneID;
		}

        protected override void Setup(OverlayUIArgBase arg)
        {
            m_FilterUI = GetUI<FilterUI>();
            FilterUIArg localArg = (FilterUIArg)arg;
            m_FilterUI.Setup(localArg.m_UsingType, localArg.m_OnFilterExecute);
            m_FilterUI.OnStartOut += GoToMenuEnd;
        }

		protected override void OnClickBackButtonCallBack(bool isShortCut)
		{
			base.OnClickBackButtonCallBack(isShortCut);
		}
	}
}
