/*
 * Static helpers over the room data held by GameSystem.Inst.UserDataMng. They find placements and
 * room objects by category, manage ID or resource ID, and convert placements to the server
 * arrangement format. They also decode a room-list chunk and read or switch a player's active room
 * among a floor group. Apart from ReleaseCheckRoomData, each method expects GameSystem.Inst and
 * its UserDataMng to exist.
 */
using Newtonsoft.Json;

namespace Star
{
	/**
	 * @brief ユーザルーム情報ユーティリティ.
	 */
	public class UserRoomUtil
	{

		/**
		 * @brief カテゴリから配置情報を手に入れる.
		 */
		public static UserRoomData.PlacementData GetCategoryToPlacementData(UserRoomData pbase, eRoomObjectCategory fcategory)
		{
			// Returns the first placement whose object's category matches, or null when none does.
			UserRoomData.PlacementData pariginal;
			int i, l;
			l = pbase.GetPlacementNum();
			for (i = 0; i < l; i++) {
				pariginal = pbase.GetPlacementAt (i);
				if (RoomObjectListUtil.GetIDToCategory (pariginal.m_ObjectID) == fcategory) {
					return pariginal;
				}
			}

			return null;
		}


		/**
		 * @brief ルーム情報クリア.
		 */
		public static void ClearRoomData()
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			//! データクリア.
			pmanager.UserRoomListData.ClearList();
		}

		/**
		 * @brief ルーム追加オブジェクト情報クリア.
		 */
		public static void ClearRoomObjData()
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;

