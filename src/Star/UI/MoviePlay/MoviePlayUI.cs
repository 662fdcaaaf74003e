/*
 * Overlays a movie with a skip button and the confirmation flow behind it. The skip mode decides
 * whether the button stays hidden, stays shown, or appears on a tap or Android back key and hides
 * again after five seconds, counted down in Update. OpenSkipWindow pauses the movie, blocks input,
 * freezes the countdown and opens a yes/no window. A yes answer runs the skip action; any other
 * answer resumes the movie and restores input and the countdown. The confirm and execute actions
 * are supplied by the caller through SetConfirmSkip and SetExecSkip.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Star.UI.MoviePlay
{
    public class MoviePlayUI : MonoBehaviour, IPointerClickHandler
    {
        public enum eSkipMode
        {
            Disable,    // 無効
            Always,     // 常時表示
            Tap,        // タップ時のみ
        }

        /// <summary>
        /// タップ後にスキップボタン表示してから何秒後に非表示にするか
        /// </summary>
        private const float SKIP_BTN_DISPLAY_SEC_ON_TAP = 5f;

        [SerializeField]
        private MovieCanvas m_MovieCanvas;

        [SerializeField]
        private CustomButton m_SkipButton;

        /// <summary>
        /// Each setter replaces the handler rather than adding to it; OnConfirmSkip runs when the
        /// confirmation window opens, and OnExecSkip runs when it is answered yes.
        /// </summary>
        private event Action OnConfirmSkip;
        private event Action OnExecSkip;

        private eSkipMode m_SkipMode;

        /// <summary>
        /// Seconds left before a tap-shown button hides; each tap that shows the button sets it to
        /// five.
        /// </summary>
        private float m_SkipBtnDisplayTimer;        // スキップボタン表示タイマー

        /// <summary>
        /// Cleared while the confirmation window is open, so the button does not vanish behind it.
        /// </summary>
        private bool m_IsSkipBtnDisplayTimerUpdate = true; // スキップボタン表示タイマーの更新をおこなうか
        /// <summary>
        /// The setter goes through EnableInput.
        /// </summary>
        public bool IsEnableInput { get { return m_IsEnableInput; } set { EnableInput(value); } }
        private bool m_IsEnableInput = true;

        public void Start()
        {
            // スキップボタンを非表示にしておく
            SetEnableSkipButton(false);
        }

        public void Setup(eSkipMode mode)
        {
            SetSkipMode(mode);
        }

        /// <summary>
        /// Drops references and handlers; OnDestroy also calls it.
        /// </summary>
        public void Destroy()
        {
            m_MovieCanvas = null;
            m_SkipButton = null;
            OnConfirmSkip = null;
            OnExecSkip = null;
        }

        void Update()
        {
            // 動画再生中タップスキップモードの場合
            if (m_SkipMode == eSkipMode.Tap)
            {
                // スキップボタン表示中でタイマー有効の場合
                if (m_SkipButton.gameObject.activeSelf && m_SkipBtnDisplayTimer > 0f && m_IsSkipBtnDisplayTimerUpdate)
                {
                    // タイマー更新
                    m_SkipBtnDisplayTimer -= Time.deltaTime;

                    // タイマーが00秒を切ったら
                    if (m_SkipBtnDisplayTimer <= 0f)
                    {
                        // Clamped to zero so the countdown condition stays false until a tap sets
                        // the timer again.
                        m_SkipBtnDisplayTimer = 0f;

                        // スキップボタン非表示に戻す
                        SetEnableSkipButton(false);
                    }
                }
            }

            // 端末バックキー更新
            UpdateAndroidBackKey();
        }

        void OnDestroy()
        {
            Destroy();
        }

        /// <summary>
        /// In Tap mode, any tap on this UI can show the skip button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // スキップボタン表示更新
            CheckEnableSkipButtonOnTap();
        }

        /// <summary>
        /// タップしたときにスキップボタン表示
        /// </summary>
        /// <returns></returns>
        private bool CheckEnableSkipButtonOnTap()
        {
            // 動画操作無効中or非タップスキップモードならreturn
            if (!m_IsEnableInput || m_SkipMode != eSkipMode.Tap)
            {
                // Disabled input, as while the confirmation window is open, or any mode other than
                // Tap leaves the button alone.
                return false;
            }

            // スキップボタン非表示中なら
            if (!m_SkipButton.gameObject.activeSelf)
            {
                // タイマー設定
                m_SkipBtnDisplayTimer = SKIP_BTN_DISPLAY_SEC_ON_TAP;

                // スキップボタンを表示させる
                SetEnableSkipButton(true);

                // Returning true tells UpdateAndroidBackKey that this press was used to show the
                // button; an already visible button returns false.
                return true;
            }
            return false;
        }

        /// <summary>
        /// スキップモードを設定する
        /// </summary>
        /// <param name="mode"></param>
        public void SetSkipMode(eSkipMode mode)
        {
            m_SkipMode = mode;

            switch (m_SkipMode)
            {
                case eSkipMode.Disable: // 無効
                    SetEnableSkipButton(false);
                    break;

                case eSkipMode.Always:  // 常時表示
                    SetEnableSkipButton(true);
                    break;
                    
                case eSkipMode.Tap:     // タップ時のみ
                    // Re-arms the countdown in case an earlier confirmation window had frozen it.
                    m_IsSkipBtnDisplayTimerUpdate = true;
                    SetEnableSkipButton(false);
                    break;
            }
        }

        public void SetConfirmSkip(Action onConfirmSkip)
        {
            OnConfirmSkip = onConfirmSkip;
        }

        public void SetExecSkip(Action onExecSkip)
        {
            OnExecSkip = onExecSkip;
        }

        public void EnableInput(bool flag)
        {
            m_IsEnableInput = flag;
        }

        public void SetEnableSkipButton(bool flg)
        {
            m_SkipButton.gameObject.SetActive(flg);
        }

        public void OpenSkipWindow()
        {
            // The confirm handler runs before the movie is paused and the window opens.
            Action_Ext.Call(OnConfirmSkip);

            if (m_MovieCanvas != null)
            {
                m_MovieCanvas.Pause();
            }

            // 入力を無効
            EnableInput(false);

            // スキップボタン表示タイマーを停止
            m_IsSkipBtnDisplayTimerUpdate = false;

            // ボタンのテキスト設定
            GameSystem.Inst.CmnMsgWindow.ChangeYesButtonText(
                GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.MovieSkipYes));
            GameSystem.Inst.CmnMsgWindow.ChangeNoButtonText(
                GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.MovieSkipNo));
            // The button labels are changed before Open so that the window shows the skip wording.
            GameSystem.Inst.CmnMsgWindow.Open(
                CommonMessageWindow.eType.YES_NO, 
                eText_MessageDB.MovieSkipTitle,
                eText_MessageDB.MovieSkip,
                OnConfirmSkipWindow);
        }

        private void OnConfirmSkipWindow(int answer)
        {
            // Answer 0 means yes; any other value is handled as no.
            if (answer == 0) // はい
            {
                Action_Ext.Call(OnExecSkip);
            }
            else // いいえ
            {
                if (m_MovieCanvas != null)
                {
                    m_MovieCanvas.Resume();
                }

                // 入力を有効に
                EnableInput(true);

                // スキップボタン表示タイマーを再開
                m_IsSkipBtnDisplayTimerUpdate = true;
            }
        }

        /// <summary>
        /// Because of &amp;&amp;, the tap check runs only on a back-key press; if that press shows
        /// the button, it is consumed and not passed on to the skip button's back-key handling.
        /// </summary>
        private void UpdateAndroidBackKey()
        {
            // Androidの端末バックキー押してタップ反応が発生したら
            if (UIUtility.GetInputAndroidBackKey() && CheckEnableSkipButtonOnTap())
            {
                return; // スキップボタンを消す動作として割り当てておく
            }

            // スキップボタンのバックキー処理
            if (m_SkipMode != eSkipMode.Disable)
            {
                // In Always or Tap mode, the back key is passed to UIUtility together with the
                // skip button.
                UIUtility.UpdateAndroidBackKey(m_SkipButton);
            }
        }
    }
}
