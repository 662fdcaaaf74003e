/*
 * Holds the candidate next actions for a character mode. It uses a fixed array with one slot per
 * eMode value, filled from the table that RoomAnimePlay returns for a given mode, plus a count of
 * the slots in use.
 */
using UnityEngine;


namespace Star
{
	//待機行動時に内部で使用する状態遷移の構造体みたいなもの.
	public class RoomCharaActMode
	{
		public enum eMode
		{
			None = -1,

			Idle = 0,		//待機.
			Move,			//移動.
			Tweet,			//つぶやく.
			Enjoy,			//楽しむ.
			Rejoice,		//喜ぶ.
			ObjEvent,		//オブジェクトイベント.
			Sleep,			//寝る.
			RoomOut,		//ルームを去る.

			Max,
		}
		public struct NextActionState
		{
			public eMode	m_Type;			//どっちの行動にするのか.
			public float	m_Per;			//排他パーセント.
		}

		public int	m_NextActionNum;			//次アクションで遷移するうちで出力可能な行動数.
		public NextActionState[]	m_NextActionPer;	//行動可能なパーセンテージ配列.

		public RoomCharaActMode()
		{
			m_NextActionPer = new RoomCharaActMode.NextActionState[(int)eMode.Max];
		}

		public static RoomCharaActMode.eMode GetNameToMode( string fname )
		{
			// The loop starts at None, so the name "None" and any unknown name both give None.
			for( RoomCharaActMode.eMode einum = eMode.None ; einum < eMode.Max ; einum++ )
			{
				if( einum.ToString() == fname )
					return einum;
			}

			return eMode.None;
		}

		public void ResetNextActionPer( RoomCharaActMode.eMode fmode )
		{
			int loop , mtype;
			RoomAcitionWakeUp wake = RoomAnimePlay.GetNextActionParam(fmode);

			// Only the first m_NextActionNum entries are meaningful; later slots keep values from
			// earlier calls.
			m_NextActionNum = mtype = wake.m_Table.Length;

			for( loop = 0 ;loop<mtype;loop++ )
			{
				m_NextActionPer[loop].m_Type = wake.m_Table[loop].m_Type;
				m_NextActionPer[loop].m_Per = wake.m_Table[loop].m_Percent;
			}
		}
	}
}
