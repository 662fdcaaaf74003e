/*
 * Describes the room server calls as INetComHandle classes and runs the setup sequence for a room.
 * Each handle sets only its endpoint name, a Request flag and the response type, and its public
 * fields hold the request parameters. RoomNetComManager is a component created through
 * SetUpManager that keeps one static instance. It moves through eComStep, adding one communication
 * module per step and advancing when no module is left running. Its own player's room and another
 * player's room take different paths, and both end at Update, which IsSetUp reports as finished.
 */
using UnityEngine;

using Star.UI;
using Star.UI.Room;

//***********************************
// プレイヤールーム情報取得
//    Req player/room/get_all
//    Res 
//	  list 
//		managed_room_id P_INT 排他鍵
//		room_id INT ルームID
//***********************************
namespace Star
{
	/// <summary>
	/// Fetches the room list; Request is false on the get calls here and true on the calls that
	/// change data.
	/// </summary>
	public class RoomComAPIGetAll : INetComHandle
	{
		//========================================
		// Request
		//========================================
		public long playerId;
		//========================================
		// Response
		//WebAPI.Response.RoomGetAll
		//========================================
		
		public RoomComAPIGetAll(){
			ApiName = "player/room/get_all";
			Request = false;
			ResponseType = typeof(RoomResponseTypes.GetAll);
		}
	}

	public class RoomComAPIFriendGetAll : INetComHandle
	{
		//========================================
		// Request
		//========================================
		public long playerId;
		public int floorId;
		//========================================
		// Response
		//WebAPI.Response.RoomGetAll
		//========================================
		
		public RoomComAPIFriendGetAll(){
			ApiName = "player/room/get_all";
			Request = false;
			// Uses the same endpoint as RoomComAPIGetAll, with an extra floor ID that starts at 1.
			floorId = 1;
			ResponseType = typeof(RoomResponseTypes.GetAll);
		}
	}

	/// <summary>
	/// Fetches the field party members, whose characters a friend's room shows.
	/// </summary>
	public class RoomComAPIFriendFieldPartyGetAll : INetComHandle
	{
		//========================================
		// Request
		//========================================
		public long playerId;
		//========================================
		// Response
		//WebAPI.Response.FieldPartyMemberGetAll
		//========================================
		
		public RoomComAPIFriendFieldPartyGetAll(){
			ApiName = "player/field_party/member/get_all";
			Request = false;
			ResponseType = typeof(FieldPartyMemberResponseTypes.GetAll);
		}
	}
	
	//***********************************
	// 部屋情報登録
	//***********************************
	public class RoomComAPISet : INetComHandle
	{
		//========================================
		// Request
		//    player_id PLAYER_ID プレイヤーID
		//    managed_room_id P_INT 部屋ID
		//    floor_id INT フロアID
		//    group_id INT グループID
		//    arrange_data [
		//		{
		//			managed_id P_INT 部屋の中にあるオブジェクトのID
		//			class_id INT 　負の値は消去ことを表す
		//			param_id INT パターンの差分番号
		//			grid_x INT オブジェクトの座標（グリッド単位）
		//			grid_y INT
		//			rotation INT オブジェクトの回転量,
		//			srt_x INT オブジェクトのSTRパラメータに使用
		//			srt_y INT
		//			srt_z INT
		//			srt_w INT
		//		}
		//    ]
		//========================================
		public long					managedRoomId;
		public int					floorId;
		public int					groupId;
		/// <summary>
		/// One entry per object in the room; a negative class_id marks that object for deletion.
		/// </summary>
		public WWWTypes.PlayerRoomArrangement[]	arrangeData;
		//========================================
		// Response
		//	WebAPI.Response.RoomSet
		//========================================
		
		public RoomComAPISet(){
			ApiName = "player/room/set";
			Request = true;
			ResponseType = typeof(RoomResponseTypes.Set);
		}
	}
	
