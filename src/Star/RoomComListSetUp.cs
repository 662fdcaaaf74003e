/*
 * Reads the player's active room from the server and marks it as the current user's active floor
 * in the local room list. UpFunc sends the request from GetState, waits in WaitCheck, and returns
 * false once the callback has moved the step to End. DefaultListUp instead sends the locally
 * active room id to the server and also ends the module when answered, but UpFunc does not call
 * it.
 */
using CharacterDefine;

namespace Star
{
    //----------------------------------------------------
    //C^R
    //----------------------------------------------------
    public class RoomComListSetUp : IFldNetComModule
    {
        /// <summary>B莃𑜑</summary>
		public enum eStep
        {
            GetState = 0,               //ԏ񏈗
            WaitCheck,                  //҂
            End,                        //I

        };
        private eStep m_Step;

        public RoomComListSetUp() : base( IFldNetComManager.Instance)
        {
        }

        /// <summary>
        /// ZbgAbv
        /// </summary>
        public bool SetUp()
        {
            //;󂯎

            RoomComAPIGetActiveRoom post = new RoomComAPIGetActiveRoom();
            //ʐM
            m_NetMng.SendCom(post, CallbackGetRoomList);

            return true;
        }

        //PʐMɂo^
        private void CallbackGetRoomList(INetComHandle phandle)
        {
            // The returned managed room id becomes the active floor for the current user.
            RoomResponseTypes.Getactiveroom output = phandle.GetResponse() as RoomResponseTypes.Getactiveroom;

            //bv[fB[^ɃZbgAbv
            GameSystem.Inst.UserDataMng.UserRoomListData.ChangePlayerFloorActive(
                                                                GameSystem.Inst.UserDataMng.UserData.ID,
                                                                output.managedRoomId);

            m_Step = eStep.End;
        }


        //㑗襷ꗗŁAoݒ肷
        public bool DefaultListUp()
        {
            //;󂯎
            RoomComAPISetActiveRoom send = new RoomComAPISetActiveRoom();
            // Sends whichever room the local list holds as active for the current user.
            send.managedRoomId = UserRoomUtil.GetActiveRoomMngID( GameSystem.Inst.UserDataMng.UserData.ID );

            //ʐM
            m_NetMng.SendCom(send, CallbackDefaultRoomList);

            return true;
        }

        private void CallbackDefaultRoomList(INetComHandle phandle)
        {
            // Ends the module whatever the reply holds.
            m_Step = eStep.End;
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

                // End is reached only from a callback; returning false marks the module as
                // finished.
                case eStep.End:
                    flag = false;
                    break;
            }

            return flag;
        }
    }
}
