/*
 * Plays a timed room action script for one character acting on a room object. SetUpPlayScene loads
 * the script table and saves the character's position and the sort keys of both models. PlayScene
 * is then called once a frame and runs the due entries in order until it reaches one that is not
 * yet due or one that must wait. Most commands register actions in the shared
 * RoomPartsActionPakage, and wait commands hold the script until those actions finish. Objects the
 * script shows, poses or links are kept in fixed-size slot arrays so CancelPlay can put them back,
 * and the sort keys are given back when the script ends or is cancelled.
 */
namespace Star
{
/// <summary>
/// One instance drives one script run. A SetUpPlayScene call has to come before PlayScene or
/// CancelPlay, because both read the fields it fills and the slot arrays it allocates.
/// </summary>
public class RoomActionScriptPlay
    {
        /// <summary>
        /// The script being played. Null means there is nothing to play, and PlayScene then
        /// restores the sort keys and returns false at once.
        /// </summary>
        protected RoomActionScriptDB m_ActionScript;
        /// <summary>
        /// Index of the next table entry to run. It goes up by one for each entry that is not held,
        /// Jump adds its own offset, and reaching m_PlayTableMax ends the script.
        /// </summary>
        protected int m_PlayIndex;
        /// <summary>
        /// Number of entries, taken at setup. It is only set when a script with a table was found.
        /// </summary>
        protected int m_PlayTableMax;
        /// <summary>
        /// Script clock in seconds, compared against each entry's m_Time. It gains deltaTime only
        /// on frames that no wait holds, and Jump or FrameChange can set it directly.
        /// </summary>
        protected float m_PlayTime;
        protected CharacterHandler m_Owner;


        protected RoomAnimAccessMap		m_AnimeMap;
        protected CharacterAnim			m_AnimePlay;
        protected IRoomObjectControll  m_Target;                                                // ベースオブジェクト
        protected RoomObjectCtrlChara  m_Base;                          // 実行キャラクタ
        /// <summary>
        /// Animation number from the last AnimePlay. AnimeWait resolves the clip again from this
        /// number and the current facing.
        /// </summary>
        protected int m_AnimeStep;
        /// <summary>
        /// Length in seconds of the clip started by the last AnimePlay, as reported by GetMaxSec
        /// when it starts.
        /// </summary>
        protected float m_AnimeTime;

        protected RoomPartsActionPakage	m_PartsAction;                                          // アクションパーツ

        /// <summary>
        /// Countdown in seconds for the current move. Most Move commands set it, each PlayScene
        /// call lowers it by deltaTime and clamps it at zero, and a Move wait holds while it is
        /// above zero.
        /// </summary>
        protected float m_MoveKeyTime;                                                          // マップ移動
        /// <summary>
        /// Owner position at setup. BasePos moves walk back to it, and CancelPlay snaps the owner
        /// back to it.
        /// </summary>
        protected UnityEngine.Vector3 m_BackUpPos;

        /// <summary>
        /// Message number taken from the second value of a RoomEventParameter. When it is above
        /// zero it replaces the message number of every PopupMsg command.
        /// </summary>
        protected int m_OverlapMessgeID;

        /// <summary>
        /// Hook for ProgramEvent entries. Returning false holds the script on that entry, and the
        /// same entry is offered again next frame.
        /// </summary>
        public delegate bool ActionSciptCallBack(CActScriptKeyProgramEvent pcmd);

        /// <summary>
        /// Record of a child that ViewMode or CharaViewMode showed. m_Active marks a used slot,
        /// m_AccessID is the command key that frees it, and m_BaseUp is the active state CancelPlay
        /// gives the object.
        /// </summary>
        public	struct LocalObjectState {
            public UnityEngine.Transform		m_Object;
            public uint							m_AccessID;
            public bool							m_Active;
            public bool							m_BaseUp;
        }
        /// <summary>
        /// Six slots, allocated at setup. A show request that finds no free slot is not recorded.
        /// </summary>
        protected LocalObjectState[] m_LocalObject;

        /// <summary>
        /// Local position and rotation of an object, saved before the script moves it so CancelPlay
        /// can write them back. An m_AccessID of 0 marks a free slot.
        /// </summary>
        public	struct LocalLinkObjectState {
            public UnityEngine.Transform		m_Object;
            public uint							m_AccessID;
            public UnityEngine.Vector3			m_BackPos;
            public UnityEngine.Quaternion		m_BackRot;
        }
        /// <summary>
        /// Two slots for room object parts attached by Bind commands.
        /// </summary>
        protected LocalLinkObjectState[] m_LinkObject;
        /// <summary>
        /// Six slots for parts posed by BaseTrs and RotAnime commands.
        /// </summary>
        protected LocalLinkObjectState[] m_TrsObject;

        /// <summary>
        /// Sort keys of the room object and the character, captured at setup. Each is written back
        /// once, when the script ends or is cancelled, and is then set to null so it is not applied
        /// twice.
        /// </summary>
        protected IRoomObjectControll.ModelRenderConfig[] m_BaseMdlConfig;
        protected IRoomObjectControll.ModelRenderConfig[] m_ChrMdlConfig;

        public ActionSciptCallBack m_Callback;

        public RoomActionScriptPlay()
        {
        }

        /// <summary>
        /// Prepares a run of script number fscriptno by pOwner against roomObjHndl. It saves the
        /// sort keys and the owner position before anything changes, so the end and cancel paths
        /// can restore them. If the script is not found or has no table, m_ActionScript becomes
        /// null and the first PlayScene returns false. The slot arrays are made new on each call,
        /// so records from an earlier run are dropped.
        /// </summary>
        public void SetUpPlayScene( IRoomObjectControll roomObjHndl, RoomObjectCtrlChara pOwner, int fscriptno, ActionSciptCallBack pcallback, RoomPartsActionPakage ppartsplay)
        {
            m_Target = roomObjHndl;
            m_Base = pOwner;
            m_Owner = pOwner.GetHandle();

            m_BaseMdlConfig = m_Target.GetSortKey();
            m_ChrMdlConfig = m_Base.GetSortKey();

            m_BackUpPos = pOwner.CacheTransform.position;

            m_ActionScript = RoomActionDataPakage.GetActionScript(fscriptno);

            m_PlayIndex = 0;
            m_PlayTime = 0.0f;
            m_OverlapMessgeID = 0;

            m_AnimeMap = m_Base.GetAnimeMap();
            m_AnimePlay = m_Owner.CharaAnim;

            if( m_ActionScript != null && m_ActionScript.m_Table != null ) {
                m_PlayTableMax = m_ActionScript.m_Table.Length;
            } else {
                m_ActionScript = null;
            }

            m_LocalObject = new LocalObjectState[ 6 ];
            m_LinkObject = new LocalLinkObjectState[ 2 ];
            m_TrsObject = new LocalLinkObjectState[ 6 ];

            m_PartsAction = ppartsplay;
            m_Callback = pcallback;
        }

