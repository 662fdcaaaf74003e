/*
 * Help screen state: the shared child-scene base drives loading and closing, and this class only
 * supplies the state ID and calls the UI's Setup.
 */
using Star.UI.Menu;

namespace Star
{
	/// <summary>
	/// ヘルプ画面. 戻るとメニュートップへ.
	/// </summary>
	public class MenuState_Help : MenuState_ChildSceneBase<MenuHelpUI>
	{
		public MenuState_Help(MenuMain owner) : base(owner, SceneDefine.eChildSceneID.MenuHelpUI, eSceneInfo.Menu)
		{
		}

		public override int GetStateID()
		{
			return (int)STATE.HELP;
		}

		protected override void Setup()
		{
			m_UI.Setup();
		}
	}
}
