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

		protected override void Setup()
		{
			m_UI.Setup();
		}
	}
}
