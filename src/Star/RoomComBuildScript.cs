/*
 * Runs a queue of room-edit commands against the server one at a time. Callers fill m_Table with
 * StackSendCmd, and PlaySend registers the module. In Check, UpFunc sends the head command (a buy,
 * a placement save, a sale, or no request for CallEvt), hands its callback to EntryCallback and
 * removes it. The module then waits in ComCheck until a response callback sets ComEnd; there it
 * invokes m_Callback and returns to Check, ending once the queue is empty. m_ObjID, m_ObjNum and
 * m_ManageID carry state from one command into replies and later commands.
 */
using System.Collections.Generic;
using System;

using CharacterDefine;

namespace Star
{
    //----------------------------------------------------
    //C^R
    //----------------------------------------------------
    public class RoomComBuildScript : IFldNetComModule
    {
        /// <summary>
        /// One queued command: which request to send, plus a key and an option value. Only BuyObj
        /// reads them, as object id and amount.
        /// </summary>
        public class StackScriptCommand
        {
            public eCmd m_NextStep;
            public long m_KeyCode;
            public int m_OptionCode;
            /// <summary>
            /// Handed to EntryCallback when the command is taken from the queue.
            /// </summary>
            public CallBack m_Callback;
        }

        /// <summary>BLꗗ</summary>
        public enum eCmd
        {
            BuyObj = 0,             //ÓROϐ
            AddBuildIn,             //cۑp锠zu𒆐gz
            /// <summary>
            /// ChangePlacement and DelPlacement send the same request; both upload the room's whole
            /// current arrangement.
            /// </summary>
            ChangePlacement,        //ɊւsXVz
            DelPlacement,           //zung
            SaleObject,             //OĂROwZ
            CallEvt,				//eEvtޏo
        };

        /// <summary>B莃𑜑</summary>
		public enum eStep
        {
            Check = 0,
            ComEnd,
            ComCheck,
            End,                        //I

        };

        /// <summary>
        /// Object id and count for the current purchase, copied from the head BuyObj command.
        /// </summary>
        public int m_ObjID;             //Oϊϐ
        public int m_ObjNum;            //OĂƐ
        /// <summary>
        /// Managed id used by SaleObject. It is -1 until SetManageID sets it, and CallbackObjectAdd
        /// overwrites it with each id it parses, so after a multi-object purchase it holds the last
        /// one.
        /// </summary>
        public long m_ManageID;         //
        public long m_RoomMngID;        //₪
        /// <summary>
        /// Set true when a BuyObj command runs; this class does not clear it.
        /// </summary>
        public bool m_CreateObj;        //Rڂ

        private eStep m_Step;           //s
        public List<StackScriptCommand> m_Table;

        public RoomComBuildScript( long froommngid ) : base(IFldNetComManager.Instance)
        {
            m_Table = new List<StackScriptCommand>();

            m_ObjID = 0;
            // Default count of 1; a BuyObj command replaces it with its option value.
            m_ObjNum = 1;
            m_RoomMngID = froommngid;
            m_ManageID = -1;
            m_Step = eStep.Check;
        }

        public void SetManageID( long fmanageid )
        {
            m_ManageID = fmanageid;
        }

        public void StackSendCmd( eCmd fcalc, long fkeycode = 0, int foption = 0, CallBack pcallback = null )
        {
            StackScriptCommand work = new StackScriptCommand();

            work.m_NextStep = fcalc;
            work.m_KeyCode = fkeycode;
            work.m_OptionCode = foption;
            work.m_Callback = pcallback;
            m_Table.Add(work);
        }

        public void PlaySend()
        {
            m_NetMng.AddModule( this );
        }

        /// <summary>
        /// XV
        /// </summary>
        public override bool UpFunc()
        {
            bool flag = true;

            switch( m_Step )
            {
                case eStep.Check:       //Xq[W\Js[hU
                    if( m_Table.Count != 0 )
                    {
                        // The module waits in ComCheck until a response callback sets ComEnd.
                        // CallEvt sends nothing and goes straight to ComEnd.
                        m_Step = eStep.ComCheck;

                        switch( m_Table[0].m_NextStep )
                        {
                            case eCmd.BuyObj:
                                m_CreateObj = true;
                                // The long key is narrowed to int for the object id.
                                m_ObjID = (int)m_Table[0].m_KeyCode;
                                m_ObjNum = m_Table[0].m_OptionCode;
                                SendAddObjUp();
                                break;

                            case eCmd.AddBuildIn:
                                SendAddPlacementObject();
                                break;

                            case eCmd.ChangePlacement:
                            case eCmd.DelPlacement:
                                SendStateChange();
                                break;

                            case eCmd.SaleObject:
                                SendSaleObject();
                                break;

                            case eCmd.CallEvt:
                                m_Step = eStep.ComEnd;
                                break;
                        }

                        // The head command's callback is handed to EntryCallback before the
                        // command is dropped; m_Callback is invoked in ComEnd.
                        EntryCallback( m_Table[0].m_Callback );
                        m_Table.RemoveAt(0);
                    }
                    else
                    {
                        // An empty queue ends the module, including when PlaySend is called with
                        // nothing stacked.
                        m_Step = eStep.End;
                    }
                    break;

                case eStep.ComCheck:    //OsҋzSԂ
                    break;

                case eStep.ComEnd:      //IR[obN
                    // Runs once per finished command and passes this module, so its fields can be
                    // read.
                    if( m_Callback != null )
                    {
                        m_Callback(this);
                    }

                    m_Step = eStep.Check;
                    break;

                case eStep.End:
                    flag = false;
                    break;
            }

            return flag;
        }

