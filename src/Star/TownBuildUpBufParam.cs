namespace Star
{
	/// <summary>
	/// 建物をビルドポイントに建てるコマンド. フィールドの準備ができるまで待つ
	/// </summary>
	public class TownBuildUpBufParam : ITownEventCommand
	{
		public delegate void BuildUpEvent(ITownObjectHandler phandle);

		public int m_BuildPointID;
		public long m_ManageID;
		public int m_ObjID;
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
			if (field != null && field.IsAvailable())
			{
				pbuilder.BuildToPoint(this, m_FixModel);
				m_Enable = false;
			}
			return m_Enable;
		}
	}
}
