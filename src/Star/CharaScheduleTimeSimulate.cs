/*
 * Replays characters' daily schedules over a time window and forwards the resulting build-map
 * requests. Characters are registered with CreateTable and then AddSumilateState. CalcSimulate
 * merges every character's wake times into one ScheduleTimePack sorted by time and plays them in
 * order, sending keys that share a second as one FieldBuildMap.PlayRequest. CalcSimulate2 walks
 * each character's own list independently. Schedule times are seconds within a day, so both
 * methods reduce the window ends with ScheduleTimeUtil.GetDayTimeSec and add a day-start offset
 * back when issuing requests, then stamp every character with the window end through
 * SetScheduleTime.
 */
using UnityEngine;

namespace Star
{
	public class CharaScheduleTimeSimulate
	{
		//===================================================
		//!< シミュレートキーリスト
		//===================================================
		public class ScheduleTimePack
		{
			/// <summary>
			/// Sized one slot past m_Max; entries 0 to m_EntryNum-1 are kept in ascending m_TimeKey
			/// order.
			/// </summary>
			public ScheduleTimeKey[]	m_Table;				//!< テーブル
			public int					m_EntryNum;				//!< 登録数
			public int					m_Max;					//!< 最大

			/// <summary>
			/// fkeynum should cover every key inserted later; CalcSimulate passes the summed list
			/// counts of all characters.
			/// </summary>
			public ScheduleTimePack( int fkeynum )
			{
				m_Table = new ScheduleTimeKey[fkeynum+1];
				m_Max = fkeynum;
			}

			/// <summary>
			/// Sorted insertion: the new key goes before the first entry with a strictly later
			/// time, so equal times keep their insertion order. Example: times 100, 200, 300 plus a
			/// new 200 shift 300 to slot 3 and write the new key at slot 2.
			/// </summary>
			void InsertTimeKey( int findex, int fsubindex, int ftime )
			{
				int	i;
				int	w;
				int	instindex = m_EntryNum;
				for( i = 0; i < m_EntryNum; i++ )
				{
					if( ftime < m_Table[i].m_TimeKey ) {
						instindex = i;

						w = m_EntryNum;
						while( w > i )
						{
							m_Table[w] = m_Table[w-1];
							w--;
						}

						while( i > 0 )
						{
							if( ( findex < m_Table[i].m_CharaIndex ) || ( ftime < m_Table[i].m_TimeKey ) )
							{
								w = instindex;
								while( w > i )
								{
									m_Table[w] = m_Table[w-1];
									w--;
								}
								instindex = i;
								break;
							}
							i--;
						}
						break;
					}
				}
				m_Table[instindex].m_CharaIndex = findex;
				m_Table[instindex].m_TimeIndex = fsubindex;
				m_Table[instindex].m_TimeKey = ftime;
				m_EntryNum++;
			}

			/// <summary>
			/// Adds one key per segment, keyed by its m_WakeTime, recording the character slot
			/// findex and the segment index so playback can find the segment again.
			/// </summary>
			public void InsertSchedule( UserScheduleData.ListPack pschedule, int findex )
			{
				int	i;
				int	num = pschedule.GetListNum();
				for( i = 0; i < num; i++ )
				{
					InsertTimeKey( findex, i, pschedule.GetTable(i).m_WakeTime );
				}
			}
		};

		/**
		 * 割り込みスケジュール再生用テーブル
		 */
		public struct ScheduleTimeKey
		{
			public int m_CharaIndex;
			public int m_TimeIndex;
			public int m_TimeKey;
		};

		/// <summary>
		/// Only the first m_EntryCharaNum slots are valid, and their positions are the character
		/// indices stored in ScheduleTimeKey.
		/// </summary>
		public FieldObjHandleChara[]	m_EntryCharaTable;			//!< キャラテーブル
		public int						m_EntryCharaNum;			//!< エントリー数
		public int						m_EntryCharaMax;			//!< エントリー最大

