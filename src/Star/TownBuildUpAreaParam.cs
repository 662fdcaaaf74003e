/*
 * One-shot command that builds at an area point through TownBuilder.BuildToArea, but only when
 * that point exists in the build tree.
 */
namespace Star
{
	/// <summary>
	/// エリアに建物を建てる指定(TownBuilder.BuildToArea)
	/// </summary>
	public class TownBuildUpAreaParam : ITownEventCommand
	{
		public int m_BuildPointID;
		public long m_ManageID;
		public int m_ObjID;

		public TownBuildUpAreaParam(int fbuildpoint, long fmanageid, int fobjid)
		{
			m_Type = eTownRequest.BuildUp;
			m_BuildPointID = fbuildpoint;
			m_ManageID = fmanageid;
			m_ObjID = fobjid;
			m_Enable = true;
		}

		public override bool CalcRequest(TownBuilder pbuilder)
		{
			if (pbuilder.GetBuildTree().GetBuildPointTreeNode(m_BuildPointID) != null)
			{
				pbuilder.BuildToArea(this);
			}
			// When the point is missing, the request is dropped instead of waiting, because false
			// is returned either way.
			m_Enable = false;
			return m_Enable;
		}
	}
}