	//***********************************
	// 部屋情報登録(部屋の新規作成)
	//***********************************
	public class RoomComAPINewSet : INetComHandle
	{
		//========================================
		// Request
		//    player_id PLAYER_ID プレイヤーID
		//    floor_id INT フロアID
		//    group_id INT グループID
		//    arrange_data [
		//		{
		//			class_id INT 　負の値は消去ことを表す
		//			param_id INT パターンの差分番号
		//			grid_x INT オブジェクトの座標（グリッド単位）
		//			grid_y INT
		//			rotation INT オブジェクトの回転量,
		//			srt_x INT オブジェクトのSTRパラメータに使用
		//			srt_y INT
		//			srt_z INT
		//			srt_w INT
		//		}
		//    ]
		//========================================
		public int					floorId;
		public int					groupId;
		public WWWTypes.PlayerRoomArrangement[]	arrangeData;
		//========================================
		// Response
		//	WebAPI.Response.RoomSet
		//========================================
		
		public RoomComAPINewSet(){
			// Uses the same endpoint as RoomComAPISet but sends no managed room ID.
			ApiName = "player/room/set";
			Request = true;
			ResponseType = typeof(RoomResponseTypes.Set);
		}
	}
	
	//***********************************
	// 部屋情報削除
	//***********************************
	public class RoomComAPIRemove : INetComHandle
	{
		//========================================
		// Request
		//    managed_id P_INT 部屋ID
		//========================================
		public long					managedRoomId;
		//========================================
		// Response
		//	WebAPI.Response.RoomSet
		//========================================
		
		public RoomComAPIRemove(){
			// Deletes a room by its managed ID; the response is read as the Set response type.
			ApiName = "player/room/remove";
			Request = true;
			ResponseType = typeof(RoomResponseTypes.Set);
		}
	}

	//***********************************
	// 現在利用しているルーム情報を取得
	//***********************************
	public class RoomComAPISetActiveRoom : INetComHandle
	{
		//========================================
		// Request
		//    managed_room_id P_INT
		//========================================
		public long			managedRoomId;
		//========================================
		// Response
		//========================================
		
		public RoomComAPISetActiveRoom(){
			// Sets which managed room is the active one.
			ApiName = "player/room/active/set";
			Request = true;
			ResponseType = typeof(RoomResponseTypes.Remove);
		}
	}

	//***********************************
	// 現在利用しているルーム情報を参照する
	//***********************************
	public class RoomComAPIGetActiveRoom : INetComHandle
	{
		//========================================
		// Request
		//    managed_room_id P_INT
		//========================================
		//========================================
		// Response
		//========================================
		
		public RoomComAPIGetActiveRoom(){
			// Takes no request fields and reads the active room.
			ApiName = "player/room/active/get";
			Request = false;
			ResponseType = typeof(RoomResponseTypes.Getactiveroom);
		}
	}

	//***********************************
	// オブジェクト取得
	//********************* **************
	public class RoomComAPIObjGetAll : INetComHandle
	{
		//========================================
		// Request
		//========================================
		//========================================
		// Response
		//	WebAPI.Response.RoomObjGetAll
		//========================================
		
		public RoomComAPIObjGetAll(){
			// Fetches every room object the player owns.
			ApiName = "player/room_object/get_all";
			Request = false;
			ResponseType = typeof(RoomObjectResponseTypes.GetAll);
		}
	}

	//***********************************
	// 内装アイテム取得
	//***********************************
	public class RoomComAPIObjAdd : INetComHandle
	{
		//========================================
		// Request
		//	"room_object_id": 
		//	"amount": 
		//========================================
		public string				roomObjectId;
		public string				amount;
		//========================================
		// Response
		//	
		//========================================
		
		public RoomComAPIObjAdd(){
			// The ID and amount are declared as strings here, unlike the long IDs used by the
			// remove call.
			ApiName = "player/room_object/add";
			Request = true;
			ResponseType = typeof(RoomObjectResponseTypes.Add);
		}
	}

	//***********************************
	// 内装アイテム削除
	//***********************************
	public class RoomComAPIObjRemove : INetComHandle
	{
		//========================================
		// Request
		//	managed_room_object_id: 
		//========================================
		public long					managedRoomObjectId;
		//========================================
		// Response
		//	
		//========================================
		
		public RoomComAPIObjRemove(){
			ApiName = "player/room_object/remove";
			Request = true;
			ResponseType = typeof(RoomObjectResponseTypes.Remove);
		}
	}

	//***********************************
	// 内装アイテム購入
	//***********************************
	public class RoomComAPIObjBuy : INetComHandle
	{
		//========================================
		// Request
		//	"room_object_id": 
		//	"amount": 
		//========================================
		public string				roomObjectId;
		public string				amount;
		//========================================
		// Response
		//	
		//========================================
		
