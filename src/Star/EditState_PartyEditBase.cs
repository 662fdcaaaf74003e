/*
 * Drives a party-edit screen as a per-frame step machine. It loads a child scene chosen by the
 * subclass, finds its UI component, hooks the UI's name-change and button events, and plays the UI
 * in. It then waits for the menu to end, copies the UI's selections into the subclass, and unloads
 * the child scene before handing the next state ID back to the owner. Back, name-change and save
 * requests go through virtual hooks. Those hooks are empty here, so subclasses supply where
 * selections are stored and what server calls are made.
 */
using UnityEngine;
using Galvitia;
using Star.UI.Edit;
using Star.UI.Global;
using Star.UI.Sortie;

namespace Star
{
    /// <summary>
    /// 編成関連の状態の共通処理
    /// </summary>
    /// <typeparam name="UIType"></typeparam>
    public class EditState_PartyEditBase<UIType> : EditState where UIType : PartyEditUIBase
    {
        /// <summary>
        /// Steps run First, LoadWait, PlayIn, Main, UnloadChildSceneWait, and then return to None
        /// once the next state is handed back. OnStateUpdate has no case for None, so a state that
        /// has finished returns -1 until OnStateEnter resets it to First.
        /// </summary>
        private enum eStep
        {
            None = -1,

            First,
            LoadWait,
            PlayIn,
            Main,


            UnloadChildSceneWait,
        }
        public UIType m_UI;
        private eStep m_Step = eStep.None;

        /// <summary>
        /// This initial value is replaced in the First step by GetChildSceneId(). Load, completion
        /// check, activation and unload must all use the same ID, so it is captured once and
        /// reused.
        /// </summary>
        private SceneDefine.eChildSceneID m_ChildSceneID = SceneDefine.eChildSceneID.PartyEditUI;

        /// <summary>
        /// 作成後に設定されなかったパーティ名
        /// </summary>
        protected string m_RequestedPartyName;

        /// <summary>
        /// Holds no state of its own; everything is set up when the state is entered.
        /// </summary>
        public EditState_PartyEditBase(EditMain owner) : base(owner)
        {
        }

        public override int GetStateID()
        {
            return (int)EditMain.eStep.PartyEditBase;
        }

        /// <summary>
        /// Read once per entry, in the First step. A subclass overrides it to load a different UI
        /// scene through the same flow.
        /// </summary>
        public virtual SceneDefine.eChildSceneID GetChildSceneId()
        {
            return SceneDefine.eChildSceneID.PartyEditUI;
        }

        /// <summary>
        /// Becomes the next state when the Chara button ends the menu. This base value of -1 is
        /// what OnStateUpdate also returns for staying in the current state.
        /// </summary>
        public virtual int GetCharaListSceneId()
        {
            return -1;
        }

        public override void OnStateEnter()
        {
            // Restarting at First makes every entry load a fresh child scene and rebind a fresh
            // UI.
            m_Step = eStep.First;
        }

        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
            m_UI = null;
        }

        /// <summary>
        /// Returns -1 while this state should keep running. The owner gets m_NextState only after
        /// the child scene has finished unloading.
        /// </summary>
        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                // リソース読込開始.
                case eStep.First:
                    {
                        m_ChildSceneID = GetChildSceneId();
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        loader.AdditiveChildSceneAsync(m_ChildSceneID, true);

                        m_Step = eStep.LoadWait;
                    }
                    break;

                // リソース読込終了待ち.
                case eStep.LoadWait:
                    {
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        if (loader.IsCompleteAdditiveChildScene(m_ChildSceneID))
                        {
                            loader.ActivationChildScene(m_ChildSceneID);

                            m_Step = eStep.PlayIn;
                        }
                    }
                    break;

                case eStep.PlayIn:
                    {
                        // A false result means the UI component was not found yet, so the step
                        // stays at PlayIn and tries again next frame.
                        if (SetupAndPlayUI() == false)
                            break;

                        OpenTutorialTipsWindow();

                        m_Step = eStep.Main;
                    }
                    break;

