/*
 * Drives the character detail screen as a per-frame state machine. An Open call records the
 * character, mode and start tab, takes over the global back button, pushes scene info and blocks
 * input. Update then loads the child UI scene and the character's voice cue sheet, sets up and
 * plays in the UI, and unloads both once the UI reports it has ended. The other Open overloads
 * build or receive a character data controller and funnel into the three-argument Open. Close,
 * reached through the back button, plays the UI out, pops the scene info, reports a newly seen
 * character to the server and fires OnClose. The back button callback saved in Open is restored
 * only after the scene has unloaded.
 */
using Star;
using Star.UI.Edit;
using System;
using UnityEngine;
using Galvitia;

namespace Star.UI
{
    public class CharaDetailPlayer : SingletonMonoBehaviour<CharaDetailPlayer>
    {
        /// <summary>
        /// Steps advance in declaration order, each taking one or more frames, and UnloadWait
        /// returns to Hide. Any step other than Hide counts as open.
        /// </summary>
        private enum eStep
        {
            Hide,
            UILoad,
            LoadWait,
            SetupAndPlayIn,
            Main,
            UnloadWait
        }

        // 子シーンのID.
        private const SceneDefine.eChildSceneID SCENE_ID = SceneDefine.eChildSceneID.CharaDetailUI;

        // シーケンス.
        private eStep m_Step = eStep.Hide;

        // UIのモード.
        private CharaDetailUI.eMode m_Mode = CharaDetailUI.eMode.Auto;

        // UI.
        private CharaDetailUI m_UI;


        /// <summary>
        /// Set by Open and read while loading, setting up, unloading and closing. Its named type
        /// selects the voice cue sheet.
        /// </summary>
        private EquipWeaponCharacterDataController m_PartyMember;

        // コールバック.
        public event Action OnClose;

        /// <summary>
        /// The back button callback that was active before Open, restored in UnloadWait.
        /// </summary>
        System.Action<bool> m_SavedBackButtonCallBack;
        Global.GlobalUI.SceneInfoStack m_SceneInfoStack;

        int m_StartTabIndex = 0;

        /// <summary>
        /// True from Open until Main first sees the UI reach Idle, while this object holds an input
        /// block.
        /// </summary>
        bool m_IsInputBlock = false;

        protected override void Awake()
        {
            base.Awake();
        }

        public bool IsOpen()
        {
            return m_Step != eStep.Hide;
        }


        /// <summary>
        /// Shows a character by ID alone: it wraps a support entry with level 1 and weapon ID -1,
        /// opens in ProfileOnly mode and starts on tab 1.
        /// </summary>
        public void OpenProfileOnly( int charaId )
        {
            if ( m_Step != eStep.Hide )
            {
                Debug.LogWarningFormat( "CharaDetailPlayer.Open() is failed. step:{0}", m_Step );
                return;
            }

            Open( new EquipWeaponUnmanagedSupportPartyMemberController().Setup(
                new UserSupportData()
                {
                    CharaID = charaId,
                    Lv = 1,
                    WeaponID = -1,
                }
            ) , CharaDetailUI.eMode.ProfileOnly ,1);
            
        }


        public void Open(long charaMngID, bool profileStart = false)
        {
            if (m_Step != eStep.Hide)
            {
                Debug.LogWarningFormat("CharaDetailPlayer.Open() is failed. step:{0}", m_Step);
                return;
            }

            // Wraps the user's saved character for charaMngID. profileStart true starts on tab 1
            // through the bool overload.
            Open(new EquipWeaponUnmanagedUserCharacterDataController().Setup(GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID), null), profileStart);
        }


        /// <summary>
        /// There is no step check here. The three-argument Open rejects the call if the screen is
        /// not hidden.
        /// </summary>
        public void OpenManagedBattlePartyMember(int partyIndex, int partySlotIndex , bool profileStart = false)
        {
            Open(new EquipWeaponManagedBattlePartyMemberController().Setup(partyIndex, partySlotIndex) , profileStart);
        }

        public void OpenManagedSupportPartyMember(int partyIndex, int partySlotIndex, bool profileStart = false)
        {
            Open(new EquipWeaponManagedSupportPartyMemberController().Setup(partyIndex, partySlotIndex), profileStart);
        }


        public void Open( EquipWeaponCharacterDataControllerExist partyMember, bool profileStart )
        {
            // profileStart becomes tab index 1, otherwise 0. Setup applies only a positive index,
            // so 0 keeps the UI's default tab.
            Open(partyMember, profileStart ? 1 : 0);
        }


