/*
 * Deletes each managed room and then each managed room object that the server returns for the
 * current player, using a step machine run by UpFunc. UpFunc first sends a room GetAll. The
 * callback copies the returned room ids into m_Table, and UpFunc then sends one remove request per
 * id; each reply moves the step back to DeleteUp so the next id goes out. When the room ids are
 * used up, the same table is refilled with room object ids and the removals repeat. m_Table and
 * m_DelStep are shared by both phases.
 */
using CharacterDefine;

namespace Star
{
    //----------------------------------------------------
    //C^R
    //----------------------------------------------------
    public class RoomComAllDelete : IFldNetComModule
    {
        /// <summary>B莃𑜑</summary>
		public enum eStep
        {
            /// <summary>
            /// Order of steps: GetState, WaitCheck, then a DeleteUp/SetUpCheck loop, then
            /// GetObjState, WaitCheck, then a DeleteObjUp/SetUpCheck loop, then End. Only callbacks
            /// move the step out of WaitCheck and SetUpCheck.
            /// </summary>
            GetState = 0,               //ԏ񏈗
            WaitCheck,                  //҂
            DeleteUp,					//㑗襏グς݂̑
            SetUpCheck,					//九duې
            GetObjState,                 //ԏ񏈗
            DeleteObjUp,                //㑗襔
            End,                        //I

        };
        private eStep m_Step;

        /// <summary>
        /// Holds the ids still to remove: managed room ids in the first phase, replaced later by
        /// managed room object ids. m_DelStep indexes the next one to send.
        /// </summary>
        private long[] m_Table;
        private int m_DelStep;

        public RoomComAllDelete() : base(IFldNetComManager.Instance)
        {
        }

        /// <summary>
        /// Only registers the module; no request goes out until UpFunc runs in GetState.
        /// </summary>
        public void PlaySend()
        {
            m_NetMng.AddModule(this);
        }

        /// <summary>
        /// ZbgAbv
        /// </summary>
        public bool SetUp()
        {
            //;󂯎
            RoomComAPIGetAll post = new RoomComAPIGetAll();

            // Rooms are listed for the logged-in user's own id.
            post.playerId = GameSystem.Inst.UserDataMng.UserData.ID;
            //ʐM
            m_NetMng.SendCom(post, CallbackSetUp);

            return true;
        }

        //PʐMɂo^
        private void CallbackSetUp(INetComHandle phandle)
        {
            // The table is built and the step advanced only when the response is a GetAll;
            // otherwise m_Step keeps the WaitCheck value set by UpFunc.
            RoomResponseTypes.GetAll output = phandle.GetResponse() as RoomResponseTypes.GetAll;

            if (output != null)
            {
                // Example: rooms with ids 11, 12 and 13 give m_Table = {11, 12, 13}. m_DelStep is
                // not set here, so a new instance starts at index 0.
                m_Table = new long[output.managedRooms.Length];

                for (int i = 0; i < output.managedRooms.Length; i++)
                {
                    m_Table[i] = output.managedRooms[i].managedRoomId;
                }

                m_Step = eStep.DeleteUp;
            }
        }

        //ꗗXV
        public bool SetUpObjList()
        {
            //;󂯎
            RoomComAPIObjGetAll post = new RoomComAPIObjGetAll();
            //ʐM
            m_NetMng.SendCom(post, CallbackObjSetUp);

            return true;
        }

        //PʐMɂo^
        private void CallbackObjSetUp(INetComHandle phandle)
        {
            RoomObjectResponseTypes.GetAll output = phandle.GetResponse() as RoomObjectResponseTypes.GetAll;

            if (output != null)
            {
                m_Table = new long[output.managedRoomObjects.Length];
                // Reset because the room phase leaves m_DelStep at the room count, for example 3
                // after three rooms.
                m_DelStep = 0;

                for (int i = 0; i < output.managedRoomObjects.Length; i++)
                {
                    m_Table[i] = output.managedRoomObjects[i].managedRoomObjectId;
                }

                m_Step = eStep.DeleteObjUp;
            }
        }

        //XV
        public override bool UpFunc()
        {
            bool flag = true;

            switch (m_Step)
            {
                case eStep.GetState:
                    SetUp();
                    m_Step = eStep.WaitCheck;
                    break;

                case eStep.WaitCheck:
                    break;

                case eStep.DeleteUp:
                    // Set before the send, so after one remove is sent the module waits in
                    // SetUpCheck until CallbackDeleteUp returns it to DeleteUp. When no id is
                    // left, it moves on to fetching the object list.
                    m_Step = eStep.SetUpCheck;

                    //Oč邩
                    if (DefaultDeleteManage() == false)
                    {
                        //ꗗXV֐i
                        m_Step = eStep.GetObjState;
                    }
                    break;

                case eStep.SetUpCheck:
                    //処叅
                    break;

                case eStep.GetObjState:
                    SetUpObjList();
                    m_Step = eStep.WaitCheck;
                    break;

                case eStep.DeleteObjUp:
                    // Same pattern as DeleteUp; once no object id is left, the module ends.
                    m_Step = eStep.SetUpCheck;
                    if (DefaultDeleteObjManage() == false)
                    {
                        //I
                        m_Step = eStep.End;
                    }
                    break;

                // Returning false here is how UpFunc reports that the whole sequence is finished.
                case eStep.End:
                    flag = false;
                    break;
            }

            return flag;
        }

        //㑗襷Ɖ͓Xg폜
        public bool DefaultDeleteManage()
        {
            // Sends at most one remove per call and advances the index. With 3 ids, the calls
            // return true for indexes 0, 1 and 2 and false on the fourth call.
            if (m_DelStep < m_Table.Length)
            {
                //;󂯎
                RoomComAPIRemove send = new RoomComAPIRemove();
                //㑗ւ0
                send.managedRoomId = m_Table[m_DelStep];

                m_DelStep++;

                //ʐM
                m_NetMng.SendCom(send, CallbackDeleteUp);
                return true;
            }

            return false;
        }

        //ۑ肷鏹
        private void CallbackDeleteUp(INetComHandle phandle)
        {
            // Goes back to DeleteUp whatever the reply holds, so the next id is sent on the
            // following update.
            m_Step = eStep.DeleteUp;
        }


        //㑗襷ꗗ
        public bool DefaultDeleteObjManage()
        {
            // Same as DefaultDeleteManage, but for room object ids and the object remove request.
            if (m_DelStep < m_Table.Length)
            {
                //;󂯎
                RoomComAPIObjRemove send = new RoomComAPIObjRemove();
                //㑗ւ0
                send.managedRoomObjectId = m_Table[m_DelStep];

                m_DelStep++;

                //ʐM
                m_NetMng.SendCom(send, CallbackDeleteObjUp);
                return true;
            }

            return false;
        }

        //ۑ肷鏹
        private void CallbackDeleteObjUp(INetComHandle phandle)
        {
            // Returns to DeleteObjUp whatever the reply, so the next object id is sent.
            m_Step = eStep.DeleteObjUp;
        }

    }
}
