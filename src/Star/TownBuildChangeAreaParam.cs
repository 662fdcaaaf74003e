/*
 * One-shot town command that tells the handle at a build point to swap its object for another
 * object ID and manage ID.
 */
namespace Star
{
	/// <summary>
	/// エリアの建物を別のものに替えるコマンド
	/// </summary>
	public class TownBuildChangeAreaParam : ITownEventCommand
	{
		public int m_BuildPointID;
		public long m_ManageID;
		public int m_ObjID;

		public TownBuildChangeAreaParam(int fbuildpoint, long fmanageid, int fobjid)
		{
			m_Type = eTownRequest.BuildUp;
			m_BuildPointID = fbuildpoint;
			m_ManageID = fmanageid;
			m_ObjID = fobjid;
			m_Enable = true;
		}

		public override bool CalcRequest(TownBuilder pbuilder)
		{
			TownBuildLinkPoint node = pbuilder.GetBuildTree().GetBuildPointTreeNode(m_BuildPointID);
			// Skips silently when the point is not in the build tree or has no handle yet, and the
			// command is still used up.
			if (node != null && node.m_Pakage.GetHandle() != null)
			{
				node.m_Pakage.GetHandle().RecvEvent(new TownHandleActionChangeObj(m_ObjID, m_ManageID));
			}
			// Returns false after a single pass in every case, unlike TownBuildUpBufParam, which
			// returns true while it still has to wait.
			m_Enable = false;
			return m_Enable;
		}
	}
}