        public void Open( EquipWeaponCharacterDataController partyMember, int startTabIndex = 0 )
        {
            Open(partyMember, CharaDetailUI.eMode.Auto , startTabIndex);
        }


        public void Open(EquipWeaponCharacterDataController partyMember, CharaDetailUI.eMode mode, int startTabIndex)
        {
            if (m_Step != eStep.Hide)
            {
                Debug.LogWarningFormat("CharaDetailPlayer.Open() is failed. step:{0}", m_Step);
                return;
            }

            m_Mode = mode;

            m_StartTabIndex = startTabIndex;

            m_PartyMember = partyMember;

            // Saves the current back button callback before replacing it, so UnloadWait can hand
            // control back to the previous screen.
            m_SavedBackButtonCallBack = GameSystem.Inst.GlobalUI.GetBackButtonCallBack();
            GameSystem.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);

            m_SceneInfoStack = GameSystem.Inst.GlobalUI.AddSceneInfoStack(Global.GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.CharaDetail);


            // コールバック初期化.
            this.OnClose = null;

            // Blocks input through this object until Main sees the UI reach Idle. OnClose was
            // cleared just before, so handlers must be added after Open returns.
            GameSystem.Inst.InputBlock.SetBlockObj(this.gameObject, true);
            m_IsInputBlock = true;