		public CharaScheduleTimeSimulate( )
		{
		}
		//===================================================
		/**
		* @brief	シミュレートテーブルを作成する
		*/
		//===================================================
		public void CreateTable( int fnum )
		{
			// Must run before AddSumilateState, which writes into this array.
			m_EntryCharaTable = new FieldObjHandleChara[fnum];
			m_EntryCharaMax = fnum;
		}
		//===================================================
		/**
		* @brief	シミュレートを追加する
		*/
		//===================================================
		public void AddSumilateState( FieldObjHandleChara pstate )
		{
			// Appends at the next free slot, so the array size set by CreateTable limits how many
			// characters can be added.
			m_EntryCharaTable[m_EntryCharaNum] = pstate;
			m_EntryCharaNum++;

		}
		//===================================================
		/**
		* @brief	シミュレートを計算する
		*/
		//===================================================
		public void CalcSimulate( long fstarttime, long fendtime, FieldBuildMap pbuildmap, bool frefresh )
		{
			int	i;
			int	num_max;

			long	sttime = ScheduleTimeUtil.GetDayTimeSec( fstarttime );
			long	edtime = ScheduleTimeUtil.GetDayTimeSec( fendtime );

			// Moving midnight to -1 lets a key at second 0 pass the strict later-than-start test
			// below.
			if( sttime == 0 )
			{
				sttime--;
			}

			long	offssec;
			// offssec is the absolute time at which the day starts, added to day-relative key
			// times when requests are sent; with no start time, the end time's day is used.
			if( fstarttime != 0 )
			{
				offssec = fstarttime - sttime;
			}
			else {
				offssec = fendtime - edtime;
			}

			num_max = 0;
			for( i = 0; i < m_EntryCharaNum; i++ )
			{
				// Refreshing happens before the counts are summed, because those counts size the
				// pack.
				if( frefresh ) {
					m_EntryCharaTable[i].RefleshSchedule( fendtime );
				}
				num_max += m_EntryCharaTable[i].GetScheduleList().GetListNum();
			}

			ScheduleTimePack	pack = new ScheduleTimePack( num_max );
			for( i = 0; i < m_EntryCharaNum; i++ )
			{
				pack.InsertSchedule( m_EntryCharaTable[i].GetScheduleList(), i );
			}
			// If no key is later than sttime, playback starts from the first key only when the
			// window wraps past midnight; otherwise nothing is played.
			int	start_index = ( edtime > sttime ) ? num_max : 0;
			// Example: start 3600, end 7200 and keys 1800, 3600, 5400, 5400, 9000 give start_index
			// 2, since 3600 is not later than the start.
			for( i = 0; i < num_max; i++ )
			{
				if( pack.m_Table[i].m_TimeKey > sttime ) {
					start_index = i;
					break;
				}
			}

			int	wt;
			FieldBuildMapReq	preq = new FieldBuildMapReq();

			// Keys with the same time are played together into one request and sent once; the scan
			// stops at the first key past edtime.
			i = start_index;
			while( i < num_max )
			{
				if( pack.m_Table[i].m_TimeKey > edtime ) {
					break;
				}

				wt = pack.m_Table[i].m_TimeKey;
				for( ; i < num_max; i++ )
				{
					if( pack.m_Table[i].m_TimeKey != wt ) {
						break;
					}
					m_EntryCharaTable[pack.m_Table[i].m_CharaIndex].PlaySceheduleTag( pack.m_Table[i].m_TimeIndex, preq );
				}

				if( preq.IsRequest() )
				{
					pbuildmap.PlayRequest( preq, ScheduleTimeUtil.ChangeUnitTimeSecToBase(offssec+wt) );
					preq.ClearRequest();
				}
			}

			for( i = 0; i < m_EntryCharaNum; i++ )
			{
				// Every character is stamped with fendtime, whether or not any of its keys fell
				// inside the window.
				m_EntryCharaTable[i].SetScheduleTime( fendtime );
			}
		}
		//===================================================
		/**
		* @brief	シミュレートを計算する
		*/
		//===================================================
		public bool CalcSimulate2( long nowTime, long nextTime, FieldBuildMap pbuildmap, bool frefresh, bool isAllSimulate = false )
		{
			int	i;

			// After the refresh, each character is handled on its own, from the time it last
			// played a tag up to nextTime.
			for( i = 0; i < m_EntryCharaNum; i++ )
			{
				if( frefresh ) {
					m_EntryCharaTable[i].RefleshSchedule( nextTime );
				}
			}

			long	sttime, edtime, offssec;
			int		start_index;
			int		j;
			FieldBuildMapReq	preq;
			int execNum = 0;

			int execNumCount;
			for( i = 0; i < m_EntryCharaNum; i ++ ) 
			{
				UserScheduleData.ListPack schedule = m_EntryCharaTable[i].GetScheduleList();

				// 最後に予定を実行した時間より小さければいまは実行できない
				if( m_EntryCharaTable[i].GetLastPlayScheduleTagTime() > nowTime )
				{
					continue;
				}

				sttime = ScheduleTimeUtil.GetDayTimeSec( m_EntryCharaTable[i].GetLastPlayScheduleTagTime() );
				edtime =  ScheduleTimeUtil.GetDayTimeSec( nextTime );
				// With isAllSimulate, a nextTime at exact midnight is read as second 86400, so the
				// whole preceding day is covered.
				if ( isAllSimulate && edtime == 0 )
				{
					edtime += 86400;
				}

				if( sttime == 0 ) {
					sttime--;
				}

				if( nowTime != 0 ) {
					offssec = m_EntryCharaTable[i].GetLastPlayScheduleTagTime() - sttime;
				}else {
					offssec = nextTime - edtime;
				}

				// If no node is later than sttime, scanning starts from the first node.
				start_index = 0;
				for( j = 0; j < schedule.GetListNum(); j++ )
				{
					UserScheduleData.Seg node = schedule.GetTable(j);
					if( node.m_WakeTime > sttime ) {
						start_index = j;
						break;
					}
				}

				preq = new FieldBuildMapReq();
				
				j = start_index;
				execNumCount = 0;
				while( j < schedule.GetListNum() ) 
				{
					// Reaching a node past the window before anything has run falls back to the
					// node just before it, which is replayed only when the character's current
					// tags differ from that node's tag. Example: wake times 0, 28800, 64800 with
					// window 30000 to 40000 start at 64800 and step back to 28800.
					if ( schedule.GetTable(j).m_WakeTime > edtime ) 
					{
						if ( j > 0 && execNumCount == 0 ) 
						{
							j--; // 実行可能な直前のスケジュールを実行する
							UserScheduleData.Seg newNode = schedule.GetTable(j);
							if ( m_EntryCharaTable[i].m_PlayScheduleTag != newNode.m_TagNameID || m_EntryCharaTable[i].m_ScheduleTagID != newNode.m_TagNameID )
							{
								m_EntryCharaTable[i].PlaySceheduleTag( j, preq );
								pbuildmap.PlayRequest( preq, ScheduleTimeUtil.ChangeUnitTimeSecToBase(offssec + schedule.GetTable(j).m_WakeTime) );
								preq.ClearRequest();
								// After playing, differing m_PlayScheduleTag and m_ScheduleTagID
								// count as a failed change: it is logged and no state change time
								// is recorded.
								if ( m_EntryCharaTable[i].m_PlayScheduleTag != m_EntryCharaTable[i].m_ScheduleTagID )
						        {
							        UnityEngine.Debug.LogWarningFormat("スケジュール更新失敗B!!!!!!!!!\n{0}", m_EntryCharaTable[i]);
						        }
								else
								{
									m_EntryCharaTable[i].SetStateChangeTime( offssec + schedule.GetTable(j).m_WakeTime );
									execNumCount ++;
								}
							}
						}
						break;
					}
					// Inside the window each node is played in order, and a failed tag change logs
					// and stops this character early.
					m_EntryCharaTable[i].PlaySceheduleTag( j, preq);
					if( preq.IsRequest() )
					{
						long	offtime = offssec + schedule.GetTable(j).m_WakeTime;
						offtime = ScheduleTimeUtil.ChangeUnitTimeSecToBase( offtime );
						pbuildmap.PlayRequest( preq, offtime );
						preq.ClearRequest();
						if ( m_EntryCharaTable[i].m_PlayScheduleTag != m_EntryCharaTable[i].m_ScheduleTagID )
				        {
					        UnityEngine.Debug.LogWarningFormat("スケジュール更新失敗A!!!!!!!!!\n{0}", m_EntryCharaTable[i]);
							j++;
				            break;
				        }
						m_EntryCharaTable[i].SetStateChangeTime( offssec + schedule.GetTable(j).m_WakeTime );
					}
					j++;
					// Counted for every node played, even when it produced no request.
					execNumCount ++;
				}

				m_EntryCharaTable[i].SetScheduleTime( nextTime );
				execNum += execNumCount;
			}

			// True when any character played a node or the schedules were refreshed.
			return execNum > 0 || frefresh;
		}

		//===================================================
		/**
		* @brief	コマンドパーティーを更新する
		*/
		//===================================================
		public void SetUpPartyCom( FldComPartyScript pcomparty )
		{
			// Queues one ChangeSchedule command per registered character, addressed by its
			// m_ManageID.
			for( int i = 0; i < m_EntryCharaNum; i++ )
			{
				pcomparty.StackSendCmd( FldComPartyScript.eCmd.ChangeSchedule, m_EntryCharaTable[i].m_ManageID, null );
			}
		}
	};
}