                case eStep.Main:
                    {
                        // The selections are copied out before the unload starts, because m_UI
                        // lives in the child scene that is about to be removed.
                        if (m_UI.IsMenuEnd())
                        {
                            SetSelectedPartyIndex(m_UI.SelectPartyIndex);
                            SetSelectedPartyMemberIndex(m_UI.SelectCharaIndex);
                            SetSelectedCharaMngId(m_UI.SelectCharaMngID);

                            // A global shortcut takes priority over whichever button the UI
                            // reports and sends the owner to Destroy.
                            if (SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.IsSelectedShortCut)
                            {
                                m_NextState = (int)EditMain.eStep.Destroy;
                            }
                            else
                            {
                                // Back sets SelectButton to Back in OnClickBackButton, so it falls
                                // to the default branch and returns to Edit_Top.
                                switch (m_UI.SelectButton)
                                {
                                    case PartyEditUIBase.eButton.Chara:
                                        {
                                            m_NextState = GetCharaListSceneId();
                                        }
                                        break;

                                    default:
                                        {
                                            m_NextState = (int)EditMain.eStep.Edit_Top;
                                        }
                                        break;
                                }
                            }

                            SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                            loader.UnloadChildSceneAsync(m_ChildSceneID);
                            m_Step = eStep.UnloadChildSceneWait;
                        }
                    }
                    break;

                // 子シーン破棄待ち.
                case eStep.UnloadChildSceneWait:
                    {
                        SceneLoader loader = SingletonMonoBehaviour<SceneLoader>.Inst;
                        if (loader.IsCompleteUnloadChildScene(m_ChildSceneID))
                        {
                            // Clearing the step stops any further transition after this single
                            // return of m_NextState.
                            m_Step = eStep.None;
                            return m_NextState;
                        }
                    }
                    break;
            }

            return -1;
        }

        /// <summary>
        /// 演出しつつ表示
        /// </summary>
        public bool SetupAndPlayUI()
        {
            // The UI is looked up by the scene name registered for the current child scene ID, and
            // the type must match UIType.
            m_UI = UIUtility.GetMenuComponent<UIType>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
            if (m_UI == null)
                return false;

            // Handlers are added to the UI found for this load. Each entry loads the scene again,
            // so a new component is expected each time.
            m_UI.Setup(PartyEditUIBase.eMode.Edit);
            m_UI.OnDecideNameChange += OnDecideNameChange;
            m_UI.OnClickButton += OnClickButton;

            // Global back is routed to this state's OnClickBackButton while this UI is shown.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButton);

            SetSceneInfo();
            
            m_UI.PlayIn();

            return true;
        }

        protected virtual void SetSceneInfo()
        {
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetSceneInfo(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.PartyEdit);
        }

        /// <summary>
        /// UIアウトに遷移
        /// </summary>
        protected void GoToMenuEnd()
        {
            // Closes the global scene info and starts the UI's out animation; Main waits for
            // IsMenuEnd before unloading.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

            m_UI.PlayOut();
        }
        /// <summary>
        /// Default hooks do nothing. Subclasses use them to store the UI's selections where the
        /// next state can read them.
        /// </summary>
        public virtual int GetSelectedPartyIndex()
        {
            return -1;
        }

        public virtual void SetSelectedPartyIndex(int index)
        {
        }

        public virtual void SetSelectedPartyMemberIndex(int index)
        {
        }
        public virtual void SetSelectedCharaMngId(long charaMngId)
        {
        }
        /// <summary>
        /// Marks the choice as Back before deciding how to leave. With unsaved edits, the save
        /// request goes first, and ending the menu is left to the subclass's response handler.
        /// Otherwise the menu ends at once.
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            base.OnClickBackButton(isCallFromShortCut);

            m_UI.SelectButton = PartyEditUIBase.eButton.Back;

            //変更されていたらサーバーへ更新リクエストをかける
            GameGlobalParameter param = SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam;
            if (param.IsDirtyPartyEdit)
            {
                RequestSetPartyAll();
            }
            else
            {
                GoToMenuEnd();
            }
        }

        /// <summary>
        /// Every UI button ends the menu the same way. Which button was pressed is read later from
        /// SelectButton in the Main step.
        /// </summary>
        private void OnClickButton()
        {
            GoToMenuEnd();
        }

        /// <summary>
        /// The UI's decided name is passed to the subclass hook that sends the rename request.
        /// </summary>
        protected void OnDecideNameChange(string partyName)
        {
            RequestSetPartyName(partyName);
        }

        protected virtual void RequestSetPartyAll()
        {
        }
        protected virtual void RequestSetPartyName(string partyName)
        {
        }
        protected virtual void OpenTutorialTipsWindow()
        {
        }
    }
}
