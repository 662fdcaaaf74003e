/*
 * Build-up command whose CalcRequest returns true while it must still wait and false once it has
 * been handled. It first waits for the field handler to become available. Fresh placements and
 * menu points then go straight to BuildToPoint, and fixed models on content points are dropped.
 * Other fixed models are held until their build point node exists, then rebuilt as new non-fixed
 * requests.
 */
namespace Star
{
	/// <summary>
	/// 建物をビルドポイントに建てるコマンド. フィールドの準備ができるまで待ち、保存された建物はその場所ができるまで待つ
	/// </summary>
	public class TownBuildUpBufParam : ITownEventCommand
	{
		/// <summary>
		/// Callback signature that takes the town object handler; this command only passes it on.
		/// </summary>
		public delegate void BuildUpEvent(ITownObjectHandler phandle);

		public int m_BuildPointID;
		public long m_ManageID;
		public int m_ObjID;
		/// <summary>
		/// When false, CalcRequest builds at once; when true, the type of the build point decides
		/// what happens.
		/// </summary>
		public bool m_FixModel;
		public bool m_AccessLinkID;
		public BuildUpEvent m_EventCall;

		public TownBuildUpBufParam(int fbuildpoint, long fmanageid, int fobjid, bool ffixmodel, BuildUpEvent pcallback)
		{
			m_Type = eTownRequest.BuildUp;
			m_BuildPointID = fbuildpoint;
			m_ManageID = fmanageid;
			m_ObjID = fobjid;
			m_FixModel = ffixmodel;
			m_EventCall = pcallback;
			m_Enable = true;
		}

		public override bool CalcRequest(TownBuilder pbuilder)
		{
			ITownObjectHandler field = pbuilder.m_ActPakage.m_TownField;
			// While there is no usable field, the command changes nothing, stays enabled and
			// returns true.
			if (field == null || !field.IsAvailable())
			{
				return m_Enable;
			}
			int type = TownUtility.GetPointToBuildType(m_BuildPointID);
			// Example: a menu-category object goes through a new non-fixed copy even when
			// m_FixModel was set, while any other object passes this command with its own
			// m_FixModel flag.
			if (!m_FixModel || type == TownUtility.POINT_MENU)
			{
				// 保存されたメニュー施設も建てたときと同じくメニューのハンドラで建てる
				pbuilder.BuildToPoint(TownUtility.GetResourceCategory(m_ObjID) == eTownObjectCategory.Menu ? new TownBuildUpBufParam(m_BuildPointID, m_ManageID, m_ObjID, false, m_EventCall) : this, m_FixModel);
				m_Enable = false;
			}
			else if (type == TownUtility.POINT_CONTENT)
			{
				// エリアの中身はエリアが出す
				m_Enable = false;
			}
			else if (pbuilder.GetBuildTree().GetBuildPointTreeNode(m_BuildPointID) != null)
			{
				// 保存されたエリアとその上の建物: 場所ができてから、建てたときと同じく建てる
				if (type == 0)
				{
					// Point type 0 goes through BuildToArea; any other point type becomes a
					// non-fixed BuildToPoint request.
					pbuilder.BuildToArea(new TownBuildUpAreaParam(m_BuildPointID, m_ManageID, m_ObjID));
				}
				else
				{
					pbuilder.BuildToPoint(new TownBuildUpBufParam(m_BuildPointID, m_ManageID, m_ObjID, false, m_EventCall));
				}
				m_Enable = false;
			}
			// If m_Enable is still true here, this is a fixed model whose build point node is not
			// in the tree yet.
			return m_Enable;
		}
	}
}
