/*
 * Runs the gacha play screen. It owns child groups for the tap prompt, cut-in, character reveal,
 * item label, character flavor text, result list and replay window, and passes their close events
 * on to outside listeners. Setup must run first: it subscribes to each child's close or end event
 * and builds a state controller that links Idle to each presentation state. The tap prompt and
 * cut-in open only when the controller accepts the state change, and each close callback sets the
 * state back to Idle before raising the matching public event. Callers poll the IsComplete and
 * IsLoading methods to order the presentation.
 */
using UnityEngine;

namespace Star.UI.GachaPlay
{
    public class GachaPlayUI : MenuUIBase
    {
        /// <summary>
        /// Passed to the state controller as ints; Num is the state count given to Setup.
        /// </summary>
        public enum eUIState
        { 
            End = 0,
            Idle,
            WaitTouch,
            CutIn,
            ShowChara,
            CharaFlavor, 
            Result,

            Num
        }

       

        //StateMachineを使ったアニメーション管理.使われてない時もあるので注意
        [SerializeField]
        private UIStateController m_StateController;

        [SerializeField]
        private AnimUIPlayer[] m_AnimList;
        [SerializeField]
        private UIGroup m_WaitTouchGroup;
        [SerializeField]
        private GachaCutIn m_GachaCutIn;

        [SerializeField]
        private GachaShowChara m_GachaShowChara;

        [SerializeField]
        GachaAppearCutIn m_GachaAppearCutIn;
        

        [SerializeField]
        private UIGroup m_GachaShowItem;

        

        [SerializeField]
        private GachaItemLabel m_GachaItemLabel;

        [SerializeField]
        private GachaCharaFlavor m_CharaFlavor;

        [SerializeField]
        private GachaResult m_GachaResult;

        [SerializeField]
        private NpcIllust m_NpcIllust;
        [SerializeField]
        private GachaWaitTapNpc m_WaitTapNpc;

        /// <summary>
        /// Set by OpenReplayWindow and called by the replay window buttons before the window
        /// closes.
        /// </summary>
        private System.Action OnClickReplayYes;
        private System.Action OnClickReplayNo;
        [SerializeField]
        private UIGroup m_ReplayWindow;
        [SerializeField]
        private CustomButton m_AllSkipButton;

        /// <summary>
        /// Public events raised after the matching child finishes; OpenResult clears the two result
        /// events.
        /// </summary>
        public event System.Action OnClick;
        public event System.Action OnCloseWaitTouch;
        public event System.Action OnCloseCutIn;
        public event System.Action OnCloseShowChara;
        public event System.Action OnCloseCharaFlavors;
        public event System.Action OnClickCloseResult;
        public event System.Action OnCloseResult;
        void Start() {
            // Passing null hides the skip button until a caller supplies a callback.
            this.SetOnClickAllSkipButtonCallback(null);
        }

        void Update() {
            // Called every frame with the skip button, so the Android back key is handled through
            // it.
            UIUtility.UpdateAndroidBackKey(this.m_AllSkipButton);
        }

        public void Setup()
        {
            // The NPC illustration and the tap-wait NPC are both loaded with the Summon NPC.
            m_NpcIllust.Apply(NpcIllust.eNpc.Summon);
            m_WaitTapNpc.LoadNpc();

            m_WaitTouchGroup.OnClose += OnCloseWaitTouchCallBack;
            m_GachaCutIn.OnClose += OnCloseCutInCallBack;
            m_GachaShowChara.OnEnd += OnCloseShowCharaCallBack;
            m_CharaFlavor.OnEnd += OnCloseCharaFlavorsCallBack;
            m_GachaResult.Setup();
            m_GachaResult.OnClickClose += OnClickCloseResultCallBack;
            m_GachaResult.OnEnd += OnCloseResultCallBack;
            m_StateController.Setup((int)eUIState.Num, (int)eUIState.Idle, false);

            // Transitions are added only between Idle and each presentation state; the close
            // callbacks below go back to Idle, so the next ChangeState starts from there.
            m_StateController.AddTransitEach((int)eUIState.Idle, (int)eUIState.WaitTouch);
            m_StateController.AddTransitEach((int)eUIState.Idle, (int)eUIState.CutIn);
            m_StateController.AddTransitEach((int)eUIState.Idle, (int)eUIState.ShowChara);
            m_StateController.AddTransitEach((int)eUIState.Idle, (int)eUIState.CharaFlavor);
            m_StateController.AddTransitEach((int)eUIState.Idle, (int)eUIState.Result);
        }

