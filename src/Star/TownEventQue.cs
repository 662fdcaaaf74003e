/*
 * Fixed-size queue of town event commands. Commands are appended until the table is full, and any
 * later pushes are silently dropped. Flush removes the commands whose m_Enable is false and shifts
 * the rest down, keeping their order.
 */
using UnityEngine;

namespace Star
{
	public class TownEventQue
	{	//タウン内の命令を置いておく場所
		public int					m_Num;
		public int					m_Max;
		public ITownEventCommand[]	m_Table;

		//命令テーブルの大きさ
		public static class eMaxCommad
		{
			public const int Command_60 = 60;
		}

		public TownEventQue(int ftablenum)
		{
			m_Table = new ITownEventCommand[ftablenum];
			m_Num = 0;
			m_Max = ftablenum;
		}

		public void PushComCommand(ITownEventCommand pcmd)
		{
			if (m_Num < m_Max)
			{
				m_Table[m_Num] = pcmd;
				m_Num++;
			}
		}
		//入っている個数
		public int GetComCommandNum()
		{
			return m_Num;
		}
		// 命令
		public ITownEventCommand GetComCommand(int findex)
		{
			return m_Table[findex];
		}

		public void Flush()
		{
			int i, j;
			int c = 0;
			//命令がなくなったら、nullにして数を覚えていく
			for (i = 0; i < m_Num; i++)
			{
				if (!m_Table[i].m_Enable)
				{
					m_Table[i] = null;
					c++;
				}
			}
			//nullが入っていたら詰める。
			if (c != 0)
			{
				// Example: [A, null, B, null] with m_Num 4 becomes [A, B] with m_Num 2. i does not
				// advance after a shift, so a null moved into slot i is checked as well.
				i = 0;
				while (i < m_Num)
				{
					if (m_Table[i] == null)
					{
						for (j = i + 1; j < m_Num; j ++)
						{
							m_Table[j - 1] = m_Table[j];
						}
						m_Num--;
						m_Table[m_Num] = null;
					}
					else
					{
						i++;
					}
				}
			}
		}
	}
}
