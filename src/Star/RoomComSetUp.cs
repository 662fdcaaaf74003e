/*
 * Loads the current player's rooms and, when the stored result calls for it, creates and activates
 * a default room. UpFunc sends a GetAll. The callback stores the rooms through
 * WWWComUtil.SetRoomPlacementKey, and CheckDefaultDataUp uses that result to queue follow-up steps
 * in m_DefaultStep. DefStepChk pops them in order: DefaultRoomPlace uploads the locally built
 * default room and records its new managed id, and DefaultRoomActive sends the active room id.
 * Each waits in SetUpCheck until its callback returns to DefStepChk. The static
 * SetUpDefaultRoomKey and CheckDefaultDataUp(eDefCheckUpType) build or check default floor data
 * from the default object table.
 */
using System.Collections.Generic;

using CharacterDefine;

namespace Star
{
    //----------------------------------------------------
    //NGXgZbgAbvReW[
    //----------------------------------------------------
    public class RoomComSetUp : IFldNetComModule
    {
        /// <summary>B莃𑜑</summary>
		public enum eStep
        {
            GetState = 0,               //ԏ񏈗
            WaitCheck,                  //҂
            DefaultRoomPlace,			//nK㑗zu[Wo^
            DefaultRoomActive,			//ႭՂꏊAՂꏊݒ肷
            SetUpCheck,					//九duې
            DefStepChk,					//㑗襷ȋƂ菈I
            End,                        //I

        };
        private eStep m_Step;

        /// <summary>
        /// Follow-up steps run in list order. For example, a result with the lowest bit set queues
        /// DefaultRoomPlace and then DefaultRoomActive, so the room is created before it is made
        /// active.
        /// </summary>
        private List<eStep> m_DefaultStep;

        private string m_DefaultRoomPlacement;
        private long m_DefSetUpManageId;

        public RoomComSetUp() : base(IFldNetComManager.Instance)
        {
            m_DefaultStep = new List<eStep>();
        }

        /// <summary>
        /// ZbgAbv
        /// </summary>
        public bool SetUp()
        {
            //;󂯎
            RoomComAPIGetAll post = new RoomComAPIGetAll();
            post.playerId = GameSystem.Inst.UserDataMng.UserData.ID;
            //ʐM
            m_NetMng.SendCom(post, CallbackSetUp);

            return true;
        }

        //PʐMɂo^
        private void CallbackSetUp(INetComHandle phandle)
        {
            RoomResponseTypes.GetAll output = phandle.GetResponse() as RoomResponseTypes.GetAll;

            // Only a GetAll response stores rooms and moves the step; the returned int is passed
            // to CheckDefaultDataUp. With no follow-up steps queued, the module ends at once.
            if (output != null)
            {
                //
                int out_defcheck = WWWComUtil.SetRoomPlacementKey(output.managedRooms , true );

                //Cx
                CheckDefaultDataUp( out_defcheck );

                //t[
                if( m_DefaultStep.Count == 0 )
                {
                    // ͑҂
                    m_Step = eStep.End;
                }
                else
                {
                    //㑗襷̑s
                    m_Step = eStep.DefStepChk;
                }
            }
        }


        //L ݒ肷
        //㑗襷Ŏg

        public bool DefaultRoomPlace()
        {
            //{\z
            RoomComAPINewSet post;

            //̒łCuĂ̂܂nKo^
            UserRoomData proom = UserRoomUtil.GetManageIDToUserRoomData( -1 );

            // Uploads the local room with managed id -1, the id SetUpDefaultRoomKey gives the
            // default room handed to CheckEntryFloor; group id 0 is sent.
            post = new RoomComAPINewSet();
            post.groupId = 0;
            //K
            post.floorId = proom.FloorID;
            //njf[^
            post.arrangeData = UserRoomUtil.CreateRoomDataString( proom );

            //ʐM
            m_NetMng.SendCom(post, CallbackDefaultRoomPlace);

            return true;
        }


        //㑗襷ɂo^
        private void CallbackDefaultRoomPlace(INetComHandle phandle)
        {
            RoomResponseTypes.Set output = phandle.GetResponse() as RoomResponseTypes.Set;

            if (output != null)
            {
                // The placeholder id -1 is replaced with the server's id, and that id is then made
                // the current user's active floor.
                UserRoomData proom = UserRoomUtil.GetManageIDToUserRoomData( -1 );
                proom.MngID = output.managedRoomId;

                //nKAŒ݂GAv`
                GameSystem.Inst.UserDataMng.UserRoomListData.ChangePlayerFloorActive(
                                                                    GameSystem.Inst.UserDataMng.UserData.ID,
                                                                    output.managedRoomId );

                // Only a Set response advances; otherwise the module stays in SetUpCheck.
                m_Step = eStep.DefStepChk;
            }
        }


