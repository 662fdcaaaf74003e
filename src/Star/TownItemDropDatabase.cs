/*
 * Builds drop tables for town objects from the level-up database and picks drops by a weighted
 * roll. Rows with a positive limit are grouped by ID, and each group becomes a DropItemTool. Its
 * packages hold a level, a limit, an interval and weighted results. DatabaseSetUp fills the static
 * list once, and the lookups search it by key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Star
{
	public class TownItemDropDatabase
	{
		public struct DropItemData
		{
			public short		m_WakeUp;
			public int			m_ResultNo;
		}

		public struct DropItemPakage
		{
			public int		m_Level;
			public int		m_LimitNum;
			public int		m_ChkTime;
			public DropItemData[]	m_Table;

			/// <summary>
			/// Rolls 0 to 9999 and subtracts the weights in order until the roll reaches 0 or
			/// below. With weights 3000 and 7000, a roll of 2500 picks index 0 and a roll of 5000
			/// picks index 1. A roll still left after the last entry falls back to index 0.
			/// </summary>
			public int CalcItemIndex()
			{//どれを落とすかきめる
				int index = 0;
				int ol = UnityEngine.Random.Range( 0 , 10000 );
			
				while( ol >= 0 )
				{
					if( index >= m_Table.Length )
					{
						index = 0;
						break;
					}
					ol -= m_Table[ index ].m_WakeUp;
					if( ol <= 0 )
					{
						break;
					}
					index++;
				}
				return index;
			}

			public bool IsChkListUpOneItem()
			{
				return	m_Table.Length <= 1;
			}
		}

		public class DropItemTool
		{
			public int				m_KeyID;
			public DropItemPakage[] m_Table;
		}

		public class DropItemList
		{
			public DropItemTool[]	m_DataList;

			//データベースから経験値小道具一覧を作る場所
			public void SetUpResource( TownObjectLevelUpDB pdb )
			{
				int i, max;

				OptionPakage opg = new OptionPakage();

				max = pdb.m_Params.Length;
				for( i = 0 ; i < max ; i++ )
				{//データリストを抜き出す
					if( pdb.m_Params[i].m_LimitNum > 0 )
					{
						OptionPakageKey key = opg.GetKey( pdb.m_Params[i].m_ID );
						key.m_TableID.Add( i );
					}
				}

				max = opg.GetKeyNum();
				m_DataList = new DropItemTool[ opg.GetKeyNum() ];
				for( i = 0 ; i < max ; i++ )
				{
					OptionPakageKey keydata = opg.GetIndexToKey( i );
					m_DataList[i] = new DropItemTool();
					// Entries are filled through ms_DropItemDB, so it must already point at this
					// list, as DatabaseSetUp arranges.
					keydata.MakeOptionKeyData( pdb , ref ms_DropItemDB.m_DataList[i] );
				}
			}

			public DropItemList()
			{
			}
		}

		public class OptionPakageKey
		{
			public int		m_KeyID;
			public List<int> m_TableID = new List<int>();

			public void MakeOptionKeyData( TownObjectLevelUpDB pdata , ref DropItemTool pout )
			{
				int i, j;
				int max = m_TableID.Count;
				pout.m_KeyID = m_KeyID;
				pout.m_Table = new DropItemPakage[ m_TableID.Count ];
				for( i = 0 ; i < max ; i++ )
				{
					int id = m_TableID[i];

					pout.m_Table[i].m_Level = pdata.m_Params[id].m_TargetLv;
					pout.m_Table[i].m_LimitNum = pdata.m_Params[id].m_LimitNum;
					// The interval is stored in milliseconds, so a wake time of 30 gives 30000.
					pout.m_Table[i].m_ChkTime = pdata.m_Params[id].m_WakeTime * 1000;//ミリセコ

					if( pout.m_Table[i].m_LimitNum != 0 )
					{
						// At most 10 results, and never more than the shorter of the two arrays.
						int max2;
						max2 = 10;
						if( max2 > pdata.m_Params[id].m_Parsent.Length )
						{
							max2 = pdata.m_Params[id].m_Parsent.Length;
						}
						if( max2 > pdata.m_Params[id].m_ResultNo.Length )
						{
							max2 = pdata.m_Params[id].m_ResultNo.Length;
						}

						pout.m_Table[i].m_Table = new DropItemData[ max2 ];
						for( j = 0 ; j < max2 ; j++ )
						{
							pout.m_Table[i].m_Table[j].m_ResultNo = (int)pdata.m_Params[id].m_ResultNo[j];
							// Multiplying by 100 puts the weights on the 0 to 9999 roll scale, so
							// 25 becomes 2500.
							pout.m_Table[i].m_Table[j].m_WakeUp   = (short)( pdata.m_Params[id].m_Parsent[j] * 100 );
						}
					}
				}
			}
		}

		public class OptionPakage
		{
			public List<OptionPakageKey> m_List = new List<OptionPakageKey>();

			/// <summary>
			/// Returns the group for this key, adding an empty one if none exists yet.
			/// </summary>
			public OptionPakageKey GetKey( int fkey )
			{
				int i, max;
				OptionPakageKey finddata = null;

				max = m_List.Count;
				for( i = 0 ; i < max ; i++ )
				{
					if( m_List[i].m_KeyID == fkey )
					{
						finddata = m_List[i];
						break;
					}
				}
				if( finddata == null )
				{
					finddata = new OptionPakageKey();
					finddata.m_KeyID = fkey;
					m_List.Add( finddata );
				}

				return	finddata;
			}

			public int GetKeyNum()
			{
				return	m_List.Count;
			}

			public OptionPakageKey GetIndexToKey( int findex )
			{
				return	m_List[findex];
			}
		}

		public static DropItemList	ms_DropItemDB;
		//データベース設定
		public static void DatabaseSetUp()
		{
			if( ms_DropItemDB == null )
			{
				ms_DropItemDB = new DropItemList();
				ms_DropItemDB.SetUpResource( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjLvUpDB );
			}
		}

		/// <summary>
		/// Returns true whether or not DatabaseSetUp has run.
		/// </summary>
		public static bool IsSetUp()
		{
			return true;
		}

		public static void DatabaseRelease()
		{
			ms_DropItemDB = null;
		}

		//選択した小道具から
		//ドロップ一覧を精算する
		public static DropItemTool GetKeyIDToDatabase( int fkeyid )
		{
			if( ms_DropItemDB != null )
			{
				int i, max = ms_DropItemDB.m_DataList.Length;

				for( i = 0 ; i < max ; i++ )
				{
					if( ms_DropItemDB.m_DataList[i].m_KeyID == fkeyid )
					{
						return	ms_DropItemDB.m_DataList[i];
					}
				}
			}
			return	null;
		}

		/// <summary>
		/// Fills pstate from the first package that has this level and a nonzero limit. The count
		/// starts at 0 and the first result becomes the first drop. When no package matches, pstate
		/// is left unchanged but the tool is still returned; null comes back only when the key
		/// lookup fails.
		/// </summary>
		public static DropItemTool CalcDropPeformsnce( ref FieldObjDropItem.DropItemInfo pstate , int fkeyid , int flevel  )
		{
			DropItemTool findtool = GetKeyIDToDatabase( fkeyid );
			if( findtool != null )
			{
				for( int j = 0 ; j < findtool.m_Table.Length ; j++ )
				{
					if( findtool.m_Table[j].m_Level == flevel 
					&& findtool.m_Table[j].m_LimitNum != 0 )
					{
						pstate.m_TableID  = j;
						pstate.m_UpTime		  = findtool.m_Table[j].m_ChkTime;
						pstate.m_LimitNum	  = findtool.m_Table[j].m_LimitNum;
						pstate.m_FirstDropID  = findtool.m_Table[j].m_Table[0].m_ResultNo;
						pstate.m_CalcNum	  = 0;
						pstate.m_Max		  = false;
						break;
					}
				}
			}
			return	findtool;
		}
	}
}