		public RoomComAPIObjBuy(){
			// Has the same request shape as the add call but a different endpoint and response
			// type.
			ApiName = "player/room_object/buy";
			Request = true;
			ResponseType = typeof(RoomObjectResponseTypes.Buy);
		}
	}

	//***********************************
	// 内装アイテム売却
	//***********************************
	public class RoomComAPIObjSale : INetComHandle
	{
		//========================================
		// Request
		//	"managed_room_object_id": 
		//========================================
		public string				managedRoomObjectId;
		//========================================
		// Response
		//	
		//========================================
		
		public RoomComAPIObjSale(){
			// Identifies the object by its managed ID, held as a string.
			ApiName = "player/room_object/sale";
			Request = true;
			ResponseType = typeof(RoomObjectResponseTypes.Sale);
		}
	}

    //***********************************
    // ルーム情報の通信処理管理
    //***********************************
    public class RoomNetComManager : IFldNetComManager
    {
		/// <summary>
		/// Order matters: Update advances to the next value by adding one, so inserting a member
		/// changes the sequence.
		/// </summary>
		public	enum eComStep
        {
            ListIn = 0,           
            DefObjSetUp,          
            DefSetUp,             
            DefRoomList,
            TownObjSetUp,       
            TownObjSetUpCom,
            TownBuildSetUp,       
            UserDataUp,
        	/// <summary>
        	/// The friend path starts here; the own-player path stops at UserDataUp before reaching
        	/// this member.
        	/// </summary>
        	RoomPlaceGet,             //<-フレンドデータ取得
			FriendPartyGet,           //<-フレンドパーティ取得

            Update,
        }

        /// <summary>
        /// Set by SetUpManager and cleared in OnDestroy; the static helpers assume it is set.
        /// </summary>
        static RoomNetComManager Inst;
		private RoomNetComManager.eComStep m_Step;

		/// <summary>
		/// The player whose room is loaded; it is compared with the logged-in user's ID to pick the
		/// path.
		/// </summary>
		private long			m_EditPlayerId;	//!<データ編集者
		/// <summary>
		/// True for another player's room, which makes OnDestroy release that player's cached room
		/// data.
		/// </summary>
		private bool			m_FriendPlaceData;	//!<フレンドデータ
		
		/// <summary>
		/// Loops until a step adds a module or reaches a stop. For example, ListIn with no active
		/// room list jumps to TownObjSetUp, and if the town data is already set up it goes straight
		/// to Update.
		/// </summary>
		void SetNextStep( eComStep fnextup )
		{
            bool loop = true;
            while (loop)
            {
//				----<<<<ログインユーザ系の通信処理>>>>----
			    switch( fnextup ){
			    case eComStep.ListIn:	
					// Each room-list step runs only while the user's room list reports active
					// setup; otherwise it jumps to the town steps.
					if( GameSystem.Inst.UserDataMng.UserRoomListData.IsSetUpActive() == true ){
				        AddModule(new FldComDefaultDB());
						loop = false;
					}else{
						fnextup = eComStep.TownObjSetUp;
					}
			        break;

			    case eComStep.DefObjSetUp:	
					if( GameSystem.Inst.UserDataMng.UserRoomListData.IsSetUpActive() == true ){
				        AddModule( new RoomComObjSetUp());
						loop = false;
					}else{
						fnextup = eComStep.TownObjSetUp;
					}
			        break;

			    case eComStep.DefSetUp:	
                    //!< Status only
					AddModule( new RoomComSetUp());
					loop = false;
			        break;

			    case eComStep.DefRoomList:	
					if( GameSystem.Inst.UserDataMng.UserRoomListData.IsSetUpActive() == true )
					{
						AddModule( new RoomComListSetUp());
						loop = false;
					}
					else
					{
						fnextup = eComStep.TownObjSetUp;
					}
			        break;

			    case	eComStep.TownObjSetUp:
					// Skips to Update when the town data is already connected, which passes over
					// TownObjSetUpCom and TownBuildSetUp.
					if( GameSystem.Inst.UserDataMng.UserTownData.IsSetUpConnect() == false ){
				        AddModule(new FldComDefaultDB());
						loop = false;
					}else{
						fnextup = eComStep.Update;
					}
			        break;

			    case	eComStep.TownObjSetUpCom:
        		    // Reached only by advancing one step from TownObjSetUp after its module has
        		    // finished.
        		    if( UserTownObjectData.IsSetUpConnect() == false ){
				        AddModule( new TownComObjSetUp());
						loop = false;
        			}else{
						fnextup = eComStep.TownBuildSetUp;
        			}
			        break;
			        
			    case	eComStep.TownBuildSetUp:
					if( GameSystem.Inst.UserDataMng.UserTownData.IsSetUpConnect() == false ){
				        AddModule(new TownComSetUp());
						loop = false;
					}else{
						fnextup = eComStep.Update;
					}
			        break;

			    case eComStep.UserDataUp:
			        // Ends the own-player path: m_Step becomes Update without adding a module.
			        fnextup	=	eComStep.Update;
					loop = false;
			        break;

			    case eComStep.RoomPlaceGet:
					// First step for a friend's room: loads the placed objects for m_EditPlayerId.
					AddModule(new RoomComPlayerPlaceObj(m_EditPlayerId));
					loop = false;
			        break;	
					
			    case eComStep.FriendPartyGet:
					// Adds the component that receives the friend's field party.
					// RoomFriendCharaManager.SetUpRoomCharacter later looks it up from its own
					// object up.
					RoomFriendFieldCharaIO pfieldchara = base.gameObject.AddComponent< RoomFriendFieldCharaIO >();
					AddModule(new RoomComPlayerFieldParty( m_EditPlayerId, pfieldchara ));
					loop = false;
			        break;	


			    case eComStep.Update:	
			        loop = false;
			        break;
			        	
			    default:	
			        loop = false;
			        break;
				}
			}
		    // Records the step that added a module (or the final step), which Update advances from
		    // when that module finishes.
		    m_Step=fnextup;
		}
			