        //L lVɐݒ肷
        //㑗襷Ŏg

        public bool DefaultRoomActive()
        {
            //;󂯎
            RoomComAPISetActiveRoom send = new RoomComAPISetActiveRoom();
            // When queued after DefaultRoomPlace, this runs only after that callback has passed
            // the new id to ChangePlayerFloorActive.
            send.managedRoomId = UserRoomUtil.GetActiveRoomMngID( GameSystem.Inst.UserDataMng.UserData.ID );

            //ʐM
            m_NetMng.SendCom(send, CallbackDefaultRoomList);

            return true;
        }


        //㑗襷ꗗŁAoݒ肷ɏI
        private void CallbackDefaultRoomList(INetComHandle phandle)
        {
            // The reply content is not checked.
            m_Step = eStep.DefStepChk;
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

                // Pops the next queued step. Both follow-up steps send one request and wait in
                // SetUpCheck for its callback.
                case eStep.DefStepChk:
                    if (m_DefaultStep.Count == 0)
                    {
                        m_Step = eStep.End;
                    }
                    else
                    {
                        m_Step = m_DefaultStep[0];
                        m_DefaultStep.RemoveAt(0);
                    }
                    break;

                case eStep.DefaultRoomPlace:
                    DefaultRoomPlace();
                    m_Step = eStep.SetUpCheck;
                    break;

                case eStep.DefaultRoomActive:
                    DefaultRoomActive();
                    m_Step = eStep.SetUpCheck;
                    break;

                case eStep.SetUpCheck:
                    break;

                case eStep.End:
                    //I
                    flag = false;
                    break;
            }

            return flag;
        }

        /// <summary>
        /// Builds a new room with managed id -1 from table rows of category 1 whose wake-up equals
        /// fcheck. Type 1 sets the floor. Types 2 to 4 add background, wall and floor placements at
        /// 0,0 facing L with -1 as fifth argument. Type 5 adds bedding at the position from event
        /// args 1 and 2, facing R. Each placement takes a free link managed id and the resource id
        /// from the player's owned object of that category and number.
        /// </summary>
        static public UserRoomData SetUpDefaultRoomKey( DefaultObjectListDB pdb, eDefCheckUpType fcheck )
        {
            int i;
            UserDataManager pmanager = GameSystem.Inst.UserDataMng;
            UserRoomObjectData proom_data;
            UserRoomData pout_data = new UserRoomData();

            //݂ȂɕLĂꍇɑňʒuoLK[ŎjĂ
            //ǂɑΉĂȂBwKȎWɒӁB

            //de[^蓖
            pout_data.MngID = -1;              //݂̃nȂK
            // Floor 1 unless a type 1 row sets another.
            pout_data.FloorID = 1;             //ނ

            for( i = 0; i < pdb.m_Params.Length; i++ )
            {
                if( ( pdb.m_Params[i].m_Category == 1 )&&( pdb.m_Params[i].m_WakeUp == (int)fcheck ) )
                {
                    switch( pdb.m_Params[i].m_Type )
                    {
                        case 1:     //nK
                            // Event arg 0 is offset by one: arg 0 gives floor 1, arg 1 gives floor
                            // 2.
                            pout_data.FloorID = pdb.m_Params[i].m_ObjEventArgs[0] + 1;     //0-, 1-1K, 1-2K...
                            break;

                        case 2:     //w
                            // Reads the player's owned object data for this category and number to
                            // get its free link id and resource id.
                            proom_data = pmanager.GetUserRoomObjData( eRoomObjectCategory.Background, pdb.m_Params[i].m_ObjectNo );
                            UserRoomData.PlacementData out_data
                                = new UserRoomData.PlacementData( 0 ,
                                                                  0 , 
                                                                  eDir.L , 
                                                                  proom_data.GetFreeLinkMngID( true ), -1 ,
                                                                  proom_data.ResourceID );
                            pout_data.AddPlacement( out_data );
                            break;

                        case 3:     //
                            proom_data = pmanager.GetUserRoomObjData( eRoomObjectCategory.Wall, pdb.m_Params[i].m_ObjectNo );
                            out_data
                                = new UserRoomData.PlacementData( 0 ,
                                                                  0 , 
                                                                  eDir.L , 
                                                                  proom_data.GetFreeLinkMngID( true ), -1 ,
                                                                  proom_data.ResourceID );
                            pout_data.AddPlacement( out_data );
                            break;

                        case 4:     //
                            proom_data = pmanager.GetUserRoomObjData( eRoomObjectCategory.Floor, pdb.m_Params[i].m_ObjectNo );
                            out_data
                                = new UserRoomData.PlacementData( 0 ,
                                                                  0 , 
                                                                  eDir.L , 
                                                                  proom_data.GetFreeLinkMngID( true ), -1 ,
                                                                  proom_data.ResourceID );
                            pout_data.AddPlacement( out_data );
                            break;

                        case 5:     //pbhHelow
                            proom_data = pmanager.GetUserRoomObjData( eRoomObjectCategory.Bedding, pdb.m_Params[i].m_ObjectNo );
                            // Bedding is the only placement whose position comes from the table
                            // and whose fifth argument is 1 instead of -1.
                            out_data
                                = new UserRoomData.PlacementData( pdb.m_Params[i].m_ObjEventArgs[1] ,
                                                                  pdb.m_Params[i].m_ObjEventArgs[2], 
                                                                  eDir.R , 
                                                                  proom_data.GetFreeLinkMngID( true ),
                                                                  1,
                                                                  proom_data.ResourceID );
                            pout_data.AddPlacement( out_data );
                            break;
                    }
                }

            }

            return pout_data;
        }


