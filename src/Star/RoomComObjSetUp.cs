/*
 * Makes sure the player owns each default room object listed in the default object table. UpFunc
 * sends a GetAll for the player's room objects. The callback stores that list locally and compares
 * it with table rows of category 1 and wake-up 0, queuing one add per missing object. Queued adds
 * are sent one at a time: each DefaultSetUpQue sends its own request and sets m_ListUp when
 * answered, and UpFunc then removes it and sends the next. The module ends when the queue runs out
 * or nothing was missing.
 */
using System.Collections.Generic;

using CharacterDefine;

namespace Star
{
    //----------------------------------------------------
    //C^R
    //----------------------------------------------------
    public class RoomComObjSetUp : IFldNetComModule
    {
        /// <summary>B莃𑜑</summary>
		public enum eStep
        {
            GetState = 0,               //ԏ񏈗
            WaitCheck,                  //҂
            DefaultObjUp,               //㑗襷𑗐M
            SetUpCheck,					//九duې
            End,                        //I

        };
        private eStep m_Step;

        /// <summary>
        /// Null until the first missing object is found. The head entry is the one that has been
        /// sent and is awaiting its reply.
        /// </summary>
        private List<DefaultSetUpQue> m_SendQue;

        public RoomComObjSetUp() : base( IFldNetComManager.Instance)
        {
            m_Step = eStep.GetState;
        }

        /// <summary>
        /// ZbgAbv
        /// </summary>
        public bool SetUp()
        {
            //;󂯎
            RoomComAPIObjGetAll post = new RoomComAPIObjGetAll();
            //ʐM
            m_NetMng.SendCom(post, CallbackSetUp);

            return true;
        }

        //㑗襷Ń`[̑
        public bool DefaultObjAdd()
        {
            // Sends the head entry without removing it; SetUpCheck removes it only after its
            // reply. Returns false on a null or empty queue.
            if( ( m_SendQue != null )&&( m_SendQue.Count != 0 ) )
            {
                DefaultSetUpQue out_up= m_SendQue[0];

                out_up.SendUp( m_NetMng );

                return true;
            }

            return false;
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

                // Entered from the GetAll callback when at least one object is missing.
                case eStep.DefaultObjUp:
                    //₷
                    if( DefaultObjAdd() == true )
                    {
                        m_Step = eStep.SetUpCheck;
                    }
                    else
                    {
                        m_Step = eStep.End;
                    }
                    break;

                case eStep.SetUpCheck:
                    // Checked on every update. m_ListUp is set only on an Add response, so the
                    // queue advances only after the head request has been answered with one.
                    if( m_SendQue[0].m_ListUp == true )
                    {
                        m_SendQue.RemoveAt( 0 );

                        if( DefaultObjAdd() == true )
                        {
                            m_Step = eStep.SetUpCheck;
                        }
                        else
                        {
                            m_Step = eStep.End;
                        }
                    }
                    break;

                case eStep.End:
                    flag = false;
                    break;
            }

            return flag;
        }

        //PʐMɂo^
        private void CallbackSetUp(INetComHandle phandle)
        {
            RoomObjectResponseTypes.GetAll output = phandle.GetResponse() as RoomObjectResponseTypes.GetAll;

            // The list is stored locally before the check. A true result means nothing is missing,
            // and the module ends without sending any adds.
            if (output != null)
            {
                //뎖Xgo^]_ꗗs
                WWWComUtil.SetRoomObjectList( output.managedRoomObjects, true, false );

                //Ƀӂ锠z̃`[L[擝
                if( CheckRoomObjectListKey( output ) == true )
                {
                    //I
                    m_Step = eStep.End;
                }
                else
                {
                    //i[`[
                    m_Step = eStep.DefaultObjUp;
                }
            }
        }


        /// <summary>
        /// Bla蕛`[ʂ̏󋵂ǂݎ
        /// el[^Ƃ܂Ƃ߂ׂ悤Ȋ܂
        /// </summary>
        /// <returns>1:AccessKey쐬 -1ŏ</returns>
        static public int MakeSetUpToDBAccessKey(ref DefaultObjectListDB_Param pparam)
        {
            // Maps table types 2 to 5 (Background, Wall, Floor, Bedding) to an access key built
            // from the object number. Any other type returns -1, which CheckRoomObjectListKey
            // skips.
            int out_accesskey = -1;

            switch (pparam.m_Type)
            {
                case 2:
                    out_accesskey = RoomObjectListUtil.CategoryIDToAccessKey(eRoomObjectCategory.Background, pparam.m_ObjectNo);
                    break;

                case 3:
                    out_accesskey = RoomObjectListUtil.CategoryIDToAccessKey(eRoomObjectCategory.Wall, pparam.m_ObjectNo);
                    break;

                case 4:
                    out_accesskey = RoomObjectListUtil.CategoryIDToAccessKey(eRoomObjectCategory.Floor, pparam.m_ObjectNo);
                    break;

                case 5:
                    out_accesskey = RoomObjectListUtil.CategoryIDToAccessKey(eRoomObjectCategory.Bedding, pparam.m_ObjectNo);
                    break;
            }

            return out_accesskey;
        }

