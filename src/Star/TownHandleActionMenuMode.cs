/*
 * Handle action that switches menu mode on a town object.
 */
namespace Star
{
	/// <summary>町モードならtrue(キャラアイコン等を表示する)</summary>
	public class TownHandleActionMenuMode : ITownHandleAction
	{
		public bool m_Mode;

		public TownHandleActionMenuMode(bool fmode)
		{
			m_Type = eTownEventAct.MenuMode;
			m_Mode = fmode;
		}
	}
}
