/*
 * One-shot command that moves a building between areas. It empties the source point first, then
 * builds at the destination through a new TownBuildUpAreaParam.
 */
namespace Star
{
	/// <summary>
	/// エリアの建物を別のエリアへ移すコマンド
	/// </summary>
	public class TownBuildMoveAreaParam : ITownEventCommand
	{
		public int m_BaseBuildPoint;
		public int m_BuildPointID;
		public long m_ManageID;
		public int m_ObjID;

		public TownBuildMoveAreaParam(int fbasepoint, int fbuildpoint, long fmanageid, int fobjid)
		{
			m_Type = eTownRequest.BuildUp;
			m_BaseBuildPoint = fbasepoint;
			m_BuildPointID = fbuildpoint;
			m_ManageID = fmanageid;
			m_ObjID = fobjid;
			m_Enable = true;
		}

		public override bool CalcRequest(TownBuilder pbuilder)
		{
			// The source is cleared first because a manage ID search in TownBuildTree returns the
			// first match; otherwise it could find the old point after the building has moved.
			TownBuildLinkPoint node = pbuilder.GetBuildTree().GetBuildPointTreeNode(m_BaseBuildPoint);
			if (node != null)
			{
				node.m_Pakage.BackBuildMode();
				node.ChangeManageID(-1);
			}
			// If the destination point is missing, nothing is built, even though the source has
			// already been emptied.
			if (pbuilder.GetBuildTree().GetBuildPointTreeNode(m_BuildPointID) != null)
			{
				pbuilder.BuildToArea(new TownBuildUpAreaParam(m_BuildPointID, m_ManageID, m_ObjID));
			}
			m_Enable = false;
			return m_Enable;
		}
	}
}
