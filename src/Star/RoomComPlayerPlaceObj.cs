/*
 * Fetches another player's rooms by player id and passes them, with that id, to
 * WWWComUtil.SetFriendRoomPlacementKey. UpFunc sends the request in GetState, waits in WaitCheck,
 * and returns false once the callback has set End.
 */
using CharacterDefine;

namespace Star
{
    //------------------------------------------------------
    //v[̔zu݂
    //------------------------------------------------------
    public class RoomComPlayerPlaceObj : IFldNetComModule
    {
        /// <summary>B莃𑜑</summary>
		public enum eStep
        {
            GetState = 0,               //ԏ񏈗
            WaitCheck,                  //҂
            End,                        //I
        };

        private eStep m_Step;

        private long m_PlayerId;

        public RoomComPlayerPlaceObj( long fplayerid ) : base(IFldNetComManager.Instance)
        {
            m_PlayerId = fplayerid;
            m_Step = eStep.GetState;
        }

        /// <summary>
        /// ZbgAbv
        /// </summary>
        public bool SetUp()
        {
            //bL
            RoomComAPIFriendGetAll post = new RoomComAPIFriendGetAll();
            // The id is the one given to the constructor, not the logged-in user's.
            post.playerId = m_PlayerId;
            //ʐM
            m_NetMng.SendCom(post, CallbackSetUp);

            return true;
        }

        //PʐMɂo^
        private void CallbackSetUp(INetComHandle phandle)
        {
            RoomResponseTypes.GetAll output = phandle.GetResponse() as RoomResponseTypes.GetAll;

            // The rooms are stored and the step moves to End only for a GetAll response.
            if (output != null)
            {
                WWWComUtil.SetFriendRoomPlacementKey( m_PlayerId, output.managedRooms );

                // ͑҂
                m_Step = eStep.End;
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

                case eStep.End:
                    flag = false;
                    break;
            }

            return flag;
        }
    }
}
