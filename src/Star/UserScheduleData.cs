/*
 * Type definitions for a character's daily schedule: typed activity segments, a day's table of
 * them, the playing state (which holds at most one day after StackList) and facility drop records.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// キャラクターの1日のスケジュール. サーバには Play を JSON にして預ける.
	/// </summary>
	public class UserScheduleData
	{
		// 行動の種類.
		public enum eType
		{
			Non,
			Sleep,
			Room,
			Office,
			Town,
			System,
			GoOut,
			Query,
			TimeState,
			TimeChg,
			End,
		}

		public enum eDropCategory
		{
			/// <summary>
			/// Starts at 1, so a default 0 in m_Category names no member.
			/// </summary>
			Money = 1,
			Item,
			KRRPoint,
			Stamina,
			FriendShip,
		}

		// 行動1つ. 時刻は1日の中の秒.
		public class Seg
		{
			public eType m_Type;
			public int m_WakeTime;
			public int m_UseTime;
			public int m_TagNameID;
		}

		// 1日分の行動表. 時刻は 100ns 単位.
		public class ListPack
		{
			public long m_SettingTime;
			public long m_ChangeStateTime;
			public Seg[] m_Table;

			public int GetListNum()
			{
				// A null table counts as empty, but GetTable does no such check.
				return m_Table != null ? m_Table.Length : 0;
			}

			public Seg GetTable(int index)
			{
				return m_Table[index];
			}
		}

		// 再生中のスケジュール.
		public class Play
		{
			public int m_Version;
			public long m_PlayTime;
			public int m_DropItemID = -1;
			public float m_DropMagKey;
			public List<ListPack> m_DayListUp = new List<ListPack>();

			// 新しい1日分に置き換える.
			public void StackList(ListPack pack)
			{
				// Clearing first keeps only the newest day.
				m_DayListUp.Clear();
				m_DayListUp.Add(pack);
			}
		}

		// 施設のドロップ1つ.
		public class DropState
		{
			public eDropCategory m_Category;
			public int m_CategoryNo;
			public int m_Num;
		}
	}
}
