/*
 * Plays the login bonus screen as a step machine driven from Update. Setup starts loading the
 * background and icon sprite bundles and the NPC. PlayIn shows the first page through
 * PrepareBonus, which lays out one BonusPanel per reward and moves to WaitPrepare. WaitPrepare
 * collects the loaded sprites, applies the background and icons, then fades in. In waits for the
 * open animations, Stamp and WaitStamp play the stamp on the current day's panel, and Idle waits
 * for the skip button. PlayOut leads to Out, which either prepares the next queued page or
 * destroys the panels and reaches End, where IsMenuEnd reports true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.LoginBonus
{
    /// <summary>
    /// ログインホーナスUI
    /// </summary>
    public class LoginBonusUI : MenuUIBase
    {
        //=============================================================================
        // 定数
        //=============================================================================
        private const int NORMAL_ROW_MAX = 4;
        private const int ROW_MAX = 4;

        /// <summary>
        /// Both bundles are loaded once, in Setup, and their sprites are matched by name against
        /// the base names below with an id appended.
        /// </summary>
        private const string BG_RESOURCE_PATH = "texture/loginbonusbackground.muast";
        private const string ICON_RESOURCE_PATH = "texture/loginbonusicon.muast";

        /// <summary>
        /// ApplyBG and GetIcon look for a sprite named base name plus number; for example,
        /// background id 3 gives LoginBonusBackGround_3.
        /// </summary>
        private const string BG_OBJ_BASENAME = "LoginBonusBackGround_";
        private const string ICON_OBJ_BASENAME = "LoginBonusIcon_";

        /// <summary>
        /// A normal run goes Hide, WaitPrepare, In, Stamp, WaitStamp, Idle, Out, then back to
        /// WaitPrepare for each further page, or on to End.
        /// </summary>
        private enum eStep
        {
            Hide = 0,   // 非表示状態
            WaitPrepare,
            In,
            Stamp,
            WaitStamp,
            Idle,       // アイドリング
            Out,

            End,

            Num,
        }

        //=============================================================================
        // シリアライズフィールド
        //=============================================================================
        [SerializeField]
        private AnimUIPlayer[] m_AnimUIPlayerArray = null;

        /// <summary>
        /// Opened on entering In. Both In and Out wait until its IsPlayingInOut is false.
        /// </summary>
        [SerializeField]
        private UIGroup m_MainGroup;

        [SerializeField]
        private BonusPanel m_BonusPanelPrefab;

        [SerializeField]
        [Tooltip("アイコンの親(通常版時)")]
        private RectTransform[] m_IconParentNormals;

        /// <summary>
        /// PrepareBonus divides by this array's length to split rewards between rows and reads
        /// index 1, so the array needs at least two entries.
        /// </summary>
        [SerializeField]
        [Tooltip("アイコンの親(イベント時) 配列で一列目、二列目を指定")]
        private RectTransform[] m_IconParentEvents;

        [SerializeField]
        private Image m_BGImage;

        /// <summary>
        /// Its load gates WaitPrepare, and its in animation plays, only on non-event pages. Its out
        /// animation plays in PlayOut on every page.
        /// </summary>
        [SerializeField]
        private NpcIllust m_NpcIllust;

        /// <summary>
        /// Active only for non-event pages.
        /// </summary>
        [SerializeField]
        private GameObject m_NormalObj;

        /// <summary>
        /// While Idle, the Android back key is routed to this button.
        /// </summary>
        [SerializeField]
        private CustomButton m_SkipButton;

        //=============================================================================
        // プライベートメンバ変数
        //=============================================================================
        private eStep m_Step = eStep.Hide;

        /// <summary>
        /// Pages still to show. PrepareBonus removes the first page each time, and Out checks Count
        /// to choose between another page and End.
        /// </summary>
        private List<PageUIData> m_PageUIDataList = null;

        /// <summary>
        /// Grows to the largest reward count seen so far and is never shrunk between pages. Extra
        /// panels are hidden, and all panels are destroyed when End is reached.
        /// </summary>
        private List<BonusPanel> m_BonusPanelInstList = new List<BonusPanel>();

        //現在のスタンプの場所
        private int m_StampIdx = 0;

        /// <summary>
        /// Background id of the current page, applied once the sprites are ready.
        /// </summary>
        private int m_ID = -1;

        private bool m_IsEvent = false;

        /// <summary>
        /// Each list is filled once, when its handler first reports done without error. The handler
        /// is then nulled, so later pages reuse these sprites.
        /// </summary>
        private List<Sprite> m_BGSpriteList = new List<Sprite>();
        private List<Sprite> m_IconSpriteList = new List<Sprite>();

        /// <summary>
        /// Created in Setup. Destroy calls UnloadAll on it, so Setup must run before Destroy.
        /// </summary>
        private ABResourceLoader m_Loader = null;
        private ABResourceObjectHandler m_BackGroundResourceHandler = null;
        private ABResourceObjectHandler m_IconResourceHandler = null;

        //=============================================================================
        // publicメソッド
        //=============================================================================
        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            this.UpdateStep();
        }

        /// <summary>
        /// ステップの更新
        /// </summary>
        private void UpdateStep()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                    }
                    break;

                case eStep.WaitPrepare:
                    {
                        //=============================================
                        // ログインボーナス用アセットの取得
                        //=============================================
                        if (m_Loader != null)
                        {
                            // The loader is advanced by hand each frame while waiting; nothing
                            // else in this class updates it.
                            m_Loader.Update();
                        }

                        if (m_BackGroundResourceHandler != null)
                        {
                            // A handler is consumed only when it is done without error: its Sprite
                            // objects are copied and the field is nulled, which is what the
                            // both-null check below waits for.
                            if (m_BackGroundResourceHandler.IsDone())
                            {
                                if (!m_BackGroundResourceHandler.IsError())
                                {
                                    for (int i = 0; i < m_BackGroundResourceHandler.Objs.Length; i++)
                                    {
                                        if (m_BackGroundResourceHandler.Objs[i] is Sprite)
                                        {
                                            this.m_BGSpriteList.Add(m_BackGroundResourceHandler.Objs[i] as Sprite);
                                        }
                                    }

                                    m_BackGroundResourceHandler = null;
                                }
                                else
                                {
                                    // On error the handler stays set and the method returns, so
                                    // the step stays at WaitPrepare.
                                    APIUtility.ShowErrorWindowTitle(null, "通信エラーが発生しました。");
                                    return;
                                }
                            }
                        }

                        if (m_IconResourceHandler != null)
                        {
                            if (m_IconResourceHandler.IsDone())
                            {
                                if (!m_IconResourceHandler.IsError())
                                {
                                    for (int i = 0; i < m_IconResourceHandler.Objs.Length; i++)
                                    {
                                        if (m_IconResourceHandler.Objs[i] is Sprite)
                                        {
                                            this.m_IconSpriteList.Add(m_IconResourceHandler.Objs[i] as Sprite);
                                        }
                                    }

                                    m_IconResourceHandler = null;
                                }
                                else
                                {
                                    APIUtility.ShowErrorWindowTitle(null, "通信エラーが発生しました。");
                                    return;
                                }
                            }
                        }

                        //=============================================
                        // イベント表示の場合、NPCは表示しないのでNPCの読み込み待ちで止まるのを回避
                        //=============================================
                        if (this.m_BackGroundResourceHandler == null && this.m_IconResourceHandler == null)
                        {
                            if (m_IsEvent || this.m_NpcIllust.IsDoneLoad())
                            {
                                //=============================================
                                // ログインボーナス用アセットで上書き
                                //=============================================
                                this.ApplyBG(m_ID);

                                // Icons are applied only now, after the sprites are in. Panels
                                // beyond the current reward count also get their icon applied,
                                // though they stay hidden.
                                foreach (var item in m_BonusPanelInstList)
                                {
                                    item.ApplyIcon(this.GetIcon(item.GetIconID()));
                                }

                                // InStart switches to In and starts the fade in. On the second and
                                // later pages both handlers are already null, so this can run on
                                // the first WaitPrepare frame.
                                this.InStart();

                                if (!m_IsEvent)
                                {
                                    this.m_NpcIllust.GetComponent<AnimUIPlayer>().PlayIn();
                                }
                            }
                        }
                    }
                    break;

                case eStep.In:
                    {
                        // 各アニメの終了待ち
                        bool isEnd = true;
                        // Any player still in STATE_IN holds the step. The main group and the fade
                        // must also be finished before the stamp starts.
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                            {
                                isEnd = false;
                                break;
                            }
                        }

                        // 進行中のアニメがない場合は次のステップに遷移
                        if (m_MainGroup.IsPlayingInOut == true)
                        {
                            isEnd = false;
                        }

                        if (!GameSystem.Inst.FadeMng.IsComplete())
                        {
                            isEnd = false;
                        }

                        if (isEnd)
                        {
                            this.ChangeStep(eStep.Stamp);
                        }
                    }
                    break;

                case eStep.Stamp:
                    if (!m_IsEvent)
                    {
                        GameSystem.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_001, "voice_002", true);
                    }

                    // Stamps the panel at the page's m_CurrentIdx, which is the first day not
                    // shown as received. This index must fall within the panel list.
                    this.m_BonusPanelInstList[this.m_StampIdx].SetIconState(BonusPanel.eIconState.Anim);

                    // Set directly instead of through ChangeStep, so input stays as the Stamp step
                    // enabled it. The Stamp branch therefore runs for one frame only.
                    m_Step = eStep.WaitStamp;
                    break;

                case eStep.WaitStamp:
                    // Only the stamped panel's animation is checked.
                    if (!this.m_BonusPanelInstList[this.m_StampIdx].IsPlayingAnim())
                    {
                        this.m_Step = eStep.Idle;
                    }
                    break;

                case eStep.Idle:
                    // アンドロイドバックキー更新
                    this.UpdateAndroidBackKey();

                    break;

                case eStep.Out:
                    {
                        // 各アニメの終了待ち
                        bool isEnd = true;
                        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                        {
                            // Same wait as in the In step, but for STATE_OUT, which PlayOut
                            // started.
                            if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                            {
                                isEnd = false;
                                break;
                            }
                        }

                        // 進行中のアニメがない場合は次のステップに遷移
                        if (m_MainGroup.IsPlayingInOut == true)
                        {
                            isEnd = false;
                        }

                        if (!GameSystem.Inst.FadeMng.IsComplete())
                        {
                            isEnd = false;
                        }

                        if (isEnd)
                        {
                            // Another page restarts through PrepareBonus into WaitPrepare without
                            // passing through Hide. With no page left, the panels are destroyed
                            // and End is set for IsMenuEnd.
                            if (m_PageUIDataList.Count > 0)
                            {
                                this.PrepareBonus();
                            }
                            else
                            {
                                for (int i = 0; i < m_BonusPanelInstList.Count; i++)
                                { 
                                    m_BonusPanelInstList[i].Destroy();
                                }

                                this.ChangeStep(eStep.End);
                            }
                        }
                    }
                    break;

                case eStep.End:
                    {
                        
                    }
                    break;

            }
        }

        /// <summary>
        /// ステップ変更
        /// </summary>
        /// <param name="step"></param>
        private void ChangeStep(eStep step)
        {
            this.m_Step = step;
            // Sets visibility and input for each step. Only Hide deactivates the object, and input
            // is enabled only for Stamp, WaitStamp and Idle. WaitPrepare has no case, so it keeps
            // whatever settings were in place before.
            switch (this.m_Step)
            {
                case eStep.Hide:
                    {
                        // 入力を無効にする.
                        this.SetEnableInput(false);

                        // UIを非表示にする.
                        this.gameObject.SetActive(false);
                    }
                    break;
                case eStep.In:
                    {
                        // UIを表示.
                        this.gameObject.SetActive(true);

                        // 入力を無効にする.
                        this.SetEnableInput(false);

                        // Starts the main group's open animation, which In waits on through
                        // IsPlayingInOut.
                        this.m_MainGroup.Open();
                    }
                    break;
                case eStep.Stamp:
                    {
                        // UIを表示.
                        this.gameObject.SetActive(true);

                        // 入力を有効にする.
                        this.SetEnableInput(true);
                    }
                    break;
                case eStep.WaitStamp:
                    {
                        // UIを表示.
                        this.gameObject.SetActive(true);

                        // 入力を有効にする.
                        this.SetEnableInput(true);
                    }
                    break;
                case eStep.Idle:
                    {
                        // UIを表示.
                        this.gameObject.SetActive(true);

                        // 入力を有効にする.
                        this.SetEnableInput(true);
                    }
                    break;
                case eStep.Out:
                    {
                        // UIを表示.
                        this.gameObject.SetActive(true);

                        // 入力を無効にする.
                        this.SetEnableInput(false);
                    }
                    break;

                case eStep.End:
                    // 入力を無効にする.
                    this.SetEnableInput(false);
                    break;
            }
        }

        /// <summary>
        /// Must run before PlayIn and before Destroy: it stores the page queue, creates the loader
        /// and starts both bundle loads. The caller's list is stored by reference, so PrepareBonus
        /// removes pages from that same list.
        /// </summary>
        public void Setup(List<PageUIData> uiDataList)
        {
            this.m_PageUIDataList = uiDataList;

            //=============================================
            // ローディングと時差が出るので消す
            //=============================================
            GameSystem.Inst.FadeMng.SetFadeRatio(1.0f);

            //=============================================
            // 差分以外に表示するNPC
            //=============================================
            this.m_NpcIllust.Apply(NpcIllust.eNpc.Lamp);

            //=============================================
            // ログインボーナス用アセットの取得
            //=============================================
            this.m_Loader = new ABResourceLoader(-1);
            // Both handlers must report done before WaitPrepare can continue.
            this.m_BackGroundResourceHandler = this.m_Loader.Load(BG_RESOURCE_PATH);
            this.m_IconResourceHandler = this.m_Loader.Load(ICON_RESOURCE_PATH);
        }

        /// <summary>
        /// UIを開く
        /// </summary>
        public override void PlayIn()
        {
            // Input stays off until the Stamp step. PrepareBonus sets up the first page, so the
            // page list needs at least one page by now.
            this.SetEnableInput(false);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayIn();
            }

            this.PrepareBonus();
        }

        /// <summary>
        /// UIを閉じる
        /// </summary>
        public override void PlayOut()
        {
            // Out is set first, so Update waits for the out animations started below. The NPC
            // plays out even on event pages.
            this.ChangeStep(eStep.Out);

            this.SetEnableInput(false);

            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }

            this.m_NpcIllust.GetComponent<AnimUIPlayer>().PlayOut();

            // The Out step waits on this fade through FadeMng.IsComplete.
            GameSystem.Inst.FadeMng.FadeOut();
        }

        /// <summary>
        /// 演出が終了したか.
        /// </summary>
        public override bool IsMenuEnd()
        {
            return this.m_Step == eStep.End;
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        public override void Destroy()
        {
            // Relies on Setup having created the loader.
            m_Loader.UnloadAll(false);

            base.Destroy();
        }

        /// <summary>
        /// ボーナス準備
        /// </summary>
        private void PrepareBonus()
        {
            // Takes and removes the first page, so the list must not be empty here.
            PageUIData uiData = m_PageUIDataList[0];
            m_PageUIDataList.RemoveAt(0);

            //シーンに応じて生成オブジェクト数差分
            while (uiData.m_RewardList.Count > m_BonusPanelInstList.Count)
            {
                // Panels are only ever added, so the list holds as many panels as the largest page
                // so far.
                BonusPanel instance = GameObject.Instantiate(m_BonusPanelPrefab);
                m_BonusPanelInstList.Add(instance);
            }

            // イベント時,NORMAL_ROW_MAXより多いと2列になる.
            this.m_IconParentEvents[1].gameObject.SetActive(uiData.m_RewardList.Count > NORMAL_ROW_MAX);

            // 2列指定のイベント時用に列の中間位置を求める
            var chanageVerMiddle = (uiData.m_RewardList.Count + 1) / this.m_IconParentEvents.Length;

            // For an event page with more than four rewards, the split point is (count + 1)
            // divided by the number of event rows. With two rows and 7 rewards it is 4, so panels
            // 0 to 3 go to row 0 and panels 4 to 6 to row 1. With 5 rewards it is 3, which gives
            // three panels and two.
            for (int i = 0; i < m_BonusPanelInstList.Count; i++)
            {
                if (i < uiData.m_RewardList.Count)
                {
                    m_BonusPanelInstList[i].gameObject.SetActive(true);

                    //=============================================
                    // パネルにログインボーナスを適用
                    //=============================================
                    m_BonusPanelInstList[i].Apply(uiData.m_RewardList[i]);

                    //ボーナス受け取り
                    if (i < uiData.m_CurrentIdx)
                    {
                        // Days before m_CurrentIdx show as already received. The day at
                        // m_CurrentIdx stays None until its stamp plays.
                        m_BonusPanelInstList[i].SetIconState(BonusPanel.eIconState.Received);
                    }
                    else
                    {
                        m_BonusPanelInstList[i].SetIconState(BonusPanel.eIconState.None);
                    }

                    // A page type other than Normal or Event falls back to the first normal row.
                    // Normal pages put the first four rewards in row 0 and the rest in row 1.
                    RectTransform iconParent = m_IconParentNormals[0];
                    if (uiData.m_Type == PageUIData.eType.Normal)
                    {
                        // 通常時は通常用のローカル表示位置を返す
                        if (i < NORMAL_ROW_MAX)
                        {
                            iconParent = m_IconParentNormals[0];
                        }
                        else
                        {
                            iconParent = m_IconParentNormals[1];
                        }
                    }
                    else if (uiData.m_Type == PageUIData.eType.Event)
                    {
                        // Event pages with four or fewer rewards use only row 0; the second event
                        // row is made active only when there are more than four.
                        if (uiData.m_RewardList.Count > NORMAL_ROW_MAX)
                        {
                            // 残りもすべて２列指定のイベント時用の返し方にして、列の中間位置で割った商で何行目なのか見る
                            int index = i / chanageVerMiddle;

                            iconParent = m_IconParentEvents[index];
                        }
                        else
                        {
                            // NORMAL_ROW_MAX以下の数の時は一列目に返す
                            iconParent = m_IconParentEvents[0];
                        }
                    }

                    // Passing false keeps the panel's local transform values under the new row
                    // instead of keeping its world position.
                    m_BonusPanelInstList[i].GetComponent<RectTransform>().SetParent(iconParent, false);
                }
                else
                {
                    // Panels beyond this page's reward count are hidden, not destroyed.
                    m_BonusPanelInstList[i].gameObject.SetActive(false);
                }
            }

            m_StampIdx = uiData.m_CurrentIdx;

            // Cleared so that, when no sprite matches this page's background id, no background is
            // shown rather than the previous page's.
            this.m_BGImage.sprite = null;
            this.m_IsEvent = uiData.m_Type == PageUIData.eType.Event;
            this.m_ID = uiData.m_ImgID;

            this.m_NormalObj.SetActive(!m_IsEvent);

            // WaitPrepare applies the background and icons once the sprites, and the NPC on
            // non-event pages, are ready.
            this.ChangeStep(eStep.WaitPrepare);
        }

        /// <summary>
        /// ログインボーナスの背景in差分切り替え
        /// </summary>
        /// <param name="id"></param>
        private void ApplyBG(int id)
        {
            for (int i = 0; i < this.m_BGSpriteList.Count; i++)
            {
                // The first sprite whose name matches wins. With no match, the sprite stays null
                // as PrepareBonus left it.
                if (this.m_BGSpriteList[i].name == BG_OBJ_BASENAME + id)
                {
                    this.m_BGImage.sprite = this.m_BGSpriteList[i];
                    break;
                }
            }
        }

        /// <summary>
        /// ログインボーナスアイコンを返す
        /// </summary>
        /// <param name="iconID"></param>
        /// <returns></returns>
        private Sprite GetIcon(int iconID)
        {
            for (int i = 0; i < this.m_IconSpriteList.Count; i++)
            {
                if (this.m_IconSpriteList[i].name == ICON_OBJ_BASENAME + iconID)
                {
                    return this.m_IconSpriteList[i];
                }
            }
            // Returns null when no icon sprite carries that id.
            return null;
        }

        /// <summary>
        /// 開始する
        /// </summary>
        private void InStart()
        {
            this.ChangeStep(eStep.In);
            GameSystem.Inst.FadeMng.FadeIn();
        }

        //スキップ
        /// <summary>
        /// スキップ
        /// </summary>
        public void OnClickSkipButtonCallBack()
        {
            // The first press completes the stamp, and a press in Idle closes the screen; other
            // steps ignore the press.
            switch (this.m_Step)
            {
                case eStep.Stamp:
                case eStep.WaitStamp:
                    // 簡易スキップ
                    this.SkipStamp();
                    break;
                case eStep.Idle:
                    // スタンプなどが表示されている場合はUIを閉じる
                    this.PlayOut();
                    break;
            }
        }

        // 全スキップ
        /// <summary>
        /// 全スキップ
        /// </summary>
        public void OnClickSkipAllButtonCallBack()
        {
            // Completes the stamp if needed and closes at once. Any pages still queued are shown
            // after Out, because Out checks the page list.
            switch (this.m_Step)
            {
                case eStep.Stamp:
                case eStep.WaitStamp:
                    // スタンプを押した状態にして
                    this.SkipStamp();
                    // スタンプなどが表示されている場合はUIを閉じる
                    this.PlayOut();
                    break;
                case eStep.Idle:
                    // スタンプを押した状態にして
                    this.SkipStamp();
                    // スタンプなどが表示されている場合はUIを閉じる
                    this.PlayOut();
                    break;
            }
        }

        /// <summary>
        /// スタンプを押した状態にしてアイドル状態に変える
        /// </summary>
        private void SkipStamp()
        {
            // Marks the panel received directly, skipping the stamp animation, and sets Idle
            // without ChangeStep, so input stays enabled from Stamp.
            this.m_BonusPanelInstList[m_StampIdx].SetIconState(BonusPanel.eIconState.Received);
            this.m_Step = eStep.Idle;
        }

        /// <summary>
        /// Androidバックキー入力
        /// </summary>
        private void UpdateAndroidBackKey()
        {
            UIUtility.UpdateAndroidBackKey(this.m_SkipButton);
        }
    }
}