        /// <summary>
        /// Same setup, but the script number is the first value of psetup.m_Table, so that table
        /// needs at least one value. An optional second value becomes the popup message override.
        /// Example: a table {12, 305} plays script 12 and makes every PopupMsg show message 305,
        /// while {12} keeps each command's own message.
        /// </summary>
        public void SetUpPlayScene( IRoomObjectControll roomObjHndl, RoomObjectCtrlChara pOwner, RoomEventParameter psetup, ActionSciptCallBack pcallback, RoomPartsActionPakage ppartsplay)
        {
            m_Target = roomObjHndl;
            m_Base = pOwner;
            m_Owner = pOwner.GetHandle();

            m_BaseMdlConfig = m_Target.GetSortKey();
            m_ChrMdlConfig = m_Base.GetSortKey();

            m_BackUpPos = pOwner.CacheTransform.position;

            m_ActionScript = RoomActionDataPakage.GetActionScript(psetup.m_Table[0]);

            m_PlayIndex = 0;
            m_PlayTime = 0.0f;

            m_OverlapMessgeID = 0;
            if( psetup.m_Table.Length >= 2 ) {
                m_OverlapMessgeID = psetup.m_Table[1];
            }

            m_AnimeMap = m_Base.GetAnimeMap();
            m_AnimePlay = m_Owner.CharaAnim;

            if (m_ActionScript != null && m_ActionScript.m_Table != null) {
                m_PlayTableMax = m_ActionScript.m_Table.Length;
            } else {
                m_ActionScript = null;
            }
            m_LocalObject = new LocalObjectState[6];
            m_LinkObject = new LocalLinkObjectState[2];
            m_TrsObject = new LocalLinkObjectState[6];
            m_PartsAction = ppartsplay;
            m_Callback = pcallback;
        }