        //PʐMɂo^
        private void CheckDefaultDataUp( int fretroom )
        {
            // Zero needs nothing. When the lowest bit is set, a default room must be created and
            // then activated; any other nonzero value only queues activation. Example: 1 queues
            // place and active, while 2 (2 & 1 = 0) queues only active.
            if( fretroom != 0 )
            {
                //啔Ԃ͂Ȃ̂ł݂𒼐ڏ

                //bv[fB[^ɏʂ
                UserRoomData juser_data;

                //㑗ꗗ
                DefaultObjectListDB pdb = FldDefaultObjectUtil.GetDB();          

                // Both branches build the default room with wake-up Non and pass it to
                // CheckEntryFloor with index 0; they differ only in which steps they queue.
                if( ( fretroom & 1 ) != 0 )
                {
                    //nKŹO
                    juser_data = SetUpDefaultRoomKey( pdb, eDefCheckUpType.Non );

                    //wcONKf[^嬋ĂŒ݂AݒłȂB
                    //ǂɂȂH
                    GameSystem.Inst.UserDataMng.UserRoomListData.CheckEntryFloor( 
                                                                        GameSystem.Inst.UserDataMng.UserData.ID,
                                                                        0, 
                                                                        juser_data );

                    //㑗zuBN
                    m_DefaultStep.Add(eStep.DefaultRoomPlace);
                    m_DefaultStep.Add(eStep.DefaultRoomActive);
                }
                else
                {
                    //nKƂ΂јŌ݂MK
                    juser_data = SetUpDefaultRoomKey( pdb, eDefCheckUpType.Non );

                    //wcONKf[^嬋ĂŒ݂AݒłȂB
                    //ǂɂȂH
                    GameSystem.Inst.UserDataMng.UserRoomListData.CheckEntryFloor( 
                                                                        GameSystem.Inst.UserDataMng.UserData.ID,
                                                                        0, 
                                                                        juser_data );

                    //VK͔zuȂDeV͋ꏊZbgł
                    m_DefaultStep.Add(eStep.DefaultRoomActive);
                }
            }
        }

        //݂蓖ĂZbgAbv̊g
        static public bool CheckDefaultDataUp( eDefCheckUpType fcheck )
        {
            // Finds the first table row with category 1, wake-up fcheck and type 1, and returns
            // whether the player's floor list contains that floor (event arg 0 plus 1). With no
            // such row it returns false.
            UserDataManager pmanager;

            //㑗ꗗ
            DefaultObjectListDB pdb = FldDefaultObjectUtil.GetDB();          

            int i;
            bool flag = false;

            for( i = 0; i < pdb.m_Params.Length; i++ )
            {
                if( ( pdb.m_Params[i].m_Category == 1 )&&( pdb.m_Params[i].m_WakeUp == (int)fcheck ) && ( pdb.m_Params[i].m_Type == 1 ) )
                {
                    pmanager = GameSystem.Inst.UserDataMng;
                    UserRoomListData.PlayerFloorState proom = pmanager.UserRoomListData.GetPlayerRoomList( GameSystem.Inst.UserDataMng.UserData.ID );

                    flag = proom.SearchFloorData( pdb.m_Params[i].m_ObjEventArgs[0] + 1 );

                    // Only the first matching row is checked.
                    break;
                }
            }

            return flag;
        }
    }
}
