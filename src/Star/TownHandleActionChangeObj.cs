/*
 * Handle action asking a town object to change to another object ID and manage ID.
 */
namespace Star
{
	public class TownHandleActionChangeObj : ITownHandleAction
	{
		public int m_ObjectID;
		public long m_ManageID;

		public TownHandleActionChangeObj(int fobjid, long fmanageid)
		{
			m_Type = eTownEventAct.ChangeObject;
			m_ObjectID = fobjid;
			m_ManageID = fmanageid;
		}
	}
}
