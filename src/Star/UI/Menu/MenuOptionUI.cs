/*
 * Shows the option menu and hosts an OptionWindow that acts as its in and out group. Setup
 * subscribes PlayOut to the window's OnEnd, so the window signalling its end starts this screen's
 * out transition. PlayIn starts the animations and opens the window. PlayOut starts the out
 * animations but does not close the window, and Update waits for both the animations and the
 * window's IsPlayingInOut before reaching End. Otherwise the step machine matches the other menus,
 * with input enabled only in Idle and IsMenuEnd reporting End.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// メニュー: オプション画面
    /// </summary>
    public class MenuOptionUI : MenuUIBase
    {
        //=============================================
        // 列挙型
        //=============================================
        private enum eStep
        {
            Hide = 0,               // 画面表示していない状態.
            In,                     // 演出込みのイン.
            Idle,                   // 更新.
            Out,                    // 演出込みのアウト.
            End,                    // 終了.
        }

        //=============================================
        // Inspector
        //=============================================
        [SerializeField] AnimUIPlayer[] m_AnimList = null;     // アニメリスト
        /// <summary>
        /// It plays the role that m_MainGroup has in the other menus: PlayIn opens it, and Update
        /// waits on its transition.
        /// </summary>
        [SerializeField] OptionWindow m_OptionGroup = null;    // インアウト制御

        //=============================================
        // Private
        //=============================================
        private eStep m_Step = eStep.Hide;                                      // ステップ

        //=============================================
        // public method
        //=============================================
        /// <summary>
        /// セットアップ.
        /// </summary>
        public void Setup()
        {
            m_GameObject = this.gameObject;

            GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;

            // バックボタンのアイコン
            gameSystem.GlobalUI.SetBackButtonIconType(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home);

            // Each Setup call adds PlayOut to OnEnd again, so Setup should run once per instance.
            m_OptionGroup.OnEnd += PlayOut;
        }

        /// <summary>
        /// 更新.
        /// </summary>
        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                    }
                    break;

                case eStep.In:
                    {
                        bool isEnd = true;
                        // In waits only for the animation list, not for the window's open
                        // transition.
                        for (int i = 0; i < m_AnimList.Length; i++)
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
                    break;

                case eStep.Out:
                    {
                        bool isEnd = true;
                        for (int i = 0; i < m_AnimList.Length; i++)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                isEnd = false;
                                break;
                            }
                        }

                        // Out is held back while the window is still playing a transition.
                        if (m_OptionGroup.IsPlayingInOut)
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
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// ステップを変更.
        /// </summary>
        /// <param name="step"></param>
        private void ChangeStep(eStep step)
        {
            m_Step = step;
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                        SetEnableInput(false);
                        m_GameObject.SetActive(false);
                    }
                    break;

                case eStep.In:
                    {
                        m_GameObject.SetActive(true);
                        SetEnableInput(false);
                    }
                    break;

                case eStep.Idle:
                    {
                        m_GameObject.SetActive(true);
                        SetEnableInput(true);
                    }
                    break;

                case eStep.Out:
                    {
                        m_GameObject.SetActive(true);
                        SetEnableInput(false);
                    }
                    break;

                case eStep.End:
                    {
                        SetEnableInput(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// インアニメーション開始.
        /// </summary>
        public override void PlayIn()
        {
            // ステップ初期化.
            ChangeStep(eStep.In);

            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayIn();
            }

            // The window is opened after ChangeStep, so input is already off while it animates.
            m_OptionGroup.Open();
        }

        /// <summary>
        /// アウトアニメーション開始.
        /// </summary>
        public override void PlayOut()
        {
            // ステップ初期化.
            ChangeStep(eStep.Out);

            // Unlike PlayIn, nothing here touches m_OptionGroup; Update still waits while its
            // IsPlayingInOut is true.
            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayOut();
            }
        }

        /// <summary>
        /// アウトアニメーションが終了したか
        /// </summary>
        /// <returns></returns>
        public override bool IsMenuEnd()
        {
            return (m_Step == eStep.End);
        }

        // ボタンを押した時
        public void OnBackButtonCallBack()
        {
        }

        // コピーボタンを押した時
        public void OnCopyButtonCallBack()
        {
        }
    }
}
