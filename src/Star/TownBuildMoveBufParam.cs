/*
 * One-shot command that moves a building to another build point by reusing the build-up path with
 * its callback. It then raises a sync key on the builder.
 */
namespace Star
{
	/// <summary>
	/// 建物を別のビルドポイントへ移すコマンド. 移し終えたら同期キーを立ててキャラを戻す
	/// </summary>
	public class TownBuildMoveBufParam : ITownEventCommand
	{
		public int m_BaseBuildPoint;
		public int m_BuildPointID;
		public long m_ManageID;
		public int m_ObjID;
		public int m_SyncKey;
		public TownBuildUpBufParam.BuildUpEvent m_EventCall;

		public TownBuildMoveBufParam(int fbasepoint, int fbuildpoint, long fmanageid, int fobjid, int fsynckey, TownBuildUpBufParam.BuildUpEvent pcallback)
		{
			m_Type = eTownRequest.BuildUp;
			m_BaseBuildPoint = fbasepoint;
			m_BuildPointID = fbuildpoint;
			m_ManageID = fmanageid;
			m_ObjID = fobjid;
			m_SyncKey = fsynckey;
			m_EventCall = pcallback;
			m_Enable = true;
		}

		public override bool CalcRequest(TownBuilder pbuilder)
		{
			TownBuildLinkPoint node = pbuilder.GetBuildTree().GetBuildPointTreeNode(m_BaseBuildPoint);
			// The source is released only if it still holds this manage ID, so a point that
			// another building has already taken is left as it is.
			if (node != null && node.m_AccessMngID == m_ManageID)
			{
				node.m_Pakage.BackBuildMode();
				node.ChangeManageID(-1);
			}
			TownBuildUpBufParam build = new TownBuildUpBufParam(m_BuildPointID, m_ManageID, m_ObjID, false, m_EventCall);
			// The new placement is built non-fixed with m_AccessLinkID set, and it is built even
			// when the source point was not found.
			build.m_AccessLinkID = true;
			pbuilder.BuildToPoint(build);
			// The sync key is raised only after the build request has been issued.
			pbuilder.SetActiveSyncKey(m_SyncKey);
			m_Enable = false;
			return m_Enable;
		}
	}
}
