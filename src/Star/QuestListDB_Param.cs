/*
 * Serializable quest row: name, background and BGM cues, stamina cost, wave IDs, ADV hooks, byte
 * flags, CPU friend setup, drop modifiers and rewards.
 */
using System;

namespace Star
{
	[Serializable]
	public struct QuestListDB_Param
	{
		public int m_ID;
		public string m_QuestName;
		public int m_BgID;
		public string m_BGMCueName;
		public string m_LastWaveBGMCueName;
		public int m_Stamina;
		/// <summary>
		/// QuestListDB_Ext.GetWaveNum skips slots holding -1.
		/// </summary>
		public int[] m_WaveIDs;
		public int m_AdvID_Prev;
		public int m_AdvID_After;
		public int m_AdvID_AfterBranch;
		public byte m_IsAdvOnly;
		public byte m_IsHideElement;
		public byte m_IsLoserBattle;
		public byte m_IsRetryLimit;
		public byte m_IsWarning;
		public int m_StoreReview;
		public int m_CpuFriendCharaID;
		public int m_CpuFriendCharaLv;
		public int m_CpuFriendLimitBreak;
		public int m_CpuFriendSkillLv;
		public int m_CpuFriendWeaponID;
		public int m_CpuFriendWeaponLv;
		public int[] m_ItemDropCorrectCharaIDs;
		public float m_ItemDropProbabilityAdd;
		public long m_RewardMoney;
		public long m_RewardUserExp;
		public long m_RewardCharaExp;
		public long m_RewardFriendshipExp;
		public long m_RewardMasterOrbExp;
	}
}