        //PʐMɂo^
        private bool CheckRoomObjectListKey( RoomObjectResponseTypes.GetAll pres )
        {
            bool out_ans,flag;

            int i;
            DefaultObjectListDB pres_def = FldDefaultObjectUtil.GetDB();

            // Starts true and turns false as soon as any default key is missing from the reply.
            out_ans = true;

            // Only rows of category 1 with wake-up 0 count. Example: if a type 3 row's key is not
            // among the returned roomObjectIds, it is queued and the method returns false; if
            // every such key is found, it returns true and nothing is queued.
            for( i = 0; i < pres_def.m_Params.Length; i++ )
            {
                if ( ( pres_def.m_Params[i].m_Category == 1 )&&( pres_def.m_Params[i].m_WakeUp == 0 ) )
                {
                    int j, out_abcskey;

                    out_abcskey = MakeSetUpToDBAccessKey( ref pres_def.m_Params[i] );

                    if( out_abcskey >= 0 )
                    {
                        flag = false;

                        // A linear search over the returned objects, comparing each roomObjectId
                        // with the key.
                        for (j = 0; j < pres.managedRoomObjects.Length; j++)
                        {
                            if (out_abcskey == pres.managedRoomObjects[j].roomObjectId)
                            {
                                flag = true;
                                break;
                            }
                        }

                        if (flag == false)
                        {
                            // The queue is created lazily, so it stays null when nothing is
                            // missing.
                            if (m_SendQue == null)
                            {
                                m_SendQue = new List<DefaultSetUpQue>();
                            }

                            // Lf[^p
                            m_SendQue.Add( new DefaultSetUpQue( out_abcskey, pres_def.m_Params[i].m_Num ) );

                            out_ans = false;
                        }
                    }
                }
            }

            return out_ans;
        }

        /// <summary>
        /// 㑗Xgɑt@p
        /// </summary>
        public class DefaultSetUpQue
        {
            public int m_ObjResID;
            /// <summary>
            /// Copied from the table row, but SendUp always requests an amount of "1".
            /// </summary>
            public int m_Num;
            /// <summary>
            /// Set by CallbackDefaultAdd on an Add response and read by the owning module's
            /// SetUpCheck step.
            /// </summary>
            public bool m_ListUp;

            public DefaultSetUpQue( int fobjid, int fnum )
            {
                m_ObjResID = fobjid;
                m_Num = fnum;
            }

            public void SendUp( IFldNetComManager pmanager )
            {
                RoomComAPIObjAdd post = new RoomComAPIObjAdd();

                post.roomObjectId = m_ObjResID.ToString();
                post.amount = "1";
                pmanager.SendCom(post, CallbackDefaultAdd);
            }

            public void CallbackDefaultAdd(INetComHandle phandle)
            {
                RoomObjectResponseTypes.Add output = phandle.GetResponse() as RoomObjectResponseTypes.Add;

                // Only an Add response sets m_ListUp; any other response leaves the owning module
                // waiting in SetUpCheck.
                if (output != null)
                {
                    long l_accesid;

                    // One managed id is expected. If it does not parse, no local data is written,
                    // but m_ListUp is still set so the queue moves on.
                    if ( long.TryParse( output.managedRoomObjectIds , out l_accesid ) == true )
                    {
                        UserRoomObjectData proom_data;
                        // The existing local entry for the object's category and id, or a new one,
                        // receives the new managed id.
                        RoomObjectListDB_Param pobj = RoomObjectListUtil.GetAccessKeyToObjectParam( m_ObjResID );
                        proom_data = GameSystem.Inst.UserDataMng.GetUserRoomObjData( (eRoomObjectCategory)pobj.m_Category, pobj.m_ID );

                        if( proom_data == null )
                        {
                            proom_data = new UserRoomObjectData( (eRoomObjectCategory)pobj.m_Category, pobj.m_ID );
                            proom_data.SetServerData( l_accesid, m_ObjResID );
                            GameSystem.Inst.UserDataMng.UserRoomObjDatas.Add( proom_data );
                        }
                        else
                        {
                            //m_ObjResIDɎဂ͎ĝłB
                            proom_data.SetServerData( l_accesid, m_ObjResID );
                        }
                    }

                    m_ListUp = true;
                }
            }
        }
    }
}
