/*
 * Menu screen state that shows one child scene UI. Entering starts a ChildSceneUIStep, and each
 * update hands it SetupUI and OnMenuEnd and returns the state ID it gives back. SetupUI stores the
 * UI, runs the subclass Setup and hooks the global back button, which plays the UI out.
 */
using Star.UI;

namespace Star
{
	/// <summary>
	/// 子シーンのUIを1つ出すメニュー画面の共通部. 戻るとメニュートップへ.
	/// </summary>
	public abstract class MenuState_ChildSceneBase<UIType> : MenuState where UIType : MenuUIBase
	{
		protected UIType m_UI = null;

		private ChildSceneUIStep<UIType> m_Step;

		private eSceneInfo m_SceneInfo;

		public MenuState_ChildSceneBase(MenuMain owner, SceneDefine.eChildSceneID childSceneID, eSceneInfo sceneInfo) : base(owner)
		{
			m_Step = new ChildSceneUIStep<UIType>(childSceneID);
			m_SceneInfo = sceneInfo;
		}

		public override void OnStateEnter()
		{
			m_Step.Start();
		}

		public override void OnDispose()
		{
			m_UI = null;
		}

		public override int OnStateUpdate()
		{
			return m_Step.Update(SetupUI, OnMenuEnd);
		}

		/// <summary>
		/// m_UIの準備. 出す前に呼ぶ.
		/// </summary>
		protected abstract void Setup();

		private void SetupUI(UIType ui)
		{
			m_UI = ui;
			// Runs after m_UI is set, so Setup can use it.
			Setup();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.Open();
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, m_SceneInfo);
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
		}

		private int OnMenuEnd()
		{
			// A shortcut choice ends the scene; otherwise the top menu comes back.
			return SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut ? (int)STATE.SHORT_CUT_JUMP : (int)STATE.MAIN;
		}

		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
			SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();
			m_UI.PlayOut();
		}
	}
}
