/*
 * Handle action that sets or clears a town object's touch selection.
 */
namespace Star
{
	public class TownHandleActionTouchSelect : ITownHandleAction
	{
		public bool m_Select;

		public TownHandleActionTouchSelect(bool fselect)
		{
			m_Type = eTownEventAct.SelectTouch;
			m_Select = fselect;
		}
	}
}