        private bool ChangeState(eUIState state)
        {
            // m_State follows the controller only when the change succeeds, so a refused change
            // leaves m_State as it was.
            if (!m_StateController.ChangeState((int)state)) { return false; }
            m_State = (int)state;
            return true;
        }

        public override void PlayIn()
        {
        }
        public override void PlayOut()
        {
        }

        public override bool IsMenuEnd()
        {
            // Menu end is read from the controller's current state, not from m_State.
            return m_StateController.NowState == (int)eUIState.End;
        }

        public override void Destroy()
        {
            // Base cleanup runs first, then the children holding loaded illustrations release
            // them.
            base.Destroy();
            m_GachaShowChara.Destroy();
            m_CharaFlavor.Destroy();
            m_GachaAppearCutIn.Destroy();
        }

        public void LoadCharaIllust(int charaID)
        {
            m_GachaShowChara.LoadCharaImage(charaID);
        }
        public void SetOnClickAllSkipButtonCallback(System.Action callback){
            // The button is hidden whenever no callback is given; RemoveAllListeners keeps only
            // the latest callback attached.
            m_AllSkipButton.gameObject.SetActive(callback != null);
            m_AllSkipButton.m_OnClick.RemoveAllListeners();

            if(callback != null){
                m_AllSkipButton.m_OnClick.AddListener(callback.Invoke);
            }
        }

        

        public bool IsLoadingCharaIllust()
        {
            return m_GachaShowChara.IsLoading();
        }
        public bool IsIdle()
        {
            return m_StateController.NowState == (int)eUIState.Idle;
        }
        public void OnClickCallBack()
        {
            // A tap during the item label cuts it short, which also makes IsCompleteOpenShowItem
            // return true.
            if (m_GachaItemLabel.IsPlaying())
            {
                m_GachaItemLabel.Stop();
            }
            OnClick.Call();

            // A tap moves the flavor view to its next entry only while that view is active.
            if (m_CharaFlavor.isActiveAndEnabled)
            {
                m_CharaFlavor.GoNext();
            }
        }

        public void AbortOnAllSkip() {
            // Uses Hide rather than Close on these children; the state controller is not changed
            // here.
            this.m_GachaCutIn.Hide();
            this.m_GachaShowChara.Hide();

            this.m_GachaShowItem.Hide();
        }

        public void PlayInNpc() {
            m_NpcIllust.GetComponent<AnimUIPlayer>().PlayIn();
        }

        public void PlayOutNpc() {
            m_NpcIllust.GetComponent<AnimUIPlayer>().PlayOut();
        }

        public UIGroup GetWaitTouchGroup()
        {
            return m_WaitTouchGroup;
        }
        public void OpenWaitTouchGroup()
        {
            if (ChangeState(eUIState.WaitTouch))
            {
                m_WaitTouchGroup.Open();
                // The NPC idle animation runs only while the tap prompt is open.
                m_WaitTapNpc.SetEnableAnim(true);
            }
        }

        public void CloseWaitTouchGroup()
        {
            // The NPC animation stops first; the state goes back to Idle when the group's OnClose
            // fires.
            m_WaitTapNpc.SetEnableAnim(false);
            m_WaitTouchGroup.Close();
        }
        private void OnCloseWaitTouchCallBack()
        {
            ChangeState(eUIState.Idle);
            OnCloseWaitTouch.Call();
        }

