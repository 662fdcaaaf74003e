/*
 * Shows one message at a time in a talk window. It reveals the message character by character
 * through an ADVParser and places ruby labels from a pool over the text. Each frame, UpdateProcess
 * advances a fractional character counter, lets the parser consume text up to it, and writes the
 * result through UpdateText. It then moves m_TextState from Progress to TapWait, or to
 * TapToStartOverRowProgress when a page fills, and UpdateProcess2 handles automatic advancing.
 * Taps go through OnClickScreen, which skips, turns the page or flushes depending on that state.
 * Pages are kept as strings in m_NowMessageDisplayeds, indexed by m_NowDisplayPageIndex, and Setup
 * must run first because it caches the transforms and the base window height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Star.ADV;


namespace Star.UI.ADV
{
    /// <summary>
    /// ADVの会話ウィンドウ.
    /// 主にADVParserと連携するクラス.
    /// </summary>
    public class ADVTalkCustomWindow : MonoBehaviour
    {
        // メンバ変数

        /// <summary>
        /// 文章の表示状態.
        /// </summary>
        private eTextState m_TextState = eTextState.None;
        /// <summary> 会話文表示ラベル </summary>
        [SerializeField]
        private Text m_TextObj;
        /// <summary> 会話文表示ラベルのRectTransform </summary>
        private RectTransform m_TextRectTransform;
        /// <summary> 文章解析してルビの処理をするクラス </summary>
        private ADVParser m_Parser = new ADVParser();
        /// <summary>
        /// デフォルトで生成するルビインスタンスの個数.
        /// </summary>
        private const int DEFAULT_RUBY_INSTANCE = 8;
        /// <summary>
        /// ルビラベルのインスタンスを管理するPool.
        /// </summary>
        [SerializeField]
        private ADVRubyPool m_RubyPool;
        /// <summary>
        /// When true, Update no longer drives text progress or auto advance, and the owner calls
        /// ManualUpdate and ManualUpdate2 instead; Setup(bool) overwrites this inspector value.
        /// </summary>
        [SerializeField]
        [Tooltip("別のインスタンスから更新処理を行う場合はtrue.")]
        private bool m_ManualUpdate = false;
        /// <summary>
        /// The 36 holds only until Setup copies the label's font size here; SetFontSize also
        /// replaces it.
        /// </summary>
        private float m_DefaultFontSize = 36.0f;
        /// <summary> 表示しようとしているルビテキストの一時リスト </summary>
        private List<ADVParser.RubyData> m_RubyList = new List<ADVParser.RubyData>();
        /// <summary> 表示されているルビテキストのリスト </summary>
        private List<UnityEngine.UI.Text> m_RubyObjList = new List<Text>();
        /// <summary>
        /// 表示計算用結果取得インスタンス.
        /// </summary>
        [SerializeField]
        private ADVCalcText m_CalcTextObj;
        /// <summary>
        /// 現在表示している文章全体.
        /// </summary>
        private string m_NowMessageAll;
        /// <summary>
        /// 現在表示している文字列.
        /// </summary>
        private List<string> m_NowMessageDisplayeds = new List<string>();
        /// <summary>
        /// 文章部分の表示成功文字数.
        /// </summary>
        private int m_TextCount = 0;
        /// <summary>
        /// 文章部分の表示タイマー.
        /// </summary>
        private float m_TextCountTimer = 0.0f;
        /// <summary> 1秒あたりの文章表示数 </summary>
        [SerializeField]
        [Tooltip("一秒間に表示される文字数 0以下で一瞬")]
        private float m_TextProgressPerSec = 50.0f;
        /// <summary>
        /// 自動送り中なら真.
        /// </summary>
        private bool m_IsAuto = false;
        /// <summary>
        /// 自動送りの場合の送り演出.行数に応じて改ページする場合に影響する.
        /// </summary>
        [SerializeField]
        private bool m_AutoPage = false;
        /// <summary>
        /// 自動進行の場合の待機時間.
        /// </summary>
        private float m_AutoWaitCount = 0.0f;
        /// <summary>
        /// 会話文用窓.
        /// </summary>
        [SerializeField]
        private Image m_TalkWindowFrame;
        /// <summary>
        /// 会話文用窓の画像.
        /// </summary>
        [SerializeField]
        private Sprite m_TalkWindowFrameSprite;
        /// <summary>
        /// 会話文の喋り手ラベル.
        /// </summary>
        [SerializeField]
        private Text m_TalkerObj;
        /// <summary>
        /// 話し手の親オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject m_TalkerGameObject;
        /// <summary>
        /// Applied by Setup through SetTalker, so an empty name starts with the talker object
        /// hidden.
        /// </summary>
        [SerializeField]
        [Tooltip("初期状態表示名.")]
        private string m_TalkerName;
        /// <summary>
        /// 追加吹き出し部分.
        /// </summary>
        [SerializeField]
        private Image m_BalloonProtrsion;
        /// <summary>
        /// 会話文追加吹き出し用窓の画像.
        /// </summary>
        [SerializeField]
        private Sprite m_BalloonProtrsionSprite;
        /// <summary>
        /// 会話文追加吹き出し用フィット矩形.
        /// </summary>
        [SerializeField]
        public RectTransform m_FitBalloonProtrsionRect;
        /// <summary>
        /// Optional: Setup, SetPenActive and OnClickScreenPenProcess each check it for null, so
        /// leaving it unassigned turns off all pen handling.
        /// </summary>
        [SerializeField]
        private ADVPenParent m_PenParent;
        /// <summary>
        /// Set in the inspector, by Setup from the two legacy flags, or by SetTalkWindowType, and
        /// read every frame by UpdateProcess and UpdateText.
        /// </summary>
        [SerializeField]
        private eTalkWindowType m_WindowType;
        /// <summary>
        /// Read only at the start of Setup, where true switches m_WindowType to HeightVariable;
        /// Setup later clears this flag without changing the type.
        /// </summary>
        [SerializeField]
        [Tooltip("旧仕様.m_WindowTypeを使うこと.縦を行数に応じて4行まで増やすか.")]
        private bool m_IsHeightVariable = false;
        /// <summary>
        /// Cached by Setup for the height adjustment: the frame height at setup, the added height
        /// per extra line, the line count the base height holds, and the talker label's starting Y.
        /// </summary>
        private RectTransform m_TalkerLabelRectTransform;
        private RectTransform m_TalkWindowRectTransform;
        private float m_TextBaseHeight;
        private float m_TextRowHeight;
        private float m_DefaultRows;
        private float m_TalkerLabelBaseY;
        /// <summary>
        /// Read only at the start of Setup, where true switches m_WindowType to
        /// TapToStartOverRowProgress.
        /// </summary>
        [SerializeField]
        [Tooltip("旧仕様.m_WindowTypeを使うこと.行数に応じて改ページするか.")]
        private bool m_TapToStartOverRowProgress = false;
        /// <summary>
        /// Slot in m_NowMessageDisplayeds for the page on screen. InitializeText and FlushText
        /// reset it to 0, and it goes up by one when a page break is ended by a tap or by
        /// UpdateProcess2.
        /// </summary>
        private int m_NowDisplayPageIndex = 0;
        /// <summary>
        /// Child named Image under m_AutoIcon, spun by Update at m_AutoIconImageRotateZ degrees per
        /// second.
        /// </summary>
        private RectTransform m_AutoIconImageRectTransform;
        private const float m_AutoIconImageRotateZ = 120.0f;
        [SerializeField]
        private GameObject m_AutoIcon;
        /// <summary> テキスト待機タイマー </summary>
        private float m_WaitTimer = 0.0f;
        /// <summary>
        /// When false, a tap at a page break does nothing, and only UpdateProcess2 can turn the
        /// page.
        /// </summary>
        [SerializeField]
        private bool m_IsActiveTapToNextPage = true;
        /// <summary>
        /// When false, a tap during Progress does not jump to the end of the message.
        /// </summary>
        [SerializeField]
        private bool m_IsActiveTapToProgressSkip = true;
        private bool m_IsSetuped = false;
        /// <summary>
        /// Seconds that UpdateProcess2 waits in TapWait or at a page break before advancing on its
        /// own.
        /// </summary>
        [SerializeField]
        private float m_AutoWait = 1.0f;
        [SerializeField]
        [Tooltip("ペンを表示するか.")]
        private bool m_IsPenActive = true;
        /// <summary>
        /// Passed by reference to each Parse call, so the parser can read and change it between
        /// calls; this class does not read it itself.
        /// </summary>
        private List<ADVParser.EventType> m_msgEventList = new List<ADVParser.EventType>();
        /// <summary>
        /// When true, Progress reveals the whole remaining message in one frame, the same as a
        /// speed of zero or less.
        /// </summary>
        private bool m_StrongTextFlag;

        // プロパティ
        public eTextState TextState { get { return m_TextState; } }
        public float DefaultFontSize { get { return m_DefaultFontSize; } }
        public ADVCalcText CalcTextObj { get { return m_CalcTextObj; } }
        public ADVRubyPool RubyPool { get { return m_RubyPool; } }
        /// <summary> テキストの自動送り </summary>
        public bool IsEnableAuto { get { return m_IsAuto; } set { EnableAuto(value); } }
        /// <summary> オートアイコン </summary>
        public GameObject AutoIcon { get { return m_AutoIcon; } }
        /// <summary> 初期化済なら真 </summary>
        public bool IsSetuped { get { return m_IsSetuped; } }

        // メソッド

        public void Setup()
        {
            // Uses the inspector value of m_ManualUpdate.
            Setup(m_ManualUpdate);
        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        public void Setup(bool manualUpdate)
        {
            // Legacy flags are turned into m_WindowType before anything else in Setup reads the
            // type.
            if (m_IsHeightVariable)
            {
                SetHeightVariable(m_IsHeightVariable);
            }
            if (m_TapToStartOverRowProgress)
            {
                SetTapToStartOverRowProgress(m_TapToStartOverRowProgress);
            }

            m_AutoWaitCount = 0.0f;
            m_ManualUpdate = manualUpdate;
            m_DefaultFontSize = m_TextObj.fontSize;
            m_TextRectTransform = m_TextObj.rectTransform;
            // The pool must be ready before any AddRuby call takes labels from it.
            m_RubyPool.Setup();

            // The spinning child of the auto icon is optional; without it, Update skips the
            // rotation.
            Transform imageTransform = null;
            if (m_AutoIcon != null)
            {
                imageTransform = m_AutoIcon.transform.FindChild("Image");
            }
            if (imageTransform != null)
            {
                m_AutoIconImageRectTransform = imageTransform.GetComponent<RectTransform>();
            }

            if (m_PenParent != null)
            {
                m_PenParent.Setup();
            }

            SetTalker(m_TalkerName);
            SetPenActive(m_IsPenActive);
            // This only clears m_IsHeightVariable; a window type switched at the top of Setup
            // stays HeightVariable.
            SetHeightVariable(false);

            // The auto icon starts hidden, and EnableAuto shows it again.
            EnableAutoIcon(false);
            if (m_TalkWindowFrame != null)
            {
                SetTalkWindowFrameSprite(m_TalkWindowFrameSprite);
            }
            // A null protrusion sprite or a null fit rect leaves the balloon protrusion hidden.
            SetImageData(m_BalloonProtrsion, m_BalloonProtrsionSprite, m_FitBalloonProtrsionRect);

            if (m_TalkWindowFrame != null)
            {
                m_TalkWindowRectTransform = m_TalkWindowFrame.rectTransform;
            }

            // The talker object must be assigned, because its Y position becomes the base that the
            // height adjustment offsets from.
            m_TalkerLabelRectTransform = m_TalkerGameObject.GetComponent<RectTransform>();
            // The base height comes from the frame transform cached just above.
            m_TextBaseHeight = m_TalkWindowRectTransform.sizeDelta.y;
            // These fixed values mean the base height holds two lines and each extra line adds 56
            // units.
            m_TextRowHeight = 56.0f;
            m_DefaultRows = 2;
            m_TalkerLabelBaseY = m_TalkerLabelRectTransform.localPosition.y;

            m_IsSetuped = true;
        }

        /// <summary>
        /// 使用する文章解析クラスを設定する.
        /// </summary>
        /// <param name="parser"></param>
        public void SetupParser(ADVParser parser)
        {
            // A null parser is replaced with a new one, so m_Parser is never left null by this
            // call.
            if (parser == null)
            {
                parser = new ADVParser();
            }

            m_Parser = parser;
        }

        /// <summary>
        /// 破棄処理.
        /// </summary>
        public void Destroy()
        {
            // Returns the pooled ruby labels and drops the frame sprite from both the field and
            // the image.
            m_RubyPool.Destroy();
            m_TalkWindowFrameSprite = null;
            m_TalkWindowFrame.sprite = null;
        }

        /// <summary>
        /// 毎フレーム処理.
        /// </summary>
        void Update()
        {
            // In manual mode the owner runs both steps, but the icon rotation below still runs
            // here.
            if (m_ManualUpdate == false)
            {
                UpdateProcess();
                UpdateProcess2();
            }

            if (m_AutoIconImageRectTransform != null)
            {
                // Turns the icon backwards by 120 degrees per second, whatever the text state.
                m_AutoIconImageRectTransform.localEulerAngles = new Vector3(
                    0, 0, (m_AutoIconImageRectTransform.localEulerAngles.z - m_AutoIconImageRotateZ * Time.deltaTime));
            }
        }

        /// <summary>
        /// Does nothing unless manual mode is on; call it before ManualUpdate2 to keep the same
        /// order Update uses.
        /// </summary>
        public void ManualUpdate()
        {
            if (m_ManualUpdate)
            {
                UpdateProcess();
            }
        }

        /// <summary>
        /// Auto-advance step, which also runs only in manual mode.
        /// </summary>
        public void ManualUpdate2()
        {
            if (m_ManualUpdate)
            {
                UpdateProcess2();
            }
        }

        /// <summary>
        /// 更新関連.
        /// </summary>
        private void UpdateProcess()
        {
            // 吹き出し調整処理.
            if (m_WindowType == eTalkWindowType.HeightVariable)
            {
                // The height is recomputed every frame from the page on screen. For 3 lines, (3 -
                // 2) * 56 = 56 extra. For 5 lines, 168 is clamped to 112, so the window grows by
                // at most two rows. For 1 line, -56 is clamped to 0.
                if (m_TalkWindowRectTransform != null)
                {
                    var allMessage = this.GetNowDisplayMessage();
                    // The line count is the number of '\n'-separated parts, so an empty page
                    // counts as one line.
                    float lineNum = allMessage.Split(new char[] { '\n' }).Length;
                    float extraTextHeight = (lineNum - m_DefaultRows) * m_TextRowHeight;
                    extraTextHeight = Mathf.Clamp(extraTextHeight, 0.0f, m_TextRowHeight * 2.0f);
                    m_TalkWindowRectTransform.sizeDelta = new Vector2(m_TalkWindowRectTransform.sizeDelta.x,
                                                                      m_TextBaseHeight + extraTextHeight);
                    if (m_TalkerLabelRectTransform != null)
                    {
                        // The talker label moves by the same extra height the window gained.
                        m_TalkerLabelRectTransform.localPosY(m_TalkerLabelBaseY + extraTextHeight);
                    }
                }
            }
            // 停止時間があれば...
            if (0 < m_WaitTimer)
            {
                // A wait blocks text progress for its whole length, including the frame it runs
                // out in. Once the timer drops below zero it is reset to 0, so progress resumes on
                // the next frame.
                m_WaitTimer -= Time.deltaTime;
                if (m_WaitTimer < 0.0f)
                {
                    this.SetWait(0);
                }
                return;
            }

            switch (m_TextState)
            {
                // 処理なし.
                case eTextState.None:
                {

                    break;
                }
                // 改ページ待ち.
                case eTextState.TapToStartOverRowProgress:
                {
                    break;
                }
                // 解析.
                case eTextState.Progress:
                {
                    int allTextLength;

                    if (m_TextProgressPerSec <= 0.0f || m_StrongTextFlag)
                    {
                        // m_TextProgressPerSec=0 の時は、すべての文章を一瞬で表示する
                        allTextLength = m_NowMessageAll.Length;
                    }
                    else
                    {
                        // The timer is rebased on the count the parser actually reached, keeping
                        // only its fraction. For example, with timer 3.4, count 3, 50 per second
                        // and 0.02 seconds, 3.4 becomes 4.4, so one more character is due. If the
                        // parser had jumped the count to 10 over a tag, the timer would become
                        // 10.4 instead of lagging behind.
                        m_TextCountTimer = m_TextCount + (m_TextCountTimer - (int)m_TextCountTimer);
                        if (0 < m_TextProgressPerSec)
                        {
                            m_TextCountTimer += Time.deltaTime * m_TextProgressPerSec;
                        }
                        allTextLength = (int)m_TextCountTimer;

                        // Clamped so the loop never targets more characters than the message
                        // holds.
                        if (allTextLength > m_NowMessageAll.Length)
                        {
                            allTextLength = m_NowMessageAll.Length;
                        }
                    }

                    if (allTextLength < 0)
                    {
                        allTextLength = 0;
                    }

                    // One Parse call can move m_TextCount by more than one, so the loop repeats
                    // until the count reaches the target, the page breaks, the text ends or the
                    // parser sets its end flag.
                    while (allTextLength > m_TextCount)
                    {
                        bool endFlag = false;

                        m_RubyList.Clear();
                        string message = m_NowMessageAll;
                        // A new list for each pass receives the rubies this parse produces.
                        List<ADVParser.RubyData> rubyList = new List<ADVParser.RubyData>();
                        if (m_Parser != null)
                        {
                            // 文章解析
                            message = m_Parser.Parse(ref m_NowMessageAll, ref m_TextCount, ref m_msgEventList,
                                true, true, out endFlag, CalcTextObj, ref rubyList);
                        }
                        else
                        {
                            // Without a parser, the raw message is shown and the count jumps
                            // straight to the target.
                            m_TextCount = allTextLength;
                        }

                        // 文章書き出し
                        this.UpdateText(message);

                        // ルビタグ設定
                        for (int ii = 0; ii < rubyList.Count; ii++)
                        {
                            // Rubies are attached after UpdateText, which may already have started
                            // a new page.
                            this.AddRuby(rubyList[ii]);
                        }

                        // 改ページだったら抜ける.
                        if (m_TextState == eTextState.TapToStartOverRowProgress)
                        {
                            // After a page break set by UpdateText, the rest of the text waits for
                            // a tap or an auto page turn.
                            break;
                        }

                        // The target is clamped again because Parse receives m_NowMessageAll by
                        // reference and may change its length.
                        if (m_TextProgressPerSec <= 0.0f || m_StrongTextFlag)
                        {
                            // m_TextProgressPerSec=0 の時は、すべての文章を一瞬で表示する
                            allTextLength = m_NowMessageAll.Length;
                        }
                        else if (allTextLength > m_NowMessageAll.Length)
                        {
                            allTextLength = m_NowMessageAll.Length;
                        }
                        if (allTextLength < 0)
                        {
                            allTextLength = 0;
                        }

                        // Reaching the end of the message ends progress, and TapWait then waits
                        // for a tap or auto advance.
                        if (m_TextCount >= m_NowMessageAll.Length)
                        {
                            m_TextState = eTextState.TapWait;
                            break;
                        }
                        else if (endFlag && 0 < m_TextProgressPerSec)
                        {
                            // The parser's end flag stops this frame early. With a positive speed,
                            // the timer is set to the count and its fraction is dropped.
                            m_TextCountTimer = m_TextCount;
                            break;
                        }
                    }
                    break;
                }
                // テキスト送り待ち
                case eTextState.TapWait:
                {
                    break;
                }
                // 強制終了.
                case eTextState.Stop:
                {
                    break;
                }
                // 不正な処理を通った
                case eTextState.Invalid:
                {

                    break;
                }
            }
        }

        private void UpdateProcess2()
        {
            // Runs when auto mode is on, or when only auto page is on and a page break is pending;
            // TapWait needs auto mode itself.
            if (m_IsAuto || (m_AutoPage && m_TextState == eTextState.TapToStartOverRowProgress))
            {
                if (m_TextState == eTextState.TapWait
                    || m_TextState == eTextState.TapToStartOverRowProgress)
                {
                    // Time adds up per frame. After m_AutoWait seconds (1.0 by default), TapWait
                    // flushes the text and a page break moves to the next page, as a tap would,
                    // but without checking m_IsActiveTapToNextPage.
                    m_AutoWaitCount += Time.deltaTime;
                    if (m_AutoWait < m_AutoWaitCount)
                    {
                        if (m_TextState == eTextState.TapWait)
                        {
                            this.FlushText();
                        }
                        else if (m_TextState == eTextState.TapToStartOverRowProgress)
                        {
                            m_TextState = eTextState.Progress;
                            m_NowDisplayPageIndex++;
                        }
                        // The counter restarts so each automatic advance waits the full time.
                        m_AutoWaitCount = 0.0f;
                    }
                }
            }
        }

        /// <summary>
        /// 改ページ.
        /// </summary>
        public void NewPage()
        {
            // Stores the page currently on screen unchanged.
            NewPage(GetNowDisplayMessage());
        }

        /// <summary>
        /// 改ページ.
        /// </summary>
        public void NewPage(string oldPageTextsAll)
        {
            // The given text is trimmed of earlier pages and stored in the current slot. The state
            // then waits, and the page index only moves when that wait ends.
            SetNowDisplayMessage(ConvertNowAllTextToNowDisplayText(oldPageTextsAll));
            m_TextState = eTextState.TapToStartOverRowProgress;
        }

        /// <summary>
        /// 話し相手を設定する.
        /// </summary>
        /// <param name="talker"></param>
        public void SetTalker(string talker)
        {
            m_TalkerName = talker;
            // An empty or null name hides the talker object and leaves the old label text in
            // place.
            if (string.IsNullOrEmpty(talker))
            {
                m_TalkerGameObject.SetActive(false);
                return;
            }
            m_TalkerGameObject.SetActive(true);
            m_TalkerObj.text = talker;
        }

        /// <summary>
        /// Delegates to m_CalcTextObj, which must be assigned.
        /// </summary>
        public Vector2 CalcLastPosition(string text)
        {
            return m_CalcTextObj.CalcLastPosition(text);
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="text"></param>
        private void InitializeText(string text, eTextState state)
        {
            // Clears any wait, returns rubies to the pool, and resets counters and pages so the
            // new text starts from its first character on page 0.
            this.SetWait(0);
            this.ClearRuby();
            m_NowMessageAll = text;
            m_TextState = state;
            m_TextCountTimer = 0.0f;
            m_TextCount = 0;
            m_NowMessageDisplayeds = new List<string>();
            m_NowDisplayPageIndex = 0;
            // The label stays blank until progress writes parsed text.
            this.UpdateText(string.Empty);
        }

        /// <summary>
        /// テキスト書き換え.
        /// </summary>
        /// <param name="text"></param>
        public void SetText(string text, eTextState state = eTextState.Start)
        {
            this.InitializeText(text, state);
            // In Progress state the raw text appears at once, and the next Progress frame
            // overwrites it with parsed text.
            if (state == eTextState.Progress)
            {
                this.UpdateText(text);
            }
            // With the default Start state this moves to Progress. Any state other than StandBy,
            // Progress and Invalid, such as TapWait, becomes Invalid.
            StartDisplayText();
        }

        /// <summary>
        /// テキストの文章表示.
        /// </summary>
        /// <param name="text"></param>
        private void UpdateText(string text)
        {
            // The text is trimmed of earlier pages before it is stored as the current page.
            SetNowDisplayMessage(ConvertNowAllTextToNowDisplayText(text));
            string messages = null;

            if (m_WindowType == eTalkWindowType.TapToStartOverRowProgress)
            {
                // A page breaks when it has three or more lines and is not the whole remainder of
                // the message. NewPage then sets TapToStartOverRowProgress, which makes the loops
                // in UpdateProcess and SkipTextProgress stop.
                if (3 <= GetNowDisplayMessage().Split(new char[] { '\n' }).Length
                    && GetNowDisplayMessage() != ConvertNowAllTextToNowDisplayText(m_NowMessageAll))
                {
                    NewPage();
                }
                messages = GetNowDisplayMessage();
            }
            else
            {
                messages = GetNowDisplayMessage();
            }

            m_TextObj.text = messages;
        }

        /// <summary>
        /// テキストの表示開始.
        /// </summary>
        public void StartDisplayText()
        {
            switch (m_TextState)
            {
                // 開始処理
                case eTextState.Start:
                    m_TextState = eTextState.Progress;
                    break;
                // 初期化済
                case eTextState.StandBy:
                // 開始処理中
                case eTextState.Progress:
                // 不正値
                case eTextState.Invalid:
                    // 処理を行わない
                    break;
                default:
                    // 失敗にする.
                    m_TextState = eTextState.Invalid;
                    break;
            }
        }

        /// <summary>
        /// 開始処理を飛ばして終了
        /// </summary>
        public void SkipTextProgress()
        {
            // Parses repeatedly until the whole message is consumed or a page break stops it. It
            // uses the same arguments as Progress, except that the first flag is false.
            while (m_TextCount < m_NowMessageAll.Length)
            {
                bool endFlag = false;

                m_RubyList.Clear();
                string message = m_NowMessageAll;
                List<ADVParser.RubyData> rubyList = new List<ADVParser.RubyData>();
                if (m_Parser != null)
                {
                    message = m_Parser.Parse(ref m_NowMessageAll, ref m_TextCount, ref m_msgEventList,
                        false, true, out endFlag, CalcTextObj, ref rubyList);
                }
                else
                {
                    // Without a parser, the raw message is shown in one pass.
                    m_TextCount = m_NowMessageAll.Length;
                }
                this.UpdateText(message);

                // 改ページだったら敢えて抜ける.
                if (m_TextState == eTextState.TapToStartOverRowProgress)
                {
                    // Returns before this pass's rubies are attached and before TapWait is set, so
                    // the state stays at the page break.
                    return;
                }

                // ルビタグ設定
                for (int ii = 0; ii < rubyList.Count; ii++)
                {
                    this.AddRuby(rubyList[ii]);
                }
            }
            // Any pending wait is dropped once the whole message is shown.
            this.SetWait(0);
            m_TextState = eTextState.TapWait;
        }

        /// <summary>
        /// すぐに、表示中文字を流し表示する.
        /// </summary>
        /// <returns></returns>
        public void FlushText()
        {
            // m_Parser is dereferenced here, and a backlog entry is added only when the parser
            // returns a player.
            ADVPlayer advPlayer = m_Parser.GetADVPlayer();
            if (advPlayer != null)
            {
                advPlayer.AddBackLogText();
            }
            // None ends the message, and nothing progresses again until SetText starts another.
            m_TextState = eTextState.None;
            this.ClearRuby();
            m_NowMessageDisplayeds = new List<string>();
            // Index 0 is set before UpdateText so the clearing writes into the first page slot,
            // which later display calls read until the next SetText.
            m_NowDisplayPageIndex = 0;
            this.UpdateText(string.Empty);
        }

        /// <summary>
        /// ルビテキストの追加.
        /// </summary>
        /// <param name="rubyData"></param>
        public void AddRuby(ADVParser.RubyData rubyData)
        {
            // The data goes into m_RubyList for GetRubyList, and the label into m_RubyObjList so
            // ClearRuby can return it to the pool.
            m_RubyList.Add(rubyData);
            Text launchRuby = m_RubyPool.ScoopRuby();
            launchRuby.text = rubyData.m_Text;
            RectTransform rubyTransform = launchRuby.rectTransform;
            // Parented under the text label without keeping its world position, so ruby positions
            // are in the label's own space.
            rubyTransform.SetParent(m_TextRectTransform, false);
            // Centered over the annotated span: a start of (10, 20) and an end of (50, 20) give
            // (30, 20).
            rubyTransform.anchoredPosition = (rubyData.m_StartPos + rubyData.m_EndPos) * 0.5f;

            m_RubyObjList.Add(launchRuby);
        }

        /// <summary>
        /// ルビテキストの初期化.
        /// </summary>
        public void ClearRuby()
        {
            m_RubyList.Clear();
            for (int ii = 0; ii < m_RubyObjList.Count; ii++)
            {
                // Each shown label goes back to the pool before the list is emptied.
                m_RubyPool.SinkRuby(m_RubyObjList[ii]);
            }
            m_RubyObjList.Clear();
        }

        /// <summary>
        /// ルビのリストを取得する.
        /// </summary>
        /// <returns></returns>
        public List<ADVParser.RubyData> GetRubyList()
        {
            // Returns the live list, holding the entries added since it was last cleared; the
            // Progress loop clears it on each pass, and ClearRuby clears it too.
            return m_RubyList;
        }

        /// <summary>
        /// 自動送り処理.
        /// </summary>
        /// <param name="flag"></param>
        public void EnableAuto(bool flag)
        {
            // Resetting the counter gives a full m_AutoWait before the first automatic advance.
            m_IsAuto = flag;
            m_AutoWaitCount = 0.0f;
            EnableAutoIcon(flag);
        }

        public void EnableAutoIcon(bool flag)
        {
            if (m_AutoIcon != null)
            {
                m_AutoIcon.SetActive(flag);
            }
        }

        /// <summary>
        /// 現在の文章全体から、表示中のページの文章を抜き取る.
        /// </summary>
        /// <param name="nowAllText"></param>
        /// <returns></returns>
        public string ConvertNowAllTextToNowDisplayText(string nowAllText)
        {
            // Pads the page list so that the current index and every earlier index exist.
            for (int ii = m_NowMessageDisplayeds.Count; ii <= m_NowDisplayPageIndex; ii++)
            {
                m_NowMessageDisplayeds.Add(null);
            }
            var allMessage = nowAllText;
            // Each earlier page that is a strict prefix of the remaining text is cut off. For
            // example, with page 0 stored as "ab", index 1 and text "abcd", the result is "cd". A
            // null page, or one not shorter than the remaining text, removes nothing.
            for (int ii = 0; ii < m_NowDisplayPageIndex; ii++)
            {
                var anotherText = m_NowMessageDisplayeds[ii];
                string comparativeText = null;
                if (anotherText != null && anotherText.Length < allMessage.Length)
                {
                    comparativeText = allMessage.Substring(0, anotherText.Length);
                }
                if (comparativeText == null)
                {
                    comparativeText = string.Empty;
                }
                if (anotherText == (comparativeText))
                {
                    allMessage = allMessage.Remove(0, anotherText.Length);
                }
            }
            return allMessage;
        }

        /// <summary>
        /// 文章の表示状態を直接取得する.
        /// </summary>
        /// <returns></returns>
        public eTextState GetTextState()
        {
            return m_TextState;
        }

        /// <summary>
        /// Pads the list the same way, so reading a page that was never written does not go out of
        /// range.
        /// </summary>
        public string GetNowDisplayMessage()
        {
            for (int ii = m_NowMessageDisplayeds.Count; ii <= m_NowDisplayPageIndex; ii++)
            {
                m_NowMessageDisplayeds.Add(null);
            }

            // Returns an empty string for a page that has not been set yet.
            return m_NowMessageDisplayeds[m_NowDisplayPageIndex] ?? string.Empty;
        }

        /// <summary>
        /// Writes only the current slot; earlier pages keep the text they had when their page was
        /// turned.
        /// </summary>
        private void SetNowDisplayMessage(string text)
        {
            for (int ii = m_NowMessageDisplayeds.Count; ii <= m_NowDisplayPageIndex; ii++)
            {
                m_NowMessageDisplayeds.Add(null);
            }

            m_NowMessageDisplayeds[m_NowDisplayPageIndex] = text;
        }

        /// <summary>
        /// Sets the text label's height and keeps its width.
        /// </summary>
        public void SetTalkWindowFrameSizeDeltaY(float y)
        {
            m_TextObj.rectTransform.sizeDelta =
                new Vector2(m_TextObj.rectTransform.sizeDelta.x, y);
        }

        /// <summary>
        /// Moves the text label by y from where it is now, so repeated calls add up.
        /// </summary>
        public void AddTalkWindowTextLocalPositionY(float y)
        {
            m_TextObj.rectTransform.localPosY(m_TextObj.rectTransform.localPosition.y + y);
        }

        public void SetLineSpacing(float lineSpacing)
        {
            m_TextObj.lineSpacing = lineSpacing;
        }

        /// <summary>
        /// Also replaces the value returned by DefaultFontSize.
        /// </summary>
        public void SetFontSize(int fontSize)
        {
            m_DefaultFontSize = fontSize;
            m_TextObj.fontSize = fontSize;
        }

        /// <summary>
        /// 文章送りスピードを設定.
        /// </summary>
        /// <param name="textProgressPerSec"></param>
        public void SetTextProgressPerSec(float textProgressPerSec)
        {
            // A value of zero or less makes Progress show the whole message in one frame.
            m_TextProgressPerSec = textProgressPerSec;
        }

        /// <summary>
        /// 吹き出し画像の変更.
        /// null設定で非表示.
        /// </summary>
        /// <param name="talkWindowFrameSprite"></param>
        public void SetTalkWindowFrameSprite(Sprite talkWindowFrameSprite)
        {
            // A null sprite hides the frame, but a non-null sprite does not reactivate a hidden
            // one.
            m_TalkWindowFrameSprite = talkWindowFrameSprite;
            if (m_TalkWindowFrame != null)
            {
                m_TalkWindowFrame.sprite = m_TalkWindowFrameSprite;
                if (m_TalkWindowFrameSprite == null)
                {
                    m_TalkWindowFrame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 吹き出し突起部分のデータ変更.
        /// </summary>
        /// <param name="balloonProtrsionSprite"></param>
        /// <param name="fitBalloonProtrsionRect"></param>
        public void SetBalloonProtrsionData(Sprite balloonProtrsionSprite, RectTransform fitBalloonProtrsionRect)
        {
            // The fields are stored first, then applied to the protrusion image with
            // SetImageData's hiding rules.
            m_BalloonProtrsionSprite = balloonProtrsionSprite;
            m_FitBalloonProtrsionRect = fitBalloonProtrsionRect;
            SetImageData(m_BalloonProtrsion, m_BalloonProtrsionSprite, m_FitBalloonProtrsionRect);
        }

        /// <summary>
        /// 対象の座標に、矩形でフィットする画像を反映する.
        /// </summary>
        /// <param name="destination"></param>
        /// <param name="sprite"></param>
        /// <param name="fitRect"></param>
        public void SetImageData(Image destination, Sprite sprite, RectTransform fitRect)
        {
            if (destination != null)
            {
                // The image is activated first, then hidden again if the sprite or the fit rect is
                // null. With a fit rect, it takes that rect's local position and size.
                destination.gameObject.SetActive(true);
                destination.sprite = sprite;
                if (sprite == null)
                {
                    destination.gameObject.SetActive(false);
                }
                if (fitRect != null)
                {
                    destination.rectTransform.localPosition = fitRect.localPosition;
                    destination.rectTransform.sizeDelta = fitRect.sizeDelta;
                }
                else
                {
                    destination.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 処理停止時間を設定
        /// </summary>
        /// <param name="time"></param>
        public void SetWait(float time)
        {
            // UpdateProcess skips text progress while this is positive, so zero or a negative time
            // clears the wait.
            m_WaitTimer = time;
        }

        /// <summary>
        /// ペン有効化.
        /// </summary>
        /// <param name="active"></param>
        public void SetPenActive(bool active)
        {
            if (m_PenParent != null)
            {
                m_PenParent.SetPenActive(active);
            }
        }

        /// <summary>
        /// 縦を行数に応じて4行まで増やすか.
        /// </summary>
        /// <param name="active"></param>
        public void SetHeightVariable(bool active)
        {
            // False only clears the flag and does not move m_WindowType back to Normal.
            m_IsHeightVariable = active;
            if (active)
            {
                SetTalkWindowType(eTalkWindowType.HeightVariable);
            }
        }

        /// <summary>
        /// 行数に応じて改ページするか.
        /// </summary>
        /// <param name="active"></param>
        public void SetTapToStartOverRowProgress(bool active)
        {
            // As with SetHeightVariable, false leaves m_WindowType as it is.
            m_TapToStartOverRowProgress = active;
            if (active)
            {
                SetTalkWindowType(eTalkWindowType.TapToStartOverRowProgress);
            }
        }

        /// <summary>
        /// Lets UpdateProcess2 turn pages automatically even when auto mode is off.
        /// </summary>
        public void SetAutoPage(bool active)
        {
            m_AutoPage = active;
        }

        public void SetIsActiveTapToNextPage(bool active)
        {
            m_IsActiveTapToNextPage = active;
        }

        public void SetIsActiveTapToProgressSkip(bool active)
        {
            m_IsActiveTapToProgressSkip = active;
        }

        /// <summary>
        /// Read every frame by UpdateProcess2, so a change also applies to a wait already running.
        /// </summary>
        public void SetAutoWait(float wait)
        {
            m_AutoWait = wait;
        }

        /// <summary>
        /// Takes effect on the next UpdateProcess or UpdateText call; the two legacy flags are not
        /// updated.
        /// </summary>
        public void SetTalkWindowType(eTalkWindowType type)
        {
            m_WindowType = type;
        }

        /// <summary>
        /// 画面タッチデフォルト処理.
        /// </summary>
        public void OnClickScreen()
        {
            // The talk window handles the tap before the pen does.
            OnClickScreenTalkWindowProcess();
            OnClickScreenPenProcess();
        }

        public void OnClickScreenTalkWindowProcess()
        {
            // While auto mode is on, a tap only turns it off and does not advance the text.
            if (m_IsAuto)
            {
                EnableAuto(false);
                return;
            }

            if (m_TextState == eTextState.TapToStartOverRowProgress) // 改ページ待ち.
            {
                if (m_IsActiveTapToNextPage)
                {
                    m_TextState = eTextState.Progress;
                    m_NowDisplayPageIndex++;
                }
            }
            else if (m_TextState == eTextState.Progress) // 解析.
            {
                if (m_IsActiveTapToProgressSkip)
                {
                    //ウェイト終了後には皆まで言わないようにする条件
                    m_Parser.SetTapWaitWithTapFlag(true);
                    this.SkipTextProgress();
                }
            }
            else if (m_TextState == eTextState.TapWait) // テキスト送り待ち.
            {
                m_Parser.SetTapWaitWithTapFlag(false);
                this.FlushText();
            }
        }

        public void OnClickScreenPenProcess()
        {
            if (m_PenParent != null)
            {
                m_PenParent.OnClickScreen();
            }
        }

        /// <summary>
        /// Layout rule: HeightVariable grows the window by up to two extra rows,
        /// TapToStartOverRowProgress breaks pages at three lines, and Normal does neither.
        /// </summary>
        public enum eTalkWindowType
        {
            Normal = 0,
            HeightVariable = 1,
            TapToStartOverRowProgress = 2,
        }

        /// <summary>
        /// Start becomes Progress in StartDisplayText. Progress ends in TapWait or pauses at
        /// TapToStartOverRowProgress, and FlushText moves TapWait to None. Invalid marks a start
        /// from an unexpected state.
        /// </summary>
        public enum eTextState
        {
            None = 0,
            StandBy = 1,
            Start = 2,
            Progress = 3,
            TapToStartOverRowProgress = 4,
            TapWait = 5,
            Stop = 6,
            Invalid = 7,
        }
    }
}
