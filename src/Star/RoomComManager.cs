/*
 * Fixed-capacity list of main commands, filled in push order and emptied by Flush.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	///  コマンド＞メインコマンド＞ルーム
	/// </summary>
	public class RoomComManager
	{

		public int m_Num;
		public int m_Max;
		public IMainComCommand[] m_Table;

		public RoomComManager(int ftablenum)
		{
			m_Table = new IMainComCommand[ftablenum];
			m_Num = 0;
			m_Max = ftablenum;
		}

		public void PushComCommand( IMainComCommand pcmd )
		{
			// Pushes beyond the capacity given to the constructor are dropped without notice.
			if(m_Num<m_Max)
			{
				m_Table[m_Num] = pcmd;
				m_Num++;
			}
		}

		public int GetComCommandNum()
		{
			return(m_Num);
		}

		public IMainComCommand GetComCommand( int findex )
		{
			// Slots from m_Num up to capacity hold null.
			return(m_Table[findex]);
		}

		public void Flush()
		{
			for(int i=0;i<m_Num;i++)
			{
				m_Table[i] = null;
			}
			m_Num=0;
		}
	}
}
