/*
 * Friend screen state: a friend-room request from the UI closes the screen like the back button,
 * then jumps to the room scene instead of the usual next state.
 */
using Star.UI.Menu;

namespace Star
{
	/// <summary>
	/// フレンド画面. 戻るとメニュートップへ.
	/// </summary>
	public class MenuState_Friend : MenuState_ChildSceneBase<MenuFriendUI>
	{
		public MenuState_Friend(MenuMain owner) : base(owner, SceneDefine.eChildSceneID.MenuFriendUI, eSceneInfo.Friend)
		{
		}

		public override int GetStateID()
		{
			return (int)STATE.FRIEND;
		}

		public override int OnStateUpdate()
		{
			int next = base.OnStateUpdate();
			// フレンドの部屋へは閉じ終えてから部屋シーンに移る
			return (next != -1 && m_Owner.NextTransitSceneID == SceneDefine.eSceneID.Room) ? (int)STATE.SHORT_CUT_JUMP : next;
		}

		protected override void Setup()
		{
			m_UI.Setup();
			m_UI.OnFriendRoom += OnFriendRoom;
		}

		private void OnFriendRoom()
		{
			// Set before closing starts, so that once the base reports the close finished,
			// OnStateUpdate sees the room scene and returns SHORT_CUT_JUMP.
			m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Room;
			OnClickBackButton(false);
		}
	}
}