			//! データクリア.
			int		j, jmax;
			// Removes from the end one at a time until the list is empty.
			jmax = pmanager.UserRoomObjDatas.Count;
			for( j = jmax - 1; j >= 0; j -- ) {
				pmanager.UserRoomObjDatas.RemoveAt( j );
			}
		}

		/**
		 * @briefマネージIDからユーザの持っている情報取得.
		 */
		public static UserRoomData GetManageIDToUserRoomData( long fmanageid )
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			return pmanager.UserRoomListData.GetRoomData( fmanageid );
		}

		/**
		 * @brief 配置情報を文字列化する.
		 */
		public static WWWTypes.PlayerRoomArrangement[] CreateRoomDataString( UserRoomData proom )
		{
			// Array length equals the placement count; Dir is stored as its int value.
			WWWTypes.PlayerRoomArrangement[]	wpara = new WWWTypes.PlayerRoomArrangement[ proom.GetPlacementNum() ];

			int	i, j;
			j = proom.GetPlacementNum();
			for( i = 0; i < j; i ++ ) {
				UserRoomData.PlacementData	ppara = proom.GetPlacementAt( i );

				wpara[ i ] = new WWWTypes.PlayerRoomArrangement();
				wpara[ i ].managedRoomObjectId = ppara.m_ManageID;
				wpara[ i ].x = ppara.m_X;
				wpara[ i ].y = ppara.m_Y;
				wpara[ i ].roomNo = ppara.m_RoomNo;
				wpara[ i ].dir = (int)( ppara.m_Dir );
				wpara[ i ].roomObjectId = ppara.m_ObjectID;
			}

			return	wpara;
		}

		/**
		 * @brief ルーム一覧よみとり.
		 */
		//! @attention インストールが更新されてしまった場合などここのデコードに引っかかる.
		public static RoomServerForm.RoomList BuildRoomList( RoomServerForm.DataChunk pchunk )
		{
			// Only data type 0 is decoded, as ASCII JSON; any other type returns null.
			if( pchunk.m_DataType == 0 ) {
				string outstr = System.Text.Encoding.ASCII.GetString( pchunk.m_Data );
				return JsonConvert.DeserializeObject<RoomServerForm.RoomList>( outstr );
			}
			return null;
		}

		/**
		 * @brief マネージIDからユーザ部屋オブジェクト情報取得.
		 */
		public static UserRoomObjectData GetManageIDToUserRoomObjData( long fmanageid )
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			int		j;
			// Returns the first object linked to the manage ID, or null.
			for( j = 0; j < pmanager.UserRoomObjDatas.Count; j ++ ) {
				if( pmanager.UserRoomObjDatas[ j ].IsLinkMngID( fmanageid ) ) {
					return	pmanager.UserRoomObjDatas[ j ];
				}
			}
			return	null;
		}
		/**
		 * @brief マネージIDからユーザ部屋オブジェクト情報取得.
		 */
		public static UserRoomObjectData GetAccessIDToUserRoomObjData( int faccesskey )
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			int		j;
			for( j = 0; j < pmanager.UserRoomObjDatas.Count; j ++ ) {
				// Matches on ResourceID rather than on linked manage IDs.
				if( pmanager.UserRoomObjDatas[ j ].ResourceID == faccesskey ) {
					return	pmanager.UserRoomObjDatas[ j ];
				}
			}
			return	null;
		}

		/**
		 * @brief ユーザ初期取得品確認.
		 */
		public static UserRoomObjectData GetUserRoomObjData( eRoomObjectCategory objCategory, int objID )
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			return pmanager.GetUserRoomObjData( objCategory, objID );
		}

		/**
		 * @brief 初期内装オブジェの取得している数取得.
		 */
		public static int GetUserRoomObjHaveNum()
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			return	pmanager.GetUserRoomObjHaveNum();
		}

		/**
		 * @brief 初期内装オブジェの配置している数取得.
		 */
		public static int GetUserRoomObjPlacementNum()
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;

			return pmanager.GetUserRoomObjPlacementNum();
		}


		/**
		 * @brief 初期内装オブジェの取得している数取得.
		 */
		public static int GetUserRoomObjRemainNum()
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			return	pmanager.GetUserRoomObjRemainNum();
		}

		/**
		 * @brief ルームアレンジのIDの情報を破棄する.
		 */
		public static void ReleaseCheckRoomData( long fkeycode )
		{
			// Tolerates a missing GameSystem or data manager and then does nothing.
			if( GameSystem.Inst != null &&
			    GameSystem.Inst.UserDataMng != null ) {
				UserDataManager pmanager = GameSystem.Inst.UserDataMng;
				
				pmanager.UserRoomListData.ReleasePlayerFloorList( fkeycode );
			}
		}

		/**
		 * @brief 部屋オブジェクトのリンクを解放する.
		 */
		public static void ReleaseUserRoomObjData( long fmanageid )
		{
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			int		j;
			// Only the first linked object is handled. It is removed from the list when
			// ReleaseLinkMngID returns true; the break makes the removal safe for the loop index.
			for( j = 0; j < pmanager.UserRoomObjDatas.Count; j ++ ) {
				if( pmanager.UserRoomObjDatas[ j ].IsLinkMngID( fmanageid ) ) {
					if( pmanager.UserRoomObjDatas[ j ].ReleaseLinkMngID( fmanageid ) ) {
						pmanager.UserRoomObjDatas.RemoveAt( j );
					}
					break;
				}
			}
		}

		/**
		 * @brief 現在部屋のマネージID取得.
		 */
		public static long GetActiveRoomMngID( long fkeycode )
		{
			long		r;
			int			i, j;
			
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;

			// -1 when no floor state exists for the player.
			r = -1L;
			for( j = pmanager.UserRoomListData.GetPlayerRoomListNum(), i = 0; i < j; i ++ ) {
				UserRoomListData.PlayerFloorState		pflist = pmanager.UserRoomListData.GetPlayerRoomListAt( i );
				if( pflist.m_PlayerID == fkeycode ) {
					r = pflist.m_ActiveRoomMngID;
					break;
				}
			}
			return	r;
		}

		/**
		 * @brief 部屋移動施設を持っているかどうか.
		 */
		public static bool IsHaveSubRoom( long fplayerid )
		{
			int			i, j;
			
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			for( j = pmanager.UserRoomListData.GetPlayerRoomListNum(), i = 0; i < j; i ++ ) {
				UserRoomListData.PlayerFloorState		pflist = pmanager.UserRoomListData.GetPlayerRoomListAt( i );
				if( pflist.m_PlayerID == fplayerid ) {
					// True only when the player's active floor group has more than one room state.
					UserRoomListData.PlayerFloorState.FloorData	pfdata = pflist.GetFloorGroupData( pflist.m_ActiveRoomMngID );
					if( pfdata != null ) {
						return pfdata.m_State.Count > 1;
					}
				}
			}

			return	false;
		}

		/**
		 * @brief 部屋アレンジセット.
		 */
		public static bool SetRoomChange( long fplayerid )
		{
			int			i, j, k;
			long		wid;
			bool		bret = false;
			
			UserDataManager		pmanager = GameSystem.Inst.UserDataMng;
			
			// Compares each state against the ID active on entry, so with more than two states the
			// last differing one wins. Example: states [A,B,C] with A active end on C. Returns
			// false when the player is missing or the group has one state.
			for( j = pmanager.UserRoomListData.GetPlayerRoomListNum(), i = 0; i < j; i ++ ) {
				UserRoomListData.PlayerFloorState		pflist = pmanager.UserRoomListData.GetPlayerRoomListAt( i );
				if( pflist.m_PlayerID == fplayerid ) {
					wid = pflist.m_ActiveRoomMngID;
					UserRoomListData.PlayerFloorState.FloorData	pfdata = pflist.GetFloorGroupData( wid );
					if( pfdata != null ) {
						for( k = 0; k < pfdata.m_State.Count; k ++ ) {
							if( pfdata.m_State[ k ].MngID != wid ) {
								pflist.m_ActiveRoomMngID = pfdata.m_State[ k ].MngID;
								bret = true;
							}
						}
					}
					break;
				}
			}
			return	bret;
		}
	};
}