            // 初期化待ちへ.
            m_Step = eStep.UILoad;
        }


        public void Open( UserSupportData supportData, bool profileStart = false )
        {
            if (m_Step != eStep.Hide)
            {
                Debug.LogWarningFormat("CharaDetailPlayer.Open() is failed. step:{0}", m_Step);
                return;
            }

            Open(new EquipWeaponUnmanagedSupportPartyMemberController().Setup(supportData), profileStart);
        }


        /// <summary>
        /// Valid only in Main. Close starts the UI's exit, but the scene unload and the back button
        /// restore happen later in Update, once the UI reports IsMenuEnd.
        /// </summary>
        public void Close()
        {
            if (m_Step != eStep.Main)
            {
                Debug.LogWarningFormat("CharaDetailPlayer.Close() is failed. step:{0}", m_Step);
                return;
            }

            // UIを閉じる.
            if (m_UI != null)
                m_UI.PlayOut();
            
            GameSystem.Inst.GlobalUI.RemoveSceneInfoStack(m_SceneInfoStack);

            // The seen notice is queued before any OnClose handler runs.
            Request_CharacterSetShown();

            // コールバック.
            Action_Ext.Call(this.OnClose);
            // Clearing the handler after the call makes it fire at most once per opening.
            this.OnClose = null;
        }

        public void ForceHide()
        {
            m_Step = eStep.Hide;
        }

        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                    }
                    break;

                case eStep.UILoad:
                    {
                        // Requests the child scene and the voice cue sheet in the same frame, and
                        // LoadWait waits for both.
                        SceneLoader.Inst.AdditiveChildSceneAsync(SceneDefine.eChildSceneID.CharaDetailUI, true);

                        // キャラごとの音声CueSheetのロード.
                        GameSystem.Inst.SoundMng.LoadVoiceCueSheet( this.m_PartyMember.GetCharaNamedType() );

                        // 読み込み待ち.
                        m_Step = eStep.LoadWait;
                    }
                    break;

                case eStep.LoadWait:
                    {
                        // 子シーンの読み込み待ち.
                        if (!SceneLoader.Inst.IsCompleteAdditiveChildScene(SceneDefine.eChildSceneID.CharaDetailUI))
                        {
                            // A break leaves the step unchanged, so the same check repeats on the
                            // next frame.
                            break;
                        }

                        // 音声CueSheetのロード待ち
                        if( GameSystem.Inst.SoundMng.IsLoadingCueSheets() )
                        {
                            Debug.LogError( "GameSystem.Inst.SoundMng.IsLoadingCueSheets()" );
                            break;
                        }

                        // 一旦、シーンの切替を行う.
                        SceneLoader.Inst.ActivationChildScene(SceneDefine.eChildSceneID.CharaDetailUI);

                        // Activation happens only after both loads finish, and the UI component is
                        // looked up from the next frame.
                        m_Step = eStep.SetupAndPlayIn;
                    }
                    break;

                case eStep.SetupAndPlayIn:
                    {
                        // Finds CharaDetailUI by the scene name registered for SCENE_ID.
                        m_UI = UIUtility.GetMenuComponent<CharaDetailUI>(SceneDefine.CHILD_SCENE_INFOS[SCENE_ID].m_SceneName);

                        if( m_UI == null )
                        {
                            // 該当する UI が見つかりませんでした。
                            // UI を開いている最中であると判断し、フレームを進めて再検索します。
                            break;
                        }

                        // モードは装備後の再描画時は自動切替になる. ここで外部から指示したモードに戻しておく
                        if(m_PartyMember != null)
                        {
                            m_UI.Setup(m_PartyMember, m_Mode);
                        }
                        m_Mode = CharaDetailUI.eMode.Auto;

                        // 立ち絵ロード時のコールバック登録
                        m_UI.OnStartViewIllust += OnStartIllustView;
                        // These handlers hide the global UI while an illustration is shown and
                        // restore it afterwards with this screen's back button.
                        m_UI.OnEndViewIllust += OnEndIllustView;
                        m_UI.PlayIn();

                        // Only a positive start tab is applied, and the value is reset after use.
                        if( 0 < m_StartTabIndex )
                        {
                            m_UI.SetSelectTab( m_StartTabIndex );
                        }
                        m_StartTabIndex = 0;

                        m_Step = eStep.Main;
                    }
                    break;

                case eStep.Main:
                    {
                        // Releases the input block once, on the first frame the UI reports Idle
                        // after PlayIn.
                        if(m_IsInputBlock && m_UI.GetStep() == CharaDetailUI.eStep.Idle )
                        {
                            GameSystem.Inst.InputBlock.SetBlockObj(this.gameObject, false);
                            m_IsInputBlock = false;
                        }

                        // 退出判定.
                        if (m_UI.IsMenuEnd()) {
                            // m_UI is cleared as the step leaves Main.
                            m_UI = null;

                            // 退出指定.
                            SceneLoader.Inst.UnloadChildSceneAsync(SceneDefine.eChildSceneID.CharaDetailUI);

                            // キャラごとの音声CueSheetのアンロード.
                            GameSystem.Inst.SoundMng.UnloadVoiceCueSheet(this.m_PartyMember.GetCharaNamedType());

                            // Unloads the same cue sheet loaded in UILoad, chosen again from
                            // m_PartyMember's named type.
                            m_Step = eStep.UnloadWait;
                        }
                    }
                    break;

                case eStep.UnloadWait:
                    {
                        // シーンのアンロード待ち.
                        if (SceneLoader.Inst.IsCompleteUnloadChildScene(SceneDefine.eChildSceneID.CharaDetailUI))
                        {
                            GameSystem.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);

                            // ショートカットでの表示の場合は、呼び出し元メニューへ戻す
                            if (GameSystem.Inst.GlobalUI.IsSelectedShortCut)
                            {
                                // When the screen was reached through a shortcut, the restored
                                // callback is called at once with true to return to the calling
                                // menu.
                                m_SavedBackButtonCallBack(true);
                            }

                            // Only from here can Open succeed again.
                            m_Step = eStep.Hide;
                        }
                    }
                    break;
            }
        }

        private void OnClickBackButton(bool isCallFromShortCut)
        {
            Close();
        }

        private void OnStartIllustView()
        {
            // Hides the global UI while the detail UI shows an illustration.
            GameSystem.Inst.GlobalUI.Close();
        }

        private void OnEndIllustView()
        {
            GameSystem.Inst.GlobalUI.Open();
            // Registers this screen's back button handler again after reopening the global UI, so
            // back still calls Close.
            GameSystem.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);
        }


        /// <summary>
        /// Returns true only when a notice was queued. It returns false if the character has no
        /// user data or is not marked new.
        /// </summary>
        private bool Request_CharacterSetShown()
        {
            // Uses the controller's management ID, so a character with no matching user data
            // returns false here.
            long characterId = this.m_PartyMember.GetCharaMngId();

            UserCharacterData userCharacterData = GameSystem.Inst.UserDataMng.GetUserCharaData(characterId);
            if (userCharacterData == null)
            {
                return false;
            }
            
            if (!userCharacterData.IsNew)
            {
                return false;
            }

            // キャラ情報が見られた事をサーバーに通知する
            MeigewwwParam request = PlayerRequest.Charactersetshown(new PlayerRequestTypes.Charactersetshown()
            {
                managedCharacterId = characterId,
                shown = 1
            }, null
            );
            // The request goes through NetworkQueueManager, and IsNew is cleared locally in the
            // same call without waiting for a reply.
            NetworkQueueManager.Request(request);

            // バナーの●を消す
            userCharacterData.IsNew = false;

            return true;
        }
    }
}
