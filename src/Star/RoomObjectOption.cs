/*
 * Loads a table of room-object option rows and regroups them into one RoomOptionTool per group ID
 * for lookup at run time. SetUpResource first collects the row indices for each group with
 * OptionPakage, keeping groups in the order they first appear. It then sizes each tool's table
 * with OptionPakageKey.GetOptionKeyNum and fills it with MakeOptionKeyData, so both methods must
 * count rows the same way. The loaded list sits in the static ms_RoomObjectOptionListDB, which
 * DatabaseSetUp, IsSetUp, GetRoomObjectOption and RoomObjectDatabaseRelease share.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
/// <summary>
/// Asset holding the raw option rows; each row carries a group, an attach type, an active bit mask,
/// and four make IDs with X/Y offsets.
/// </summary>
public class RoomObjectOptionListDB : ScriptableObject
{
	public RoomObjectOptionListDB_Param[] m_Params;
}

public class RoomObjectOption
{
	/// <summary>
	/// Null until DatabaseSetUp runs and again after RoomObjectDatabaseRelease; GetRoomObjectOption
	/// returns null while it is null.
	/// </summary>
	public static RoomObjecOptiontDataList 	ms_RoomObjectOptionListDB;

    public class RoomObjecOptiontDataList : IDataBaseResource
    {
	    public RoomOptionTool[]		m_DataID;

        /// <summary>
        /// Expects pdataobj to be a RoomObjectOptionListDB. Example: rows with groups 5, 3, 5 give
        /// two tools, group 5 built from rows 0 and 2 and group 3 from row 1.
        /// </summary>
        public override void SetUpResource(Object pdataobj)
        {
            RoomObjectOptionListDB data = pdataobj as RoomObjectOptionListDB;

            int ncou, ntable;
            OptionPakage objoption = new OptionPakage();
            OptionPakageKey skey;
            ntable = data.m_Params.Length;
            for (int i = 0; i < ntable; i++)
            {
                // GetKey creates the group entry the first time a group appears, so every row
                // lands in exactly one group.
                skey = objoption.GetKey(data.m_Params[i].m_Group);
                skey.m_TableID.Add(i);
            }

            ncou = objoption.GetKeyNum();
            m_DataID = new RoomOptionTool[objoption.GetKeyNum()];
            for (int i = 0; i < ncou; i++)
            {
                skey = objoption.GetIndexToKey(i);
                m_DataID[i] = new RoomOptionTool();
                m_DataID[i].m_ID = skey.m_GroupID;
                // The table length must equal the number of entries MakeOptionKeyData writes, or
                // the writes would run past the array.
                m_DataID[i].m_Table = new RoomObjOptionKey[skey.GetOptionKeyNum(data)];
                skey.MakeOptionKeyData(data, ref m_DataID[i]);
            }
        }
    }


    public class RoomOptionTool
	{
		public uint				m_ID;
		public RoomObjOptionKey[]	m_Table;
	}

	/// <summary>
	/// Creates and loads the list only once; later calls do nothing until RoomObjectDatabaseRelease
	/// clears the field.
	/// </summary>
	public static void DatabaseSetUp()
	{
		if ( ms_RoomObjectOptionListDB == null ) {
			ms_RoomObjectOptionListDB = new RoomObjecOptiontDataList();
			ms_RoomObjectOptionListDB.LoadResInManager( "Prefab/Room/Action/RoomObjectOptionList",".asset" );
		}
	}
	/// <summary>
	/// Must follow DatabaseSetUp, because it reads m_Active straight from the static list.
	/// </summary>
	public static bool IsSetUp()
	{
		return ms_RoomObjectOptionListDB.m_Active;
	}

	/// <summary>
	/// Releases the loaded resource and clears the field, so a later DatabaseSetUp loads it again.
	/// </summary>
	public static void RoomObjectDatabaseRelease()
	{
		if ( ms_RoomObjectOptionListDB != null ) {
			ms_RoomObjectOptionListDB.Release();
		}
		ms_RoomObjectOptionListDB = null;
	}

	/// <summary>
	/// Linear search by group ID; returns the first tool whose m_ID matches, or null if none does.
	/// </summary>
	public static RoomOptionTool GetRoomObjectOption( uint fkeyid )
	{
		if ( ms_RoomObjectOptionListDB == null ) { return null; }

		int ncount = ms_RoomObjectOptionListDB.m_DataID.Length;
		for( int i=0;i<ncount;i++ ) {
			if ( ms_RoomObjectOptionListDB.m_DataID[i].m_ID == fkeyid ) {
				return ms_RoomObjectOptionListDB.m_DataID[i];
			}
		}

		return null;
	}

	public class OptionPakage
	{
		public List<OptionPakageKey>	m_List = new List<OptionPakageKey>();

		/// <summary>
		/// Find-or-create: returns the existing entry for fkey or appends a new one, so the list
		/// order is the order in which groups first appear.
		/// </summary>
		public OptionPakageKey GetKey( uint fkey )
		{
			int ni,count;
			OptionPakageKey skey;

			skey = null;
			count = m_List.Count;
			for( ni=0;ni<count;ni++ ) {
				if ( m_List[ni].m_GroupID == fkey ) {
					skey = m_List[ni];
					break;
				}
			}
			//	リストに見つからねばクリエイト
			if ( skey == null ) {
				skey = new OptionPakageKey();
				skey.m_GroupID = fkey;
				m_List.Add( skey );
			}

			return skey;
		}

		public int GetKeyNum()
		{
			return m_List.Count;
		}

		public OptionPakageKey GetIndexToKey( int findex )
		{
			return m_List[findex];
		}
	}

	public class OptionPakageKey
	{
		public uint			m_GroupID;
		/// <summary>
		/// Indices into pdata.m_Params of every row in this group, in row order.
		/// </summary>
		public List<int>	m_TableID = new List<int>();
		
		/// <summary>
		/// Counts one table entry per set bit among the low four bits of m_ActiveNum, for every row
		/// whose attach type is not 0; both attach-type branches count alike. Example: m_ActiveNum
		/// 5 (bits 1 and 4) adds 2, and any higher bits are ignored.
		/// </summary>
		public int GetOptionKeyNum(RoomObjectOptionListDB pdata)
		{
			int ni,count;
			int ncount = 0;
			count = m_TableID.Count;
			for( ni=0;ni<count;ni++ ) {
				if ( pdata.m_Params[m_TableID[ni]].m_AttachType != 0 ) {
					if ( pdata.m_Params[m_TableID[ni]].m_AttachType == 1 ) {	// End of open.
						//	Open.
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&1) != 0 ) { ncount++; }
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&2) != 0 ) { ncount++; }
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&4) != 0 ) { ncount++; }
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&8) != 0 ) { ncount++; }
					}
					else {	//	End of close.
						//	Close.
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&1) != 0 ) { ncount++; }
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&2) != 0 ) { ncount++; }
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&4) != 0 ) { ncount++; }
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&8) != 0 ) { ncount++; }
					}
				}
			}

			return ncount;
		}

		/// <summary>
		/// Writes entries in the same order GetOptionKeyNum counts them: rows in group order, and
		/// within a row bits 1, 2, 4 and 8, using make ID and offsets 0, 1, 2 and 3. Each entry's
		/// m_Key is the row's attach type cast to byte. pout.m_Table must already have the counted
		/// length.
		/// </summary>
		public void MakeOptionKeyData( RoomObjectOptionListDB pdata, ref RoomOptionTool pout )
		{
			int ni,count;
			// Next free slot in pout.m_Table; it keeps running across all rows of the group, so a
			// later row's entries follow an earlier row's.
			int ncount = 0;
			count = m_TableID.Count;
			for( ni=0;ni<count;ni++ ) {
				if ( pdata.m_Params[m_TableID[ni]].m_AttachType != 0 ) {
					if ( pdata.m_Params[m_TableID[ni]].m_AttachType == 1 ) {	// End of open.
						//	Open.
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&1) != 0 ) {
							pout.m_Table[ncount].m_Key = (byte)pdata.m_Params[m_TableID[ni]].m_AttachType;
							pout.m_Table[ncount].m_MakeID = pdata.m_Params[m_TableID[ni]].m_MakeID0;
							pout.m_Table[ncount].m_PosX = pdata.m_Params[m_TableID[ni]].m_ObjOffsetX0;
							pout.m_Table[ncount].m_PosY = pdata.m_Params[m_TableID[ni]].m_ObjOffsetY0;
							ncount++;
						}
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&2) != 0 ) {
							pout.m_Table[ncount].m_Key = (byte)pdata.m_Params[m_TableID[ni]].m_AttachType;
							pout.m_Table[ncount].m_MakeID = pdata.m_Params[m_TableID[ni]].m_MakeID1;
							pout.m_Table[ncount].m_PosX = pdata.m_Params[m_TableID[ni]].m_ObjOffsetX1;
							pout.m_Table[ncount].m_PosY = pdata.m_Params[m_TableID[ni]].m_ObjOffsetY1;
							ncount++;
						}
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&4) != 0 ) {
							pout.m_Table[ncount].m_Key = (byte)pdata.m_Params[m_TableID[ni]].m_AttachType;
							pout.m_Table[ncount].m_MakeID = pdata.m_Params[m_TableID[ni]].m_MakeID2;
							pout.m_Table[ncount].m_PosX = pdata.m_Params[m_TableID[ni]].m_ObjOffsetX2;
							pout.m_Table[ncount].m_PosY = pdata.m_Params[m_TableID[ni]].m_ObjOffsetY2;
							ncount++;
						}
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&8) != 0 ) {
							pout.m_Table[ncount].m_Key = (byte)pdata.m_Params[m_TableID[ni]].m_AttachType;
							pout.m_Table[ncount].m_MakeID = pdata.m_Params[m_TableID[ni]].m_MakeID3;
							pout.m_Table[ncount].m_PosX = pdata.m_Params[m_TableID[ni]].m_ObjOffsetX3;
							pout.m_Table[ncount].m_PosY = pdata.m_Params[m_TableID[ni]].m_ObjOffsetY3;
							ncount++;
						}
					}
					else {	//	End of close.
						//	Close.
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&1) != 0 ) {
							pout.m_Table[ncount].m_Key = (byte)pdata.m_Params[m_TableID[ni]].m_AttachType;
							pout.m_Table[ncount].m_MakeID = pdata.m_Params[m_TableID[ni]].m_MakeID0;
							pout.m_Table[ncount].m_PosX = pdata.m_Params[m_TableID[ni]].m_ObjOffsetX0;
							pout.m_Table[ncount].m_PosY = pdata.m_Params[m_TableID[ni]].m_ObjOffsetY0;
							ncount++;
						}
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&2) != 0 ) {
							pout.m_Table[ncount].m_Key = (byte)pdata.m_Params[m_TableID[ni]].m_AttachType;
							pout.m_Table[ncount].m_MakeID = pdata.m_Params[m_TableID[ni]].m_MakeID1;
							pout.m_Table[ncount].m_PosX = pdata.m_Params[m_TableID[ni]].m_ObjOffsetX1;
							pout.m_Table[ncount].m_PosY = pdata.m_Params[m_TableID[ni]].m_ObjOffsetY1;
							ncount++;
						}
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&4) != 0 ) {
							pout.m_Table[ncount].m_Key = (byte)pdata.m_Params[m_TableID[ni]].m_AttachType;
							pout.m_Table[ncount].m_MakeID = pdata.m_Params[m_TableID[ni]].m_MakeID2;
							pout.m_Table[ncount].m_PosX = pdata.m_Params[m_TableID[ni]].m_ObjOffsetX2;
							pout.m_Table[ncount].m_PosY = pdata.m_Params[m_TableID[ni]].m_ObjOffsetY2;
							ncount++;
						}
						if ( (pdata.m_Params[m_TableID[ni]].m_ActiveNum&8) != 0 ) {
							pout.m_Table[ncount].m_Key = (byte)pdata.m_Params[m_TableID[ni]].m_AttachType;
							pout.m_Table[ncount].m_MakeID = pdata.m_Params[m_TableID[ni]].m_MakeID3;
							pout.m_Table[ncount].m_PosX = pdata.m_Params[m_TableID[ni]].m_ObjOffsetX3;
							pout.m_Table[ncount].m_PosY = pdata.m_Params[m_TableID[ni]].m_ObjOffsetY3;
							ncount++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// One attach entry, produced for each active bit of a row.
	/// </summary>
	public struct RoomObjOptionKey
	{
		public byte		m_Key;			//	アクションタイプ
		public byte		m_MakeID;		//	オープン時に作るオブジェクトID
		public float	m_PosX;			//	クリエイトオブジェクトを横にオフセット(X)位置設置用
		public float	m_PosY;			//	クリエイトオブジェクトを横にオフセット(Y)位置設置用
	}
}
}
