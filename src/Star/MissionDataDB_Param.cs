/*
 * Serializable mission row: ordering, action, time limit, popup timing, one reward as type, ID and
 * count, and a target message.
 */
using System;

namespace Star
{
	[Serializable]
	public struct MissionDataDB_Param
	{
		public long m_ID;
		public int m_Category;
		public int m_ListUpNo;
		public int m_ActionNo;
		public long m_LimitTime;
		public ushort m_PopupTiming;
		public int m_RewardType;
		public int m_RewardID;
		public int m_RewardNum;
		public string m_TargetMessage;
		public int m_ExtentionScriptID;
		public int m_ExtentionFunKey;
	}
}