        /// <summary>
        /// Runs one frame of the script and returns true while it is still going. Several entries
        /// can run in one frame. A wait that is not yet met stops the loop on that entry and keeps
        /// the clock still, and it is checked again next frame. Once the index passes the end of
        /// the table, or there is no script, the saved sort keys are written back and false is
        /// returned.
        /// </summary>
        public bool PlayScene(RoomObjectCtrlChara hbase)
        {
            bool bret = true;
            UnityEngine.Transform ptrans;

            // The move countdown runs down on every call, even with no script and on frames a wait
            // holds.
            m_MoveKeyTime -= UnityEngine.Time.deltaTime;
            if (m_MoveKeyTime < 0.0f)
            {
                m_MoveKeyTime = 0.0f;
            }

            if (m_ActionScript != null)
            {

                // The loop compares against this local copy, so the time added at the end of this
                // call only counts next frame. Jump and FrameChange update both the copy and
                // m_PlayTime.
                float fnowtime = m_PlayTime;
                // Set false by a wait that is not met. It keeps m_PlayIndex on the waiting entry
                // and also skips the clock increment below.
                bool badvance = true;
                // An empty table never enters the loop and finishes at once.
                bool bend = m_PlayIndex < m_PlayTableMax;
                while (bend)
                {
                    // The first entry whose time is still later than the clock ends this frame's
                    // pass.
                    if (fnowtime >= m_ActionScript.m_Table[m_PlayIndex].m_Time)
                    {
                        switch (m_ActionScript.m_Table[m_PlayIndex].m_Command)
                        {
                            // Chooses the animation group from the entry's category, then resolves
                            // the clip from the number and the current facing. The number and the
                            // clip length are kept for AnimeWait.
                            case eRoomScriptCommand.AnimePlay:
                                {
                                    string ankeyname;
                                    CActScriptKeyPlayAnim pcmd = (CActScriptKeyPlayAnim)m_ActionScript.m_Table[m_PlayIndex];
                                    m_AnimeStep = pcmd.m_PlayAnimNo;
                                    m_AnimeMap.SetMarkingGroup(pcmd.m_Category);
                                    ankeyname = m_AnimeMap.GetAnimeGroup(m_AnimeStep, m_Base.GetDir());
                                    m_AnimePlay.PlayAnim(ankeyname, pcmd.m_Loop, 0.0f, 0.0f);
                                    m_AnimeTime = m_AnimePlay.GetMaxSec(ankeyname);
                                }
                                break;
                            case eRoomScriptCommand.Wait:
                                {
                                    CActScriptKeyWait pcmd = (CActScriptKeyWait)m_ActionScript.m_Table[m_PlayIndex];

                                    // A Move wait holds while the move countdown is above zero. A
                                    // Popup wait holds while any RoomPartsPopUp action is still
                                    // registered. Any other wait type passes at once.
                                    if (pcmd.m_WaitType == CActScriptKeyWait.eWait.Move)
                                    {
                                        if (m_MoveKeyTime > 0.0f)
                                        {
                                            bend = false;
                                            badvance = false;
                                        }
                                    }
                                    else if(pcmd.m_WaitType == CActScriptKeyWait.eWait.Popup)
                                    {
                                        IRoomPartsAction pact = m_PartsAction.GetAction(typeof(RoomPartsPopUp));
                                        if(pact != null )
                                        {
                                            bend = false;
                                            badvance = false;
                                        }
                                    }
                                }
                                break;
                            case eRoomScriptCommand.AnimeWait:
                                {
                                    CActScriptKeyAnimeWait pcmd = (CActScriptKeyAnimeWait)m_ActionScript.m_Table[m_PlayIndex];
                                    string ankeyname = m_AnimeMap.GetAnimeGroup(m_AnimeStep, m_Base.GetDir());

                                    // Holds until the clip has played for its length plus the
                                    // entry's offset. Example: a 2.0 s clip with m_OffsetTime -0.5
                                    // lets the script go on after 1.5 s of play, and an offset of
                                    // 0.3 waits until 2.3 s.
                                    float fanimetime = m_AnimeTime + pcmd.m_OffsetTime;
                                    if (m_AnimePlay.GetPlayingSec(ankeyname) < fanimetime)
                                    {
                                        bend = false;
                                        badvance = false;
                                    }
                                }
                                break;
                            case eRoomScriptCommand.Bind:
                                {
                                    CActScriptKeyBind pcmd = (CActScriptKeyBind)m_ActionScript.m_Table[m_PlayIndex];
                                    // Attaches a character bone to a part of the room object; see
                                    // MakeCalcBind.
                                    MakeCalcBind( ref pcmd );
                                }
                                break;
                            case eRoomScriptCommand.NonBind:
                                {
                                    CActScriptKeyLinkCut pcmd = (CActScriptKeyLinkCut)m_ActionScript.m_Table[m_PlayIndex];
                                    // Looks up the bind that was registered under this entry's
                                    // key. A link time of zero switches it off at once. Otherwise
                                    // the offset is played back in reverse over m_LinkTime. The
                                    // link slot is then freed without writing back the saved pose,
                                    // so CancelPlay no longer restores that part. If no action has
                                    // the key, nothing happens.
                                    IRoomPartsAction pact = m_PartsAction.GetAction(pcmd.m_CRCKey);
                                    if( pact != null  ) {
                                        if( pcmd.m_LinkTime == 0.0f ) {
                                            pact.m_Active = false;
                                        } else {
                                            RoomPartsBind pbind = (RoomPartsBind)pact;
                                            pbind.ReverseOffsetAnime(pcmd.m_LinkTime);
                                        }
                                        SetLinkTargetObject(null, pcmd.m_CRCKey, false);
                                    }
                                }
                                break;
                            case eRoomScriptCommand.ViewMode:
                                {
                                    CActScriptKeyViewMode pcmd = (CActScriptKeyViewMode)m_ActionScript.m_Table[m_PlayIndex];
                                    // Shows or hides a named child of the room object. A show is
                                    // recorded with BaseUp false, and a hide frees the slot with
                                    // the same key. So CancelPlay hides children this script
                                    // showed, and children the script hid stay hidden.
                                    ptrans = RoomUtility.FindStrTransform(m_Target.CacheTransform, pcmd.m_TargetName);
                                    if (ptrans != null)
                                    {
                                        ptrans.gameObject.SetActive( pcmd.m_View );
                                        SetViewTargetObject( ptrans, pcmd.m_CRCKey, pcmd.m_View, false );
                                    }
                                }
                                break;
                            case eRoomScriptCommand.Move:
                                {
                                    CActScriptKeyMove pcmd = (CActScriptKeyMove)m_ActionScript.m_Table[m_PlayIndex];
                                    // Starts a move of the owner; MakeMove chooses the destination
                                    // and the duration.
                                    MakeMove(ref pcmd);
                                }
                                break;
                            case eRoomScriptCommand.PopupMsg:
                                {
                                    CActScriptKeyPopUp pcmd = (CActScriptKeyPopUp)m_ActionScript.m_Table[m_PlayIndex];
                                    Star.UI.Room.RoomCharaHud pHud;
                                    RoomPartsPopUp pact;

                                    // The override from setup wins over the entry's own message
                                    // number whenever it is above zero.
                                    int messageID = pcmd.m_PopUpID;
                                    if (m_OverlapMessgeID > 0)
                                    {
                                        messageID = m_OverlapMessgeID;
                                    }

                                    pHud = m_Base.GetUIHud();
                                    if (pHud != null)
                                    {
                                        // The popup appears only if the character has a HUD and
                                        // the message number is in the owner's tweet list.
                                        // Otherwise nothing is registered, and a later Popup wait
                                        // passes unless another popup action is still active.
                                        if (IsPopMessage(m_Owner.CharaResource.TweetListDB, messageID))
                                        {
                                            int voiceplayerid;
                                            TweetListDB_Param pp = TweetListDB_Ext.GetParam(m_Owner.CharaResource.TweetListDB, messageID);

                                            pHud.GetCharaTweet().Open(pp.m_Text);
                                            voiceplayerid = -1;
                                            // A null cue name, or one of one character or less,
                                            // plays no voice and passes -1 as the voice id.
                                            if (pp.m_VoiceCueName != null && pp.m_VoiceCueName.Length > 1)
                                            {
                                                voiceplayerid = SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request((eCharaNamedType)CharacterListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB, m_Owner.CharaID).m_NamedType, pp.m_VoiceCueName);
                                            }

                                            // This registered popup action is what a later Popup
                                            // wait holds on, for m_PopUpTime.
                                            pact = new RoomPartsPopUp(pHud, pcmd.m_PopUpTime, voiceplayerid);
                                            m_PartsAction.EntryAction(pact, 0);
                                        }
                                    }
                                }
                                break;
                            case eRoomScriptCommand.SePlay:
                                {
                                    CActScriptKeySE pcmd = (CActScriptKeySE)m_ActionScript.m_Table[m_PlayIndex];

                                    // The entry's number is cast straight to the sound effect list
                                    // and played at volume 1.
                                    SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE((eSoundSeListDB)pcmd.m_SE, 1.0f);
                                }
                                break;
                            case eRoomScriptCommand.Jump:
                                {
                                    CActScriptKeyJump pcmd = (CActScriptKeyJump)m_ActionScript.m_Table[m_PlayIndex];
                                    // The jump is taken when the random value in 0..99 is at least
                                    // m_Randam. Example: m_Randam 30 jumps for 30..99, which is 70
                                    // chances out of 100. m_Randam 0 always jumps.
                                    int rnd = UnityEngine.Random.Range( 0,100 );
                                    if( pcmd.m_Randam <= rnd ) {
                                        // One is taken off because the common increment below adds
                                        // it back. Example: a Jump at index 4 with m_Offset 3 sets
                                        // 6, and the increment makes the next entry 7.
                                        m_PlayIndex += pcmd.m_Offset-1;
                                        if( pcmd.m_FrameReset ) {
                                            // With m_FrameReset, the clock is set to the time of
                                            // the entry jumped to, so that entry runs in this same
                                            // pass and the entries after it keep their spacing
                                            // from it. The target must lie inside the table.
                                            m_PlayTime = fnowtime = m_ActionScript.m_Table[m_PlayIndex+1].m_Time;
                                        }
                                    }
                                }
                                break;
                            case eRoomScriptCommand.ProgramEvent:
                                {
                                    bool fres;
                                    CActScriptKeyProgramEvent pcmd = (CActScriptKeyProgramEvent)m_ActionScript.m_Table[m_PlayIndex];

                                    fres = true;
                                    if( m_Callback != null ) {
                                        // With no callback the entry passes. A false result holds
                                        // the script here and asks again next frame.
                                        fres = m_Callback( pcmd );
                                    }
                                    if( fres == false ) {
                                        bend = false;
                                        badvance = false;
                                    }
                                }
                                break;
                            case eRoomScriptCommand.ObjectDir:
                                {
                                    CActScriptKeyObjectDir pcmd = (CActScriptKeyObjectDir)m_ActionScript.m_Table[m_PlayIndex];

                                    switch( pcmd.m_Func ) {
                                        case CActScriptKeyObjectDir.eDirFunc.TargetDir:
                                            // TargetDir turns the character toward the room object
                                            // by x position, and equal x counts as facing left.
                                            // TargetRevDir turns it the other way. Right and Left
                                            // set the facing directly.
                                            if( m_Base.trs.position.x >= m_Target.trs.position.x ) {
                                                m_Base.SetDir( CharacterDefine.eDir.L );
                                            } else {
                                                m_Base.SetDir( CharacterDefine.eDir.R );
                                            }
                                            break;
                                        case CActScriptKeyObjectDir.eDirFunc.TargetRevDir:
                                            if (m_Base.trs.position.x >= m_Target.trs.position.x) {
                                                m_Base.SetDir(CharacterDefine.eDir.R);
                                            } else {
                                                m_Base.SetDir(CharacterDefine.eDir.L);
                                            }
                                            break;
                                        case CActScriptKeyObjectDir.eDirFunc.Right:
                                            m_Base.SetDir( CharacterDefine.eDir.R );
                                            break;
                                        case CActScriptKeyObjectDir.eDirFunc.Left:
                                            m_Base.SetDir(CharacterDefine.eDir.L);
                                            break;
                                    }
                                }
                                break;
                            case eRoomScriptCommand.Effect:
                                break;
                            case eRoomScriptCommand.BaseTrs: {
                                    // Poses a part of the room object for this character; see
                                    // SetUpObjectTrs.
                                    CActScriptKeyBaseTrs pcmd = (CActScriptKeyBaseTrs)m_ActionScript.m_Table[m_PlayIndex];
                                    SetUpObjectTrs( ref pcmd );
                                }
                                break;
                            case eRoomScriptCommand.PosAnime: {
                                    CActScriptKeyPosAnime pcmd = (CActScriptKeyPosAnime)m_ActionScript.m_Table[m_PlayIndex];
                                    SetUpObjectPosAnime( ref pcmd );
                                }
                                break;
                            case eRoomScriptCommand.RotAnime: {
                                    CActScriptKeyRotAnime pcmd = (CActScriptKeyRotAnime)m_ActionScript.m_Table[m_PlayIndex];
                                    // Starts a rotation of a part of the room object; see
                                    // SetUpObjectRotAnime.
                                    SetUpObjectRotAnime(ref pcmd);
                                }
                                break;
                            case eRoomScriptCommand.BindRot: {
                                    CActScriptKeyBindRot pcmd = (CActScriptKeyBindRot)m_ActionScript.m_Table[m_PlayIndex];
                                    SetUpObjectBindRot( ref pcmd );
                                }
                                break;

                            case eRoomScriptCommand.FrameChange:
                                {
                                    CActScriptKeyFrameChg cmd = (CActScriptKeyFrameChg)m_ActionScript.m_Table[m_PlayIndex];
                                    // Sets the clock without moving the index, so later entries
                                    // are timed against the new value. Setting it back makes them
                                    // wait longer. Setting it forward runs every entry up to the
                                    // new time in this same pass.
                                    m_PlayTime = fnowtime = cmd.m_Frame;
                                }
                                break;

                            case eRoomScriptCommand.CharaViewMode:
                                {
                                    CActScriptKeyCharaViewMode pcmd = (CActScriptKeyCharaViewMode)m_ActionScript.m_Table[m_PlayIndex];
                                    // Like ViewMode, but it searches the character's own children
                                    // and records with BaseUp true, so CancelPlay leaves these
                                    // children active.
                                    ptrans = RoomUtility.FindStrTransform(m_Base.CacheTransform, pcmd.m_TargetName);
                                    if (ptrans != null)
                                    {
                                        ptrans.gameObject.SetActive( pcmd.m_View );
                                        SetViewTargetObject( ptrans, pcmd.m_CRCKey, pcmd.m_View, true );
                                    }
                                }
                                break;

                            case eRoomScriptCommand.ObjAnime: {
                                    CActScriptKeyObjPlayAnim pcmd = (CActScriptKeyObjPlayAnim)m_ActionScript.m_Table[m_PlayIndex];

				                    // Plays a motion on the room object itself by key, looping
				                    // when m_Loop is set.
				                    m_Target.PlayMotion( pcmd.m_AnimeKey, pcmd.m_Loop, 1.0f );
                                }
                                break;
                            case eRoomScriptCommand.CharaCfg: {
                                    CActScriptKeyCharaCfg pcmd = (CActScriptKeyCharaCfg)m_ActionScript.m_Table[m_PlayIndex];
                                    // Changes the character's depth offset and sort layer. The end
                                    // and cancel paths write back the sort key saved at setup.
                                    m_Base.SetOffsetZ( pcmd.m_OffsetZ );
                                    m_Base.SetSortKey( null, pcmd.m_OffsetLayer );
                                }
                                break;

                            case eRoomScriptCommand.CueSe: {
                                    CActScriptKeyCueSe pcmd = (CActScriptKeyCueSe)m_ActionScript.m_Table[m_PlayIndex];

                                    // The cue plays only when the Room cue sheet is loaded and
                                    // contains the cue. Otherwise the entry is skipped and the
                                    // script goes on.
                                    CriAtomExAcb pacb = CriAtom.GetAcb( "Room" );
                                    if( pacb != null ) {
                                        if( pacb.Exists( pcmd.m_CueName ) ) {
                                            SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE( "Room", pcmd.m_CueName, pcmd.m_Volume, 0 );
                                        }
                                    }
                                }
                                break;

                            case eRoomScriptCommand.ObjCfg: {
                                    CActScriptKeyObjCfg pcmd = (CActScriptKeyObjCfg)m_ActionScript.m_Table[m_PlayIndex];
                                    UnityEngine.Transform pDecoTrans;

                                    // Sets the named part's local z to the entry's depth, when the
                                    // part is found. The sort layer is applied by name in either
                                    // case.
                                    pDecoTrans = RoomUtility.FindStrTransform( m_Target.transform, pcmd.m_TargetName );
                                    if( pDecoTrans != null ) {
                                        UnityEngine.Vector3 localpos = pDecoTrans.localPosition;

                                        localpos.z = pcmd.m_OffsetZ;
                                        pDecoTrans.localPosition = localpos;
                                    }
                                    
                                    m_Target.SetSortKey( pcmd.m_TargetName, pcmd.m_OffsetLayer );
                                }
                                break;

                        }

                        // Each entry that is not held moves the index by one. Reaching the end
                        // stops the loop even if later time remains.
                        if(badvance)
                        {
                            m_PlayIndex++;
                            if(m_PlayIndex >= m_PlayTableMax)
                            {
                                bend = false;
                            }
                        }
                    }
                    else
                    {
                        bend = false;
                        break;
                    }
                }

                // A held frame keeps the clock still, so entries after a wait are timed from when
                // the wait clears, not from the start of the script.
                if(badvance)
                {
                    m_PlayTime = m_PlayTime + UnityEngine.Time.deltaTime;
                }

                // End of the script: write back the sort keys captured at setup.
                if(m_PlayIndex >= m_PlayTableMax)
                {
                    bret = false;

                    if( m_ChrMdlConfig != null ) {
                        m_Base.SetSortKey( m_ChrMdlConfig );
                        m_ChrMdlConfig = null;
                    }
                    if( m_BaseMdlConfig != null ) {
                        m_Target.SetSortKey( m_BaseMdlConfig );
                        m_BaseMdlConfig = null;
                    }
                }
            }
            else
            {
                // No script: finish at once and write back the sort keys, the same as a normal
                // end.
                bret = false;
                if( m_ChrMdlConfig != null ) {
                    m_Base.SetSortKey( m_ChrMdlConfig );
                    m_ChrMdlConfig = null;
                }
                if( m_BaseMdlConfig != null ) {
                    m_Target.SetSortKey( m_BaseMdlConfig );
                    m_BaseMdlConfig = null;
                }
            }

