/*
 * Loads a given player's field party members from the server into a RoomFriendFieldCharaIO
 * supplied by the caller. The constructor stores the player id and target. UpFunc sends the
 * request in GetState and waits in WaitCheck. The callback replaces m_IO.m_ListUp with a new
 * UserFieldCharaData holding the returned members, then moves the step to End.
 */
using CharacterDefine;

namespace Star
{
    //----------------------------------------------------
    //v[푏풓҂
    //----------------------------------------------------
    public class RoomComPlayerFieldParty : IFldNetComModule
    {
        /// <summary>B莃𑜑</summary>
		public enum eStep
        {
            GetState = 0,               //ԏ񏈗
            WaitCheck,                  //҂
            End,                        //I

        };
        private eStep m_Step;

        private long m_PlayerId;            //vC[h
        /// <summary>
        /// The results are written into its m_ListUp when the reply arrives.
        /// </summary>
        private RoomFriendFieldCharaIO m_IO;               //UpXgi[

        public RoomComPlayerFieldParty( long fplayerid, RoomFriendFieldCharaIO pio) : base(IFldNetComManager.Instance)
        {
            m_PlayerId = fplayerid;
            m_Step = eStep.GetState;
            m_IO = pio;
        }

        /// <summary>
        /// ZbgAbv
        /// </summary>
        public bool SetUp()
        {
            //;󂯎
            RoomComAPIFriendFieldPartyGetAll post = new RoomComAPIFriendFieldPartyGetAll();
            post.playerId = m_PlayerId;
            //ʐM
            m_NetMng.SendCom(post, CallbackSetUp);

            return true;
        }

        //PʐMɂo^
        private void CallbackSetUp(INetComHandle phandle)
        {
            FieldPartyMemberResponseTypes.GetAll output = phandle.GetResponse() as FieldPartyMemberResponseTypes.GetAll;

            // When the response is not a GetAll, m_ListUp and the step are left unchanged.
            if (output != null)
            {
                // A fresh list replaces any earlier one, so an empty reply still leaves an empty,
                // non-null list.
                m_IO.m_ListUp = new UserFieldCharaData();

                // A member whose managed character id is already in the list is skipped, so an id
                // repeated in the reply is added only once.
                if( output.fieldPartyMembers.Length != 0 )
                {
                    //Xgɓ
                    for( int i = 0; i < output.fieldPartyMembers.Length; i++ )
                    {
                        // d`Fbg
                        if ( m_IO.m_ListUp.IsEntryFldChara( output.fieldPartyMembers[i].managedCharacterId ) == false )
                        {
                            //Stȑ̎ĂȂȂn`FbN
                            m_IO.m_ListUp.AddRoomInChara(output.fieldPartyMembers[i]);
                        }
                    }
                }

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

                // Reached only after the callback; returning false marks the module as finished.
                case eStep.End:
                    flag = false;
                    break;
            }

            return flag;
        }
    }
}