        /// <summary>
        /// ROo^M
        /// </summary>
        private void SendAddObjUp()
        {
            //;󂯎
            RoomComAPIObjBuy send = new RoomComAPIObjBuy();

            // The request carries id and amount as strings.
            send.roomObjectId = m_ObjID.ToString();
            send.amount = m_ObjNum.ToString();

            //ʐM
            m_NetMng.SendCom(send, CallbackObjectAdd);
        }

        private void CallbackObjectAdd( INetComHandle phandle )
        {
            RoomObjectResponseTypes.Buy output = phandle.GetResponse() as RoomObjectResponseTypes.Buy;

            if (output != null)
            {
                // New managed ids arrive as one comma-separated string, for example "501,502" for
                // an amount of 2. An entry that fails to parse leaves m_ManageID at 0 and is
                // skipped.
                string[] buf = output.managedRoomObjectIds.Split(',');
                int i;

                for( i = 0; i < buf.Length; i++ )
                {
                    if( long.TryParse( buf[i], out m_ManageID ) == true )
                    {
                        RoomObjectListDB_Param pobj = RoomObjectListUtil.GetAccessKeyToObjectParam( m_ObjID );
                        // If a local entry already exists for the same category and id, it
                        // receives the new managed id; otherwise a new entry is created and added.
                        UserRoomObjectData proom_data = GameSystem.Inst.UserDataMng.GetUserRoomObjData( (eRoomObjectCategory)pobj.m_Category, pobj.m_ID );

                        if( proom_data == null )
                        {
                            proom_data = new UserRoomObjectData( (eRoomObjectCategory)pobj.m_Category, pobj.m_ID );
                            proom_data.SetServerData( m_ManageID, m_ObjID );
                            GameSystem.Inst.UserDataMng.UserRoomObjDatas.Add( proom_data );
                        }
                        else
                        {
                            proom_data.SetServerData( m_ManageID, m_ObjID );
                        }
                    }
                }

                // Player data from the response is copied into the local user data.
                APIUtility.wwwToUserData(output.player, GameSystem.Inst.UserDataMng.UserData);
            }

            // Moves on whether or not the response was a Buy.
            m_Step = eStep.ComEnd;
        }

        /// <summary>
        /// zu1
        /// zu[WM
        /// </summary>
        private void SendAddPlacementObject()
        {
            RoomComAPISet post;

            // The request carries the full arrangement built from the local room found by
            // m_RoomMngID, not a single change.
            UserRoomData proom = UserRoomUtil.GetManageIDToUserRoomData( m_RoomMngID );

            post = new RoomComAPISet();
            post.managedRoomId = m_RoomMngID;
            //K
            post.floorId = proom.FloorID;
            //njf[^
            post.arrangeData = UserRoomUtil.CreateRoomDataString( proom );

            //ʐM
            m_NetMng.SendCom(post, CallbackPlacementSet);
        }

        //PlacementObj o^
        private void CallbackPlacementSet(INetComHandle phandle)
        {
            m_Step = eStep.ComEnd;
        }

        /// <summary>
        /// zu1̏ԕύX
        /// zu[WM
        /// </summary>
        private void SendStateChange()
        {
            // Builds exactly the same request as SendAddPlacementObject.
            RoomComAPISet post;

            UserRoomData proom = UserRoomUtil.GetManageIDToUserRoomData( m_RoomMngID );

            post = new RoomComAPISet();
            post.managedRoomId = m_RoomMngID;
            //K
            post.floorId = proom.FloorID;
            //njf[^
            post.arrangeData = UserRoomUtil.CreateRoomDataString( proom );

            //ʐM
            m_NetMng.SendCom(post, CallbackPlacementSet);
        }

        /// <summary>
        /// ROo^M
        /// </summary>
        private void SendSaleObject()
        {
            RoomComAPIObjSale send = new RoomComAPIObjSale();

            // Sends m_ManageID as it stands when the command runs.
            send.managedRoomObjectId = m_ManageID.ToString();

            //ʐM
            m_NetMng.SendCom(send, CallbackObjectSale);
        }

        private void CallbackObjectSale(INetComHandle phandle)
        {
            // The local object is released only once the response is a Sale. Either way the queue
            // steps on.
            RoomObjectResponseTypes.Sale output = phandle.GetResponse() as RoomObjectResponseTypes.Sale;

            if (output != null)
            {
                UserRoomUtil.ReleaseUserRoomObjData( m_ManageID );

                APIUtility.wwwToUserData(output.player, GameSystem.Inst.UserDataMng.UserData);
            }

            m_Step = eStep.ComEnd;
        }
    }
}