            return bret;
        }

        /// <summary>
        /// Starts the owner moving by registering a linear RoomPartsMove action. Target types go to
        /// the room object's position shifted by m_Offset, with x mirrored so the character stops
        /// on its own side. Base types move relative to where the owner stands. BasePos walks back
        /// to the setup position, and LocTarget goes to an attach point. Speed types get the
        /// duration from the distance through GetCharaMoveTime, and time types use m_MoveTime.
        /// </summary>
        private void MakeMove(ref CActScriptKeyMove pmovedat)
        {
            UnityEngine.Vector3 vtarget;

            switch( pmovedat.m_Func ) {
                case CActScriptKeyMove.eMoveType.TargetTime: {
                        RoomPartsMove pact;

                        m_AnimeMap.SetMarkingGroup( RoomDefine.eAnim.Walk );

                        vtarget = m_Target.CacheTransform.position;
                        // Example: with the object at x 0 and m_Offset.x 1, a character at x 3
                        // goes to x 1 and faces left, and one at x -3 goes to x -1 and faces
                        // right. The y offset is added either way, and z stays the object's z.
                        if (m_Base.trs.position.x > m_Target.trs.position.x)
                        {
                            vtarget.x += pmovedat.m_Offset.x;
                            vtarget.y += pmovedat.m_Offset.y;
                            m_Base.SetDir(CharacterDefine.eDir.L);
                        }
                        else
                        {
                            vtarget.x -= pmovedat.m_Offset.x;
                            vtarget.y += pmovedat.m_Offset.y;
                            m_Base.SetDir(CharacterDefine.eDir.R);
                        }
                        // Animation number 0 of the walk group is played in a loop for the facing
                        // just set.
                        m_AnimePlay.PlayAnim( m_AnimeMap.GetAnimeGroup( 0, m_Base.GetDir() ), UnityEngine.WrapMode.Loop );
                        
                        // This countdown is what a Move wait checks.
                        m_MoveKeyTime = pmovedat.m_MoveTime;
                        pact = new RoomPartsMove( m_Owner.CacheTransform, m_Owner.CacheTransform.position, vtarget, m_MoveKeyTime, RoomPartsMove.ePathType.Linear );
                        m_PartsAction.EntryAction( pact, 10 );
                    }
                    break;

                case CActScriptKeyMove.eMoveType.TargetSpeed: {
                        RoomPartsMove pact;

                        m_AnimeMap.SetMarkingGroup(RoomDefine.eAnim.Walk);
                        m_AnimePlay.SetBlink(true);

                        vtarget = m_Target.CacheTransform.position;
                        if (m_Base.trs.position.x > m_Target.trs.position.x)
                        {
                            vtarget.x += pmovedat.m_Offset.x;
                            vtarget.y += pmovedat.m_Offset.y;
                            m_Base.SetDir(CharacterDefine.eDir.L);
                        }
                        else
                        {
                            vtarget.x -= pmovedat.m_Offset.x;
                            vtarget.y += pmovedat.m_Offset.y;
                            m_Base.SetDir(CharacterDefine.eDir.R);
                        }

                        m_AnimePlay.PlayAnim(m_AnimeMap.GetAnimeGroup(0, m_Base.GetDir()), UnityEngine.WrapMode.Loop);
                        
                        // Duration comes from the distance to the destination, so the walk speed
                        // stays the same whatever the gap.
                        m_MoveKeyTime = RoomUtility.GetCharaMoveTime(vtarget, m_Owner.CacheTransform.position);
                        pact = new RoomPartsMove(m_Owner.CacheTransform, m_Owner.CacheTransform.position, vtarget, m_MoveKeyTime, RoomPartsMove.ePathType.Linear );
                        m_PartsAction.EntryAction(pact, 0);
                    }
                    break;

                case CActScriptKeyMove.eMoveType.BaseTime: {
                        RoomPartsMove pact;

                        // Moves by the offset from the owner's current position over m_MoveTime.
                        // m_MoveKeyTime is not set here, so a Move wait does not hold for this
                        // move.
                        vtarget = m_Owner.CacheTransform.position;
                        vtarget.x += pmovedat.m_Offset.x;
                        vtarget.y += pmovedat.m_Offset.y;
                        
                        pact = new RoomPartsMove(m_Owner.CacheTransform, m_Owner.CacheTransform.position, vtarget, pmovedat.m_MoveTime, RoomPartsMove.ePathType.Linear );
                        m_PartsAction.EntryAction(pact, 0);
                    }
                    break;

                case CActScriptKeyMove.eMoveType.BaseSpeed: {
                        RoomPartsMove pact;

                        vtarget = m_Owner.CacheTransform.position;
                        vtarget.x += pmovedat.m_Offset.x;
                        vtarget.y += pmovedat.m_Offset.y;

                        // The same distance-based duration as TargetSpeed, but relative to the
                        // owner, with no change to facing or animation.
                        m_MoveKeyTime = RoomUtility.GetCharaMoveTime(vtarget, m_Owner.CacheTransform.position);
                        pact = new RoomPartsMove(m_Owner.CacheTransform, m_Owner.CacheTransform.position, vtarget, m_MoveKeyTime, RoomPartsMove.ePathType.Linear);
                        m_PartsAction.EntryAction(pact, 0);
                    }
                    break;
                case CActScriptKeyMove.eMoveType.BasePos:
                    {
                        RoomPartsMove pact;

                        vtarget = m_Owner.CacheTransform.position;
                        
                        m_AnimeMap.SetMarkingGroup( RoomDefine.eAnim.Walk );
                        m_AnimePlay.SetBlink(true);

                        // Faces left when the owner is at or right of the setup position, then
                        // walks back there with a duration based on distance.
                        if (vtarget.x >= m_BackUpPos.x )
                        {
                            m_Base.SetDir(CharacterDefine.eDir.L);
                        }
                        else
                        {
                            m_Base.SetDir(CharacterDefine.eDir.R);
                        }

                        m_AnimePlay.PlayAnim(m_AnimeMap.GetAnimeGroup(0, m_Base.GetDir()), UnityEngine.WrapMode.Loop);

                        m_MoveKeyTime = RoomUtility.GetCharaMoveTime(m_BackUpPos, m_Owner.CacheTransform.position);
                        pact = new RoomPartsMove(m_Owner.CacheTransform, m_Owner.CacheTransform.position, m_BackUpPos, m_MoveKeyTime, RoomPartsMove.ePathType.Linear);
                        m_PartsAction.EntryAction(pact, 0);
                    } break;
                case CActScriptKeyMove.eMoveType.LocTarget:
                    {
                        RoomPartsMove pact;

                        // The destination is the attach point chosen by the owner's grid position,
                        // or the object's own origin if there is none. Facing and animation are
                        // left as they are.
                        UnityEngine.Transform pplace = CalcTargetTrs();

                        m_MoveKeyTime = pmovedat.m_MoveTime;
                        pact = new RoomPartsMove(m_Owner.CacheTransform, m_Owner.CacheTransform.position, pplace.position, m_MoveKeyTime, RoomPartsMove.ePathType.Linear);
                        m_PartsAction.EntryAction(pact, 0);
                    }
                    break;
            }

        }

