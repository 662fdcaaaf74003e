/*
 * Collects one quest's outcome. During battle it gathers the status, rank, counts, killed enemies
 * and picked-up drops; afterwards it receives the reward totals, the before and after levels,
 * experience and gold, and the per-member CharaData, all filled in from outside. SetupDropItems
 * rebuilds the drop list on resume, while AddItem and AddKilledEnemy grow the records as the fight
 * goes on.
 */
using System.Collections.Generic;

namespace Star
{
	// クエストの結果. バトル中に集計し、クエスト完了通信の後に報酬の前後値が入る.
	public class BattleResult
	{
		public enum eStatus
		{
			None = 0,
			Clear,
			GameOver,
			Retire,
		}

		// パーティメンバー1人分の経験値・親密度の変化.
		public struct CharaData
		{
			public bool m_IsAvailable;
			public long m_MngID;
			public int m_BeforeLv;
			public int m_AfterLv;
			public long m_BeforeExp;
			public long m_AfterExp;
			public long m_AddExp;
			public long[] m_NextExps;
			public int m_BeforeFriendship;
			public int m_AfterFriendship;
			public long m_BeforeFriendshipExp;
			public long m_AfterFriendshipExp;
			public long m_AddFriendshipExp;
			public long[] m_FriendshipNextExps;
		}

		public eStatus m_Status = eStatus.None;
		/// <summary>
		/// -1 means no quest has been set yet.
		/// </summary>
		public int m_QuestID = -1;
		public QuestDefine.eClearRank m_ClearRank = QuestDefine.eClearRank.None;
		public bool m_IsFirstClear;
		public bool m_IsLoserClear;
		public int m_DeadCount;
		public int m_ContinueCount;
		public int m_InterruptFriendUseNum;
		public int m_MasterSkillUseNum;

		// 倒した敵. key=敵ID, value=数.
		public Dictionary<int, int> m_KilledEnemies = new Dictionary<int, int>();
		// 入手済みのドロップ.
		public List<BattleDropItem> m_DropItems = new List<BattleDropItem>();

		public long m_RewardUserExp;
		public long m_RewardCharaExp;
		public long m_RewardFriendshipExp;
		public long m_RewardMasterOrbExp;
		public long m_RewardGold;
		public WWWTypes.QuestReward m_RewardFirst;
		public WWWTypes.QuestReward m_RewardGroup;
		public WWWTypes.QuestReward m_RewardComp;

		public int m_BeforeUserLv;
		public int m_AfterUserLv;
		public long m_BeforeUserExp;
		public long m_AfterUserExp;
		public long[] m_UserNextExps;
		public long m_BeforeGold;
		public long m_AfterGold;
		public int m_BeforeMasterOrbLv;
		public int m_AfterMasterOrbLv;
		public long m_BeforeMasterOrbExp;
		public long m_AfterMasterOrbExp;
		public long[] m_MasterOrbNextExps;

		public CharaData[] m_CharaDatas;

		// 中断から再開した時、既に過ぎたウェーブで落ちたアイテムを入手済みにする.
		public void SetupDropItems(List<BattleDropItems> scheduleItems, int waveIdx)
		{
			// Clears the list first, so calling this again on resume does not double up earlier
			// drops.
			m_DropItems.Clear();
			if (scheduleItems == null)
			{
				return;
			}
			// Waves before waveIdx are finished; for example, waveIdx 2 takes waves 0 and 1, and a
			// shorter schedule list stops the loop early.
			for (int i = 0; i < waveIdx && i < scheduleItems.Count; i++)
			{
				BattleDropItem[] items = scheduleItems[i].Items;
				if (items == null)
				{
					continue;
				}
				for (int j = 0; j < items.Length; j++)
				{
					// Only entries that hold at least one drop item are counted.
					if (items[j] != null && items[j].IsDrop())
					{
						m_DropItems.Add(items[j]);
					}
				}
			}
		}

		public void AddItem(BattleDropItem item)
		{
			m_DropItems.Add(item);
		}

		public void AddKilledEnemy(int enemyID)
		{
			int num;
			// TryGetValue leaves num at 0 for a new ID, so the first kill stores 1.
			m_KilledEnemies.TryGetValue(enemyID, out num);
			m_KilledEnemies[enemyID] = num + 1;
		}
	}
}
