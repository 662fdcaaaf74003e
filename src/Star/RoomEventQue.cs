/*
 * Fixed-capacity list of pending room commands; pushes beyond m_Max are silently dropped.
 */
using UnityEngine;

namespace Star
{
	public class RoomEventQue
	{
		public int						m_Num;
		public int						m_Max;
		public IRoomEventCommand[]		m_Table;

		public RoomEventQue( int ftablenum )
		{
			m_Table = new IRoomEventCommand[ ftablenum ];
			m_Num = 0;
			m_Max = ftablenum;
		}

		public void PushComCommand( IRoomEventCommand pcmd )
		{
			if( m_Num < m_Max )
			{
				m_Table[ m_Num ] = pcmd;
				m_Num++;
			}
		}

		public int GetComCommandNum()
		{
			return m_Num;
		}

		public IRoomEventCommand GetComCommand( int findex )
		{
			return m_Table[ findex ];
		}

		/// <summary>
		/// Removes commands whose m_Enable is false and keeps the others in order, so [A, B
		/// disabled, C] becomes [A, C] with m_Num 2. The index cnt does not advance after a shift,
		/// so adjacent removals are handled.
		/// </summary>
		public void Flush()
		{
			int cnt,cnt2;
			int flush = 0;
			for( cnt = 0;cnt < m_Num;cnt++)
			{
				if( m_Table[cnt].m_Enable == false )
				{
					m_Table[cnt] = null;
					flush++;
				}
			}
			if(flush == 0)	return;
			{
				cnt = 0;
				while(cnt < m_Num )
				{
					if(m_Table[cnt] == null)
					{
						for(cnt2 = cnt+1;cnt2 < m_Num;cnt2++)
						{
							m_Table[ cnt2-1 ] = m_Table[cnt2];
						}
						m_Num--;
						m_Table[ m_Num ] = null;
					}
					else
					{
						cnt++;
					}
				}
			
			}
		}
	}
}