        /// <summary>
        /// Attaches an owner bone, found by m_BindHrcName with a side suffix from
        /// GetOwnerToTargetName, to a named part of the room object. Nothing is registered if
        /// either transform is missing or the calc type has no case below. Chara and ChrTrs pass a
        /// direction from CalcObjectChildDir. LinkOffset and LinkOffTrs keep the current gap
        /// between the two as the offset. ChrTrs and LinkOffTrs also keep the bone's current world
        /// rotation as a rotation offset.
        /// </summary>
        private void MakeCalcBind(ref CActScriptKeyBind pbinddat)
        {
            UnityEngine.Transform ptransbase = RoomUtility.FindStrTransform( m_Owner.CacheTransform, GetOwnerToTargetName( pbinddat.m_BindHrcName, pbinddat.m_Attach ) );
            if( ptransbase != null ) {
                UnityEngine.Transform ptargettrans = RoomUtility.FindStrTransform(m_Target.CacheTransform, pbinddat.m_TargetName, 20);
                if( ptargettrans != null ) {
                    UnityEngine.Vector3 poffset;
                    RoomPartsBind pbind = null;

                    switch ( pbinddat.m_CalcType ) {
                        case CActScriptKeyBind.eCalc.Chara:
                            pbind = new RoomPartsBind( ptransbase, ptargettrans, RoomUtility.CalcObjectChildDir(m_Target, m_Base) );
                            break;
                        case CActScriptKeyBind.eCalc.Non:
                            pbind = new RoomPartsBind( ptransbase, ptargettrans );
                            break;
                        case CActScriptKeyBind.eCalc.LinkOffset:
                            pbind = new RoomPartsBind(ptransbase, ptargettrans);
                            // Example: a part at (2, 1, 0) and a bone at (1.5, 0.5, 0) give an
                            // offset of (0.5, 0.5, 0), used as both start and end offset.
                            poffset = ptargettrans.position - ptransbase.position;
                            pbind.SetOffsetAnime(poffset, poffset, 0);
                            break;
                        case CActScriptKeyBind.eCalc.ChrTrs:
                            pbind = new RoomPartsBind(ptransbase, ptargettrans, RoomUtility.CalcObjectChildDir(m_Target, m_Base));
                            pbind.SetRotationOffset( ptransbase.rotation );
                            break;
                        case CActScriptKeyBind.eCalc.LinkOffTrs:
                            pbind = new RoomPartsBind(ptransbase, ptargettrans);
                            poffset = ptargettrans.position - ptransbase.position;
                            pbind.SetOffsetAnime(poffset, poffset, 0);
                            pbind.SetRotationOffset(ptransbase.rotation);
                            break;
                    }

                    if( pbind != null ) {
                        // The action is registered under m_CRCKey so a later NonBind can find it.
                        // The part's local pose is saved for CancelPlay, and a key already in a
                        // slot keeps its first saved pose.
                        m_PartsAction.EntryAction( pbind, pbinddat.m_CRCKey );
                        SetLinkTargetObject( ptargettrans, pbinddat.m_CRCKey, true );
                    }
                }
            }
        }

