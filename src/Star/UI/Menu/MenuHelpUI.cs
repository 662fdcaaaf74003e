/*
 * Shows the help page in a web view group under a step machine. PlayIn starts the animations and
 * opens the web view at an address looked up by ID. Update moves to Idle when the animations end,
 * and to End once both the animations and the web view's close have finished. While in Idle it
 * polls the Android back key through the back button, and the back button callback calls PlayOut.
 * Setup only caches the GameObject, so the menu appears only when the owner calls PlayIn, and
 * IsMenuEnd turns true only in End.
 */
using UnityEngine;

namespace Star.UI.Menu
{
    /// <summary>
    /// MenuUI
    /// </summary>
    public class MenuHelpUI : MenuUIBase
    {
        // ステップ.
        enum eStep
        {
            Hide = 0,
            In,
            Idle,
            Out,
            End
        }

        //=========================
        //    MonoBehaviour
        //      
        //=========================

        [SerializeField]
        private AnimUIPlayer[] m_AnimList = null;

        [SerializeField]
        private WebViewGroup m_WebViewGroup = null;

        /// <summary>
        /// Passed to UIUtility.UpdateAndroidBackKey every frame while in Idle.
        /// </summary>
        [SerializeField]
        private CustomButton m_BackButton = null;

        /// <summary>
        /// Starts at Hide, the enum's zero value, so Update does nothing until PlayIn.
        /// </summary>
        private eStep m_Step;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup()
        {
            m_GameObject = gameObject;
        }

        /// <summary>
        /// 戻るボタンコールバック
        /// </summary>
        /// <param name="flg">ちゃんと明度が下がったらtrue</param>
        private void CallbackBackButton(bool flg)
        {
            // The flag is ignored; every call starts the out-transition.
            OnBackButtonCallBack();
        }

        /// <summary>
        /// 終了したらtrue.
        /// </summary>
        /// <returns>終了したか.</returns>
        public override bool IsMenuEnd()
        {
            return (m_Step == eStep.End);
        }

        //=========================
        //    MonoBehaviour.
        //=========================

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;

                case eStep.In:
                    {
                        bool isEnd = true;
                        // With no animations, In ends on the first Update.
                        for (int i = 0; i < m_AnimList.Length; ++i)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                isEnd = false;
                                break;
                            }
                        }

                        if (isEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }

                    }
                    break;

                case eStep.Idle:

                    // Back key polling runs only in Idle, so it is skipped during the in and out
                    // transitions.
                    UpdateAndroidBackKey();

                    break;

                case eStep.Out:
                    {
                        bool isEnd = true;

                        for (int i = 0; i < m_AnimList.Length; ++i)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                isEnd = false;
                                break;
                            }
                        }
                        // End also waits for the web view group's close to finish.
                        if (m_WebViewGroup.IsPlayingInOut)
                        {
                            isEnd = false;
                        }

                        if (isEnd)
                        {
                            ChangeStep(eStep.End);
                        }
                    }
                    break;

                case eStep.End:
                    break;
            }
        }

        //=========================
        //    private func.
        //=========================

        /// <summary>
        /// 状態遷移.
        /// </summary>
        private void ChangeStep(eStep step)
        {
            m_Step = step;

            switch (m_Step)
            {
                case eStep.Hide:
                    SetEnableInput(false);
                    // Only Hide deactivates the object; End keeps it active.
                    m_GameObject.SetActive(false);
                    break;

                case eStep.In:
                    m_GameObject.SetActive(true);
                    SetEnableInput(false);
                    break;

                case eStep.Idle:
                    m_GameObject.SetActive(true);
                    SetEnableInput(true);
                    break;

                case eStep.Out:
                    m_GameObject.SetActive(true);
                    SetEnableInput(false);
                    break;

                case eStep.End:
                    SetEnableInput(false);
                    break;
            }
        }

        /// <summary>
        /// 開始
        /// </summary>
        public override void PlayIn()
        {
            ChangeStep(eStep.In);

            for (int i = 0; i < m_AnimList.Length; ++i)
            {
                m_AnimList[i].PlayIn();
            }

            // The page address comes from WebDataListUtil by a fixed ID, and the web view opens
            // alongside the animations.
            m_WebViewGroup.Open(WebDataListUtil.GetIDToAdress( 1009 ) );
        }

        /// <summary>
        /// 終了
        /// </summary>
        public override void PlayOut()
        {
            ChangeStep(eStep.Out);
            for (int i = 0; i < m_AnimList.Length; ++i)
            {
                m_AnimList[i].PlayOut();
            }
            m_WebViewGroup.Close();
        }

        /// <summary>
        /// 戻るボタンが押された時の処理
        /// </summary>
        public void OnBackButtonCallBack()
        {
            // Moving to Out disables input and stops back key polling until End.
            PlayOut();
        }

        // Android の端末の戻るボタンの処理
        private void UpdateAndroidBackKey()
        {
            UIUtility.UpdateAndroidBackKey(m_BackButton);
        }
    }
}