		//============================================

        public static void SetUpManager(GameObject ptarget, long fplayerId)
        {
            // Replaces the static instance with a new component on the target; the component must
            // be set up before it is used.
            Inst=ptarget.AddComponent <RoomNetComManager>();
            Inst.AwakeCom();
            
            Inst.m_EditPlayerId = fplayerId;
            // Compares with the logged-in user: the same ID takes the own-room path from ListIn,
            // and any other ID takes the friend path from RoomPlaceGet.
            if( fplayerId == GameSystem.Inst.UserDataMng.UserData.ID ){
            	// 基本仕様
            	Inst.m_FriendPlaceData = false;
				Inst.SetNextStep( eComStep.ListIn );
			}else{
				// Friend
				Inst.m_FriendPlaceData = true;
				Inst.SetNextStep( eComStep.RoomPlaceGet );
			}
        }

        public static bool IsSetUp()
        {
        	// True once the sequence has reached Update; Inst must be set first.
        	return ( Inst.m_Step == eComStep.Update )? true : false;
        }
		
        // Update is called once per frame
        void Update()
        {
			UpCom();
			// The next step starts only when UpModule returns false, that is, after the current
			// module work is done.
			if( !UpModule() ){
				if(m_Step != eComStep.Update){
					// Advances by one enum value; SetNextStep may then skip ahead.
					SetNextStep((eComStep)((int)m_Step+1));
				}
			}
		}
		
		void OnDestroy()
		{
			// Releases the friend's room data before the communication state is torn down.
			if( m_FriendPlaceData == true ){
				UserRoomUtil.ReleaseCheckRoomData( m_EditPlayerId );
			}
			if(Inst!=null){
			    Inst.DestroyCom();
			    Inst=null;
			}
		}
		
		public static bool IsCheckRoomSetUp( int fcheckkey )
		{
			bool bsuc = false;
			
			// Casts the key to eDefCheckUpType and reports whether that default data has been
			// loaded.
			if( RoomComSetUp.CheckDefaultDataUp( (eDefCheckUpType)fcheckkey )== true ){
				bsuc = true;
			}
			return bsuc;
		}
		
		public static void SetUpRoomDefault( int fcheckkey )
		{
	    	// Sends an unlock request for the given default key; nothing here waits for or checks
	    	// the result.
	    	RoomComUnlockDefault toutput = new RoomComUnlockDefault( fcheckkey );
            toutput.PlaySend();
		}
	}
}