        /// <summary>
        /// Poses a named part of the room object for the character's side. Local x and y and the z
        /// rotation come from the entry, while local z and the x and y rotation are kept.
        /// </summary>
        public void SetUpObjectTrs(ref CActScriptKeyBaseTrs pbasetrs)
        {
            UnityEngine.Transform pdecotrans = RoomUtility.FindStrTransform(m_Target.CacheTransform, pbasetrs.m_TargetName, 20);
            if (pdecotrans != null)
            {
                // The pose is saved before it changes so CancelPlay can put the original back. A
                // second command with the same key keeps the first saved pose.
                SetTrsTargetObject(pdecotrans, pbasetrs.m_CRCKey, true);

                UnityEngine.Vector3 vlpos;
                UnityEngine.Vector3 vlrot;
                UnityEngine.Vector3 vpPos;
                UnityEngine.Vector3 vbPos;
                vlpos = pdecotrans.localPosition;
                vlrot = pdecotrans.localRotation.eulerAngles;
                vpPos = m_Owner.CacheTransform.position;
                vbPos = m_Target.CacheTransform.position;
                // Example: m_Pos.x 0.5 and m_Rot 15 give x 0.5 and rotation 15 when the owner is
                // at or right of the object, and x -0.5 and rotation -15 when it is left of it.
                if (vpPos.x >= vbPos.x)
                {
                    vlpos.x = pbasetrs.m_Pos.x;
                    vlpos.y = pbasetrs.m_Pos.y;
                    pdecotrans.localRotation = UnityEngine.Quaternion.Euler(vlrot.x, vlrot.y, pbasetrs.m_Rot);
                }
                else
                {
                    vlpos.x = -pbasetrs.m_Pos.x;
                    vlpos.y = pbasetrs.m_Pos.y;
                    pdecotrans.localRotation = UnityEngine.Quaternion.Euler(vlrot.x, vlrot.y, -pbasetrs.m_Rot);
                }
                pdecotrans.localPosition = vlpos;
            }
        }