        public GachaCutIn GetCutInGroup()
        {
            return m_GachaCutIn;
        }
        public void OpenCutIn(string text, string cueSheet, string cueID)
        {
            if (ChangeState(eUIState.CutIn))
            {
                m_GachaCutIn.Open(text, cueSheet, cueID);
            }
        }

        public void OpenCutIn(string message){
            if (ChangeState(eUIState.CutIn))
            {
                m_GachaCutIn.OpenMessageOnly(message);
                // A message-only cut-in gets its talker from character ID -1.
                m_GachaCutIn.SetTalker(-1);
            }
        }
        
        public void CloseCutIn()
        {
            m_GachaCutIn.Close();
        }

        private void OnCloseCutInCallBack()
        {
            ChangeState(eUIState.Idle);
            OnCloseCutIn.Call();
        }

        /// <summary>
        /// No state change happens on open, yet OnCloseShowCharaCallBack still sets Idle at the
        /// end; highAnim picks clip index 1, otherwise 0.
        /// </summary>
        public void OpenShowChara(bool highAnim)
        {
            m_GachaShowChara.Open();
            m_GachaShowChara.PlayAnim(highAnim ? 1 : 0);
            
        }

        public void OpenShowItem(int itemID)
        {
            m_GachaShowItem.Open();

            // The label plays over the opened item group; callers poll IsCompleteOpenShowItem for
            // completion.
            m_GachaItemLabel.Play(itemID);

        }

        public bool IsCompleteOpenShowChara()
        {
            return m_GachaShowChara.IsDonePlayIn;
        }

        public bool IsCompleteOpenShowItem()
        {
            return !m_GachaItemLabel.IsPlaying();
        }

        public void CloseShowItem()
        {
            // Closes only while the group is open or opening, so a second call does nothing.
            if (m_GachaShowItem.IsOpenOrIn())
            {
                m_GachaShowItem.Close();
            }
        }

        public void CloseShowChara()
        {
            m_GachaShowChara.Close();
        }

        public bool IsCompleteCloseShowChara()
        {
            return m_GachaShowChara.IsDonePlayOut;
        }

        public bool IsCompleteCloseShowItem()
        {
            return m_GachaShowItem.IsDonePlayOut;
        }
        private void OnCloseShowCharaCallBack()
        {
            ChangeState(eUIState.Idle);
            OnCloseShowChara.Call();
        }
        public GachaAppearCutIn GetAppearCutIn()
        {
            return m_GachaAppearCutIn;
        }

        private void OnClickCloseResultCallBack()
        {
            OnClickCloseResult.Call();
        }
        private void OnCloseResultCallBack()
        {
            // Goes back to Idle before notifying listeners, so they see the idle state.
            ChangeState(eUIState.Idle);
            OnCloseResult.Call();
        }

        public void OnClickReplayYesCallBack(){
            // The stored callback runs before the window closes.
            OnClickReplayYes.Call();
            m_ReplayWindow.Close();
        }

        public void OnClickReplayNoCallBack(){
            OnClickReplayNo.Call();
            m_ReplayWindow.Close();
        }

        private void OnCloseCharaFlavorsCallBack()
        {
            ChangeState(eUIState.Idle);
            OnCloseCharaFlavors.Call();
        }

        public void OpenReplayWindow(System.Action OnClickYes,System.Action OnClickNo){
            this.OnClickReplayYes = OnClickYes;
            this.OnClickReplayNo = OnClickNo;
            this.m_ReplayWindow.Open();
        }

        public void OpenCharaFlavors(int[] charaIDs)
        {
            // The IDs must be set before Open so the flavor view starts with them.
            m_CharaFlavor.SetCharaIDs(charaIDs);
            m_CharaFlavor.Open();
        }

        public void OpenResult(System.Collections.Generic.List<Gacha.Result>gachaResults)
        {
            // Clears earlier subscribers, so listeners must subscribe after calling OpenResult.
            OnCloseResult = null;
            OnClickCloseResult = null;
            m_GachaResult.Open(gachaResults);
        }

        public void CloseResult()
        {
            m_GachaResult.Close();
        }
    }
}
