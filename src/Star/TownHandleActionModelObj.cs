/*
 * Handle action asking a town object to change its model to an object ID and manage ID.
 */
namespace Star
{
	public class TownHandleActionModelObj : ITownHandleAction
	{
		public int m_ObjectID;
		public long m_ManageID;

		public TownHandleActionModelObj(int fobjid, long fmanageid)
		{
			m_Type = eTownEventAct.ChangeModel;
			m_ObjectID = fobjid;
			m_ManageID = fmanageid;
		}
	}
}