        public void SetUpObjectPosAnime(ref CActScriptKeyPosAnime pposanime)
        {

        }
        /// <summary>
        /// Starts an animation of a named part of the room object, from its current local rotation
        /// to a z-only rotation over m_Frame. The original pose is saved first for CancelPlay.
        /// </summary>
        public void SetUpObjectRotAnime(ref CActScriptKeyRotAnime protanime)
        {
            UnityEngine.Transform pdecotrans = RoomUtility.FindStrTransform(m_Target.CacheTransform, protanime.m_TargetName, 20);
            if (pdecotrans != null)
            {
                SetTrsTargetObject( pdecotrans, protanime.m_CRCKey, true );

                UnityEngine.Vector3 vecs = UnityEngine.Vector3.zero;
                UnityEngine.Vector3 vbPos;
                UnityEngine.Vector3 vtPos;
                CharacterDefine.eDir pdir;

                vbPos = m_Owner.CacheTransform.position;
                vtPos = m_Target.CacheTransform.position;
                pdir = m_Target.GetDir();

                // For a 1 by 1 object the sign depends on the owner's side and the object's
                // facing. Owner right and facing R gives -m_Rot, owner right and facing L gives
                // +m_Rot, owner left and facing R gives +m_Rot, and owner left and facing L gives
                // -m_Rot. Larger objects use m_Rot as it is.
                if (m_Target.BlockData.SizeX == 1 && m_Target.BlockData.SizeY == 1)
                {
                    if (vbPos.x >= vtPos.x)
                    {
                        if (pdir == CharacterDefine.eDir.R)
                        {
                            vecs.z = -protanime.m_Rot;
                        }
                        else
                        {
                            vecs.z = protanime.m_Rot;
                        }
                    }
                    else
                    {
                        if (pdir == CharacterDefine.eDir.R)
                        {
                            vecs.z = protanime.m_Rot;
                        }
                        else
                        {
                            vecs.z = -protanime.m_Rot;
                        }
                    }
                }
                else
                {
                    vecs.z = protanime.m_Rot;
                }

                // The end rotation is built only from z, so its x and y angles are zero.
                RoomPartsRotAnime pact = new RoomPartsRotAnime(pdecotrans, pdecotrans.localRotation, UnityEngine.Quaternion.Euler(vecs), protanime.m_Frame);
                m_PartsAction.EntryAction(pact, 0);
            }
        }

        public void SetUpObjectBindRot(ref CActScriptKeyBindRot pbindrot)
        {

        }

        /// <summary>
        /// Builds the bone name for a bind from a base name and the character's facing. Example:
        /// with "Hand" and facing R, attach R gives "HandL" and attach L gives "HandR". With facing
        /// L the results swap, and Non or any other value returns the name unchanged.
        /// </summary>
        public string GetOwnerToTargetName(string fbasename, CActScriptKeyBind.eNameAttach fgetchange)
        {
            string fres = null;

            switch (fgetchange)
            {
                case CActScriptKeyBind.eNameAttach.R:
                    {
                        if (m_Base.GetDir() != CharacterDefine.eDir.R)
                        {
                            fres = fbasename + "R";
                        }
                        else
                        {
                            fres = fbasename + "L";
                        }
                    }
                    break;
                case CActScriptKeyBind.eNameAttach.L:
                    {
                        if (m_Base.GetDir() == CharacterDefine.eDir.R)
                        {
                            fres = fbasename + "R";
                        }
                        else
                        {
                            fres = fbasename + "L";
                        }
                    }
                    break;
                case CActScriptKeyBind.eNameAttach.Non:
                default:
                    {
                        fres = fbasename;
                    }
                    break;
            }

            return fres;
        }

        /// <summary>
        /// Records or frees a view slot. A show takes the first inactive slot and stores the
        /// object, the key and the state CancelPlay will apply. A hide frees the first slot whose
        /// key matches. A show with all six slots in use is not recorded, and the same object shown
        /// twice takes two slots.
        /// </summary>
        public void SetViewTargetObject( UnityEngine.Transform pentry, uint fuid, bool fentry, bool fbase )
        {
            int	isrch;
            int		cnt = m_LocalObject.Length;

            if( fentry ) {
                for( isrch=0;isrch<cnt;isrch++ ) {
                    if( m_LocalObject[isrch].m_Active == false ) {
                        m_LocalObject[isrch].m_AccessID = fuid;
                        m_LocalObject[isrch].m_Active = true;
                        m_LocalObject[isrch].m_Object = pentry;
                        m_LocalObject[isrch].m_BaseUp = fbase;
                        break;
                    }
                }
            } else {
                for( isrch=0;isrch<cnt;isrch++ ) {
                    if( m_LocalObject[isrch].m_AccessID == fuid ) {
                        m_LocalObject[isrch].m_AccessID = 0;
                        m_LocalObject[isrch].m_Active = false;
                        m_LocalObject[isrch].m_Object = null;
                        break;
                    }
                }
            }
		
        }

