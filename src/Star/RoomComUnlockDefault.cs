/*
 * Unlocks and places the default room furniture and floor for the wake-up type given to the
 * constructor, as a state machine driven by UpFunc. It first sets up the default-object database
 * and waits for it. It then groups the room entries that are not floor type by object key and
 * sends one add request carrying comma-joined keys and counts; the reply's managed IDs are written
 * into the user's room object data. Next it builds the default room from the floor-type entries
 * and sends its arrangement; that reply stores the room's managed ID and ends the sequence.
 * m_ComUp and m_Step carry progress from the network replies back to UpFunc.
 */
using System;
using System.Collections.Generic;

namespace Star
{
    /// <summary>
    /// デフォルトで置く家具アンロック
    /// </summary>
    public class RoomComUnlockDefault : IFldNetComModule
    {
        //============================================================
        //Class

        /// <summary>
        /// セットアップキー
        /// </summary>
        public class SetUpKey
        {
            /// <summary>
            /// Object key that groups entries of the default table; m_Num counts those entries and
            /// m_TableID keeps each entry's table index in the order found.
            /// </summary>
            public int m_ObjNo;             //アイテムID
            public int m_Num;               //数
            public List<int> m_TableID;     //テーブルID
        }

        //============================================================
        //Enum

        //アンロック手順
        public enum eStep
        {
            GetDatabase = 0,            //DB取得
            WaitResourceUp,             //リソースUp待ち
            SetUpSettingObject,         //オブジェクトのセットアップ処理
            SettingUpCheck,             //オブジェクトのセットアップ確認
            SetUpRoomFloor,             //初期の部屋データセットアップ
            RoomFloorUpCheck,           //初期部屋手順
            End,                        //終了
        };

        //============================================================
        //Variable

        private eStep       m_Step;
        /// <summary>
        /// Rebuilt in MakeRoomDefaultObjectListUp; its order fixes the order of the keys and counts
        /// sent to the server and the mapping of the returned IDs.
        /// </summary>
        private List<SetUpKey>  m_SetObjNo;
        /// <summary>
        /// Managed IDs parsed from the add reply, kept in reply order.
        /// </summary>
        private long[]      m_SettingObj;
        /// <summary>
        /// Cleared before each request and set by the add callback; UpFunc waits on it in
        /// SettingUpCheck.
        /// </summary>
        private bool        m_ComUp;
        /// <summary>
        /// Wake-up type compared with each table entry's m_WakeUp to choose which defaults to
        /// unlock.
        /// </summary>
        private eDefCheckUpType     m_SetUp;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoomComUnlockDefault(int fupkey) : base(IFldNetComManager.Instance )
        {
            // The integer is cast straight to eDefCheckUpType with no range check.
            m_SetUp = (eDefCheckUpType)fupkey;
        }

