/*
 * Runs the menu scene. Start requests INIT, and GameStateMain builds each screen state through
 * ChangeState from its MenuState.STATE ID, with SHORT_CUT_JUMP mapped to the common final state.
 * When the scene ends, Destroy closes the background and starts unloading the guide child scene,
 * and IsCompleteDestroy reports when that unload has finished.
 */
using UnityEngine;
using Star.UI.Menu;

namespace Star
{
	/// <summary>
	/// メニューシーン本体
	/// </summary>
	public class MenuMain : GameStateMain
	{
		/// <summary>
		/// 案内役の表示. MenuState_Initで取得し, ライブラリ画面で使う.
		/// </summary>
		public Star.UI.NPCCharaDisplayUI m_NpcUI;

		/// <summary>
		/// ライブラリのタイトル/用語画面をどちらで開くか
		/// </summary>
		public MenuLibraryWordUI.eMode LibraryStartMode { get; set; }

		private void Start()
		{
			// Only recorded here; the INIT state is built on the first Update.
			SetNextState((int)MenuState.STATE.INIT);
		}

		protected override void Update()
		{
			// Only forwards to the base state machine.
			base.Update();
		}

		public override GameStateBase ChangeState(int stateID)
		{
			// Reads m_NextStateID, which matches stateID when GameStateMain calls this. MAIN
			// shares TOP's value, so it builds the top state; an unlisted ID such as 11 gives
			// null.
			switch ((MenuState.STATE)m_NextStateID)
			{
				case MenuState.STATE.INIT:						return new MenuState_Init(this);
				case MenuState.STATE.TOP:						return new MenuState_Top(this);
				case MenuState.STATE.USER_INFOMATION:			return new MenuState_UserInfomation(this);
				case MenuState.STATE.FRIEND:					return new MenuState_Friend(this);
				case MenuState.STATE.LIBRARY:					return new MenuState_Library(this);
				case MenuState.STATE.HELP:						return new MenuState_Help(this);
				case MenuState.STATE.OPTION:					return new MenuState_Option(this);
				case MenuState.STATE.NOTIFICATION:				return new MenuState_Notification(this);
				case MenuState.STATE.SUPPORT:					return new MenuState_Support(this);
				case MenuState.STATE.PURCHASE_HISTORY:			return new MenuState_PurchaseHistory(this);
				case MenuState.STATE.PLAYER_MOVE_CONFIGURATION:	return new MenuState_PlayerMoveConfiguration(this);
				case MenuState.STATE.LIBRARY_TITLE:				return new MenuState_LibraryTitle(this);
				case MenuState.STATE.LIBRARY_EVENT:				return new MenuState_LibraryEvent(this);
				case MenuState.STATE.LIBRARY_ORIGINAL_CHARA:	return new MenuState_LibraryOriginalChara(this);
				case MenuState.STATE.SHORT_CUT_JUMP:			return new CommonState_Final(this);
			}
			return null;
		}

		/// <summary>
		/// 案内役の子シーンと背景を破棄する
		/// </summary>
		public override void Destroy()
		{
			SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Close(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low);
			m_NpcUI = null;
			// The unload is asynchronous; IsCompleteDestroy polls it.
			SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(SceneDefine.eChildSceneID.NPCCharaDisplayUI);
		}

		public override bool IsCompleteDestroy()
		{
			return SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(SceneDefine.eChildSceneID.NPCCharaDisplayUI);
		}
	}
}