        /// <summary>
        /// Records or frees a link slot. Recording does nothing if the key is already present,
        /// which keeps the first saved pose, and otherwise fills the first free slot with the
        /// part's current local pose. With both slots in use nothing is saved. Freeing clears the
        /// key and the object but does not restore the pose, which is why pentry can be null in
        /// that case.
        /// </summary>
        public void SetLinkTargetObject( UnityEngine.Transform pentry, uint fuid, bool factive )
        {
            int	isrch;
            int cnt;

            cnt = m_LinkObject.Length;
            if( factive ) {
                for( isrch = 0; isrch < cnt; isrch++ ) {
                    if( m_LinkObject[isrch].m_AccessID == fuid ) {
                        return;
                    }
                }
                for( isrch = 0; isrch < cnt; isrch++ ) {
                    if( m_LinkObject[isrch].m_AccessID == 0 ) {
                        m_LinkObject[isrch].m_AccessID = fuid;
                        m_LinkObject[isrch].m_BackPos = pentry.localPosition;
                        m_LinkObject[isrch].m_BackRot = pentry.localRotation;
                        m_LinkObject[isrch].m_Object = pentry;
                        break;
                    }
                }
            } else {
                for( isrch = 0; isrch < cnt; isrch++ ) {
                    if( m_LinkObject[isrch].m_AccessID == fuid ) {
                        m_LinkObject[isrch].m_AccessID = 0;
                        m_LinkObject[isrch].m_Object = null;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Same rules as SetLinkTargetObject for the six posed-part slots: a duplicate key is
        /// ignored, the first free slot takes the current local pose, and freeing does not restore
        /// anything.
        /// </summary>
        public void SetTrsTargetObject( UnityEngine.Transform pentry, uint fuid, bool factive )
        {
            int	isrch;
            int cnt = m_TrsObject.Length;

            if( factive ) {
                for( isrch=0;isrch<cnt;isrch++ ) {
                    if( m_TrsObject[isrch].m_AccessID == fuid ) {
                        return;
                    }
                }
                for( isrch=0;isrch<cnt;isrch++ ) {
                    if( m_TrsObject[isrch].m_AccessID == 0 ) {
                        m_TrsObject[isrch].m_AccessID = fuid;
                        m_TrsObject[isrch].m_BackPos = pentry.localPosition;
                        m_TrsObject[isrch].m_BackRot = pentry.localRotation;
                        m_TrsObject[isrch].m_Object = pentry;
                        break;
                    }
                }
            } else {
                for( isrch=0;isrch<cnt;isrch++ ) {
                    if( m_TrsObject[isrch].m_AccessID == fuid ) {
                        m_TrsObject[isrch].m_AccessID = 0;
                        m_TrsObject[isrch].m_Object = null;
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Undoes the script's visible effects partway through a run. Recorded children get their
        /// stored active state, posed and linked parts get their saved local pose, the owner
        /// returns to the setup position, and sort keys not yet written back are restored.
        /// </summary>
        public void CancelPlay()
        {
            int i;
            int		cnt;

            // 表示を切り替えたオブジェクトを元に戻す
            cnt = m_LocalObject.Length;
            for( i=0;i<cnt;i++ ) {
                if( m_LocalObject[i].m_Object != null ) {
                    m_LocalObject[i].m_Object.gameObject.SetActive( m_LocalObject[i].m_BaseUp );
                }
            }
            // キャラ側で移動したオブジェクトを元に戻す
            cnt = m_TrsObject.Length;
            for( i=0;i<cnt;i++ ) {
                if( m_TrsObject[i].m_Object != null ) {
                    m_TrsObject[i].m_Object.localPosition = m_TrsObject[i].m_BackPos;
                    m_TrsObject[i].m_Object.localRotation = m_TrsObject[i].m_BackRot;
                    m_TrsObject[i].m_Object = null;
                }
            }
            // リンクで移動させたものも元に戻す
            cnt = m_LinkObject.Length;
            for( i=0;i<cnt;i++ ) {
                if( m_LinkObject[i].m_Object != null ) {
                    m_LinkObject[i].m_Object.localPosition = m_LinkObject[i].m_BackPos;
                    m_LinkObject[i].m_Object.localRotation = m_LinkObject[i].m_BackRot;
                    m_LinkObject[i].m_Object = null;
                }
            }

            // Snaps the owner back to the position saved at setup, wherever a move left it.
            m_Owner.CacheTransform.position = m_BackUpPos;

            if( m_ChrMdlConfig != null ) {
                m_Base.SetSortKey( m_ChrMdlConfig );
                m_ChrMdlConfig = null;
            }
            if( m_BaseMdlConfig != null ) {
                m_Target.SetSortKey( m_BaseMdlConfig );
                m_BaseMdlConfig = null;
            }
        }

        /// <summary>
        /// Picks the destination for a LocTarget move: the room object's attach point for the
        /// character's grid position, or the object's own transform when there is none.
        /// </summary>
        protected UnityEngine.Transform CalcTargetTrs()
        {
            UnityEngine.Transform pres = null;
            UnityEngine.Vector2 fgridpos = m_Base.GetGridPos();
            pres = m_Target.GetAttachTransform(fgridpos);
            if (pres == null)
            {
                pres = m_Target.CacheTransform;
            }
            return pres;
        }

        /// <summary>
        /// Linear search of the tweet list for an entry with number fid. PopupMsg calls it first so
        /// that GetParam is only asked for numbers that exist. An empty list gives false.
        /// </summary>
        public static bool IsPopMessage(TweetListDB pdb, int fid)
        {
            int cnt = pdb.m_Params.Length;
            for (int i = 0; i < cnt; i++)
            {
                if (pdb.m_Params[i].m_ID == fid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drops the references this run holds and releases the parts package with its actions.
        /// Nothing is restored here; CancelPlay is the method that puts objects and the owner back.
        /// </summary>
        public void ReleasePlay()
        {
            int i;
            int		cnt;

            cnt = m_LocalObject.Length;
            for( i=0;i<cnt;i++ ) {
                m_LocalObject[i].m_Object = null;
            }
            cnt = m_LinkObject.Length;
            for( i=0;i<cnt;i++ ) {
                m_LinkObject[i].m_Object = null;
            }
            m_LocalObject = null;
            m_LinkObject = null;
            m_ActionScript = null;

            if(m_PartsAction != null)
            {
                m_PartsAction.Release();
            }
            m_PartsAction = null;
        }
    }
}