        /// <summary>
        /// ネットコマンド発行
        /// </summary>
        public void PlaySend()
        {
            // Registers this module with the net manager; UpFunc then needs repeated calls to move
            // through the steps.
            m_NetMng.AddModule(this);
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public override bool UpFunc()
        {
            // UpFunc returns true in every step; progress is tracked only through m_Step.
            bool swap = true;

            switch(m_Step)
            {
                // Each action step runs once and advances, and each wait step advances only when
                // its condition holds, so one call moves at most one step.
                case eStep.GetDatabase:
                    FldDefaultObjectUtil.DatabaseSetUp();
                    ++m_Step;
                    break;

                case eStep.WaitResourceUp:
                    if(FldDefaultObjectUtil.IsSetUp() == true)
                    {
                        ++m_Step;
                    }
                    break;

                case eStep.SetUpSettingObject:
                    // Cleared before sending so that a flag left by an earlier reply cannot let
                    // SettingUpCheck pass early.
                    m_ComUp = false;
                    MakeRoomDefaultObjectListUp();
                    ++m_Step;
                    break;

                case eStep.SettingUpCheck:
                    if(m_ComUp == true)
                    {
                        ++m_Step;

                    }
                    break;

                case eStep.SetUpRoomFloor:
                    m_ComUp = false;
                    MakeSubRoomSetUp();
                    ++m_Step;
                    break;

                case eStep.RoomFloorUpCheck:
                    // CallbackDefaultRoomPlace sets m_Step to End directly rather than raising
                    // m_ComUp, so the state machine leaves this step through that jump.
                    if(m_ComUp == true)
                    {
                        ++m_Step;
                    }
                    break;

                // End does nothing, and the module keeps returning true.
                case eStep.End:

                    break;
            }

            return swap;
        }

        /// <summary>
        /// リストのチェック
        /// </summary>
        /// <param name="ftableid"></param>
        /// <param name="fobjid"></param>
        private void CheckListUpKey(int ftableid, int fobjid)
        {
            int i;
            int ilistmax;
            bool oldcheck;

            //既存のチェック
            ilistmax = m_SetObjNo.Count;
            oldcheck = false;

            // Linear search by object key. A duplicate raises the count and appends the table
            // index, so a key found at table indices 3 and 7 gives one entry with m_Num 2 and
            // m_TableID [3, 7].
            for(i=0;i<ilistmax;++i)
            {
                if(m_SetObjNo[i].m_ObjNo == fobjid)
                {
                    //追加
                    m_SetObjNo[i].m_Num++;
                    m_SetObjNo[i].m_TableID.Add(ftableid);
                    oldcheck = true;
                    break;
                }
            }

            if(oldcheck == false)
            {
                SetUpKey swap = new SetUpKey();

                //新規
                swap.m_ObjNo = fobjid;
                swap.m_Num = 1;

                swap.m_TableID = new List<int>();
                swap.m_TableID.Add(ftableid);
                m_SetObjNo.Add(swap);
            }
        }

        /// <summary>
        /// リストアップキーからテーブルリストの取得
        /// </summary>
        /// <param name="findex"></param>
        /// <returns></returns>
        private int GetListUpKeyToTableList(int findex)
        {
            int i;
            int imax;

            // Maps a flat index over the groups, each covering m_Num consecutive indices, to that
            // group's object key; with groups A(2) and B(1), indices 0 and 1 give A, 2 gives B,
            // and 3 or more give 0.
            imax = m_SetObjNo.Count;

            for(i=0;i<imax;++i)
            {
                //数のチェック
                if (findex < m_SetObjNo[i].m_Num)
                {
                    return m_SetObjNo[i].m_ObjNo;
                }
                else
                {   
                    findex -= m_SetObjNo[i].m_Num;
                }
            }

            // 0 means the index lies past the total of all counts.
            return 0;
        }

        /// <summary>
        /// セットアップオブジェクトリストアップ
        /// </summary>
        private void MakeRoomDefaultObjectListUp()
        {
            int i;

            // A fresh list per call, so counts never carry over from an earlier run.
            m_SetObjNo = new List<SetUpKey>();

            DefaultObjectListDB db = FldDefaultObjectUtil.GetDB();

            //テーブルから拾い上げます

            //まずはアイテムからはみ出します
            for(i=0;i<db.m_Params.Length;++i)
            {
                //Category 1はルーム
                //タイプ1はフロア配置なので
                //オブジェクトとして配置されない
                if(db.m_Params[i].m_Category == 1 && 
                    db.m_Params[i].m_Type != 1 &&
                    db.m_Params[i].m_WakeUp == (int)m_SetUp)
                {
                    //キー拾い上げ
                    int itemkey;

                    // Only category 1 entries of the wanted wake-up type whose type is not 1 are
                    // keyed here; type 1 floor entries are handled in MakeSubRoomSetUp.
                    itemkey = RoomComObjSetUp.MakeSetUpToDBAccessKey(ref db.m_Params[i]);
                    // The table index i is stored in the group, but only the key decides the
                    // grouping.
                    CheckListUpKey(i,itemkey);
                }
            }

            //次にアイテムリストを作成します
            RoomComAPIObjAdd sendcom = new RoomComAPIObjAdd();
            {
                string strswap;
                string strnswap;

                // The first group seeds both strings, so at least one group must exist; groups
                // 101(2) and 205(1) give roomObjectId "101,205" and amount "2,1".
                strswap = m_SetObjNo[0].m_ObjNo.ToString();
                
                strnswap = m_SetObjNo[0].m_Num.ToString();

                for(i=1;i<m_SetObjNo.Count;++i)
                {
                    strswap += ","+m_SetObjNo[i].m_ObjNo.ToString();
                    strnswap += ","+m_SetObjNo[i].m_Num.ToString();
                }

                sendcom.roomObjectId = strswap;
                sendcom.amount = strnswap;
            }

            // Reply handling continues in CallbackDefaultAdd.
            m_NetMng.SendCom(sendcom, CallbackDefaultAdd,false);
        }

        /// <summary>
        /// デフォルトの追加
        /// </summary>
        /// <param name="phandle"></param>
        public void CallbackDefaultAdd(INetComHandle phandle)
        {
            var res = phandle.GetResponse() as RoomObjectResponseTypes.Add;

            if (res != null)
            {
                // The reply IDs are split on commas and matched by position to the flat index used
                // in GetListUpKeyToTableList.
                string[] idkey = res.managedRoomObjectIds.Split(',');

                m_SettingObj = new long[idkey.Length];
                for (int i = 0; i < idkey.Length; ++i)
                {
                    // An ID that fails to parse leaves 0 in m_SettingObj and no user data is
                    // touched, but its position still counts, so later IDs keep their mapping.
                    if( long.TryParse( idkey[i],out m_SettingObj[i]) == true )
                    {
                        int tableindex;
                        UserRoomObjectData userdata;
                        RoomObjectListDB_Param objdata;

                        // The value returned is the group's object key; it is used next as the
                        // access key for the object parameter lookup and is stored with the server
                        // ID.
                        tableindex = GetListUpKeyToTableList(i);
                        objdata = RoomObjectListUtil.GetAccessKeyToObjectParam(tableindex);

                        //所有データのチェック
                        //生成されてる可能性がある
                        userdata = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserRoomObjData((eRoomObjectCategory)objdata.m_Category, objdata.m_ID);

                        // Existing data for the same category and ID is updated in place;
                        // otherwise a new record is created and added to the user's list.
                        if (userdata == null)
                        {
                            //生成
                            userdata = new UserRoomObjectData((eRoomObjectCategory)objdata.m_Category, objdata.m_ID);
                            userdata.SetServerData(m_SettingObj[i], tableindex);
                            SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserRoomObjDatas.Add(userdata);
                        }
                        else
                        {
                            userdata.SetServerData(m_SettingObj[i], tableindex);
                        }
                    }
                }
                // Set only for a non-null reply; otherwise UpFunc stays in SettingUpCheck.
                m_ComUp = true;
            }
        }

        /// <summary>
        /// 設置部屋の作成
        /// </summary>
        private void MakeSubRoomSetUp()
        {
            int i;
            DefaultObjectListDB db;

            db = FldDefaultObjectUtil.GetDB();

            // Each category 1, type 1 entry of the wanted wake-up type builds a default room with
            // FloorID 2 and enters it into the user's room list under the user's ID, with 0 as the
            // second argument.
            for (i = 0; i < db.m_Params.Length; ++i)
            {
                //Category 1はルーム
                //タイプ1はフロア配置
                if (db.m_Params[i].m_Category == 1 && 
                    db.m_Params[i].m_Type == 1 &&
                    db.m_Params[i].m_WakeUp == (int)m_SetUp)
                {
                    UserRoomData userdata;

                    //キー拾い上げ
                    userdata = RoomComSetUp.SetUpDefaultRoomKey(db, m_SetUp);

                    //サーバーに設置部屋を反映
                    userdata.FloorID = 2;  //2は設置部屋なので2です

                    SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserRoomListData.CheckEntryFloor(
                        SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.ID,
                        0, userdata);
                }
            }

            //サーバーに反映します
            RoomComAPINewSet sendswap;
            // The room with manage ID -1 is the one sent; its floor ID and arrangement string make
            // up the request.
            UserRoomData firstroom;

            //部屋のデータ
            firstroom = UserRoomUtil.GetManageIDToUserRoomData(-1);
            
            sendswap = new RoomComAPINewSet();

            //データ登録
            sendswap.floorId = firstroom.FloorID;
            sendswap.arrangeData = UserRoomUtil.CreateRoomDataString(firstroom);

            //サーバーリクエスト
            m_NetMng.SendCom(sendswap, CallbackDefaultRoomPlace, false);
        }

        /// <summary>
        /// 部屋オブジェクトの配置コール管理
        /// </summary>
        /// <param name="phandle"></param>
        private void CallbackDefaultRoomPlace(INetComHandle phandle)
        {
            var res = phandle.GetResponse() as RoomResponseTypes.Set;

            if (res != null)
            {
                UserRoomData firstroom;

                //部屋取得
                firstroom = UserRoomUtil.GetManageIDToUserRoomData(-1);

                // The server's managed room ID is written to the room found by manage ID -1, and
                // the sequence is ended.
                firstroom.MngID = res.managedRoomId;

                //終了フラグ
                m_Step = eStep.End;
            }
        }
    }
}
