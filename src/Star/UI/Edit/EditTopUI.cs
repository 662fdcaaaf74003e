/*
 * Shows the edit top menu, animates it in and out, and records which menu button the user chose.
 * Setup refreshes the master illustration, sets the global back button and applies a vertical
 * scroll position. PlayIn starts the animations, and Update moves from In to Idle once every
 * animation player reports IsEnd. Clicking a button closes the scene info window, stores the
 * button as an eButton and starts PlayOut. IsMenuEnd turns true once the players have ended and
 * the main group has stopped playing.
 */
using UnityEngine;
using UnityEngine.UI;
using Star.UI.Global;

namespace Star.UI.Edit
{
    public class EditTopUI : MenuUIBase
    {
        /// <summary>
        /// Button IDs from OnClickButtonCallBack map by value, from 0 for PartyEdit up to 6 for
        /// CharaView. None (-1) means nothing has been chosen.
        /// </summary>
        public enum eButton
        {
            None = -1,				// 未設定
            PartyEdit,
            SupportPartyEdit,
            MasterEquip,
            Upgrade,				// パワーアップ
            LimitBreak,				// 限界突破
            Evolution,				// 進化
            CharaView,				// キャラビュー
        }

        private enum eStep
        {
            Hide = 0,
            In,
            Idle,
            Out,
            End,
        }

        /// <summary>
        /// Current step. ChangeStep is the only place that writes it.
        /// </summary>
        private eStep m_Step;

        #region inspector settings
        /// <summary>
        /// Animation players polled by Update. Both In and Out wait until every one of them reports
        /// IsEnd.
        /// </summary>
        [SerializeField]
        private AnimUIPlayer[] m_AnimList;

        /// <summary>
        /// Opened by PlayIn and closed by PlayOut. Only the Out step waits for it to stop playing.
        /// </summary>
        [SerializeField]
        private UIGroup m_MainGroup;

        [SerializeField]
        private CategorySelectMenu m_MenuScroll;

        [SerializeField]
        private MasterIllust m_MasterIllust;

        #endregion


        /// <summary>
        /// Stays None until a button is clicked.
        /// </summary>
        private eButton m_SelectButton = eButton.None;
        public eButton SelectButton { get { return m_SelectButton; } }

        /// <summary>
        /// Assigns m_GameObject, the object that ChangeStep activates and deactivates, so it should
        /// run before PlayIn. scrollValue is applied as the menu's vertical normalized position,
        /// the same quantity that GetScrollValue reads.
        /// </summary>
        public void Setup(float scrollValue)
        {
            // 立ち絵更新
            m_MasterIllust.ApplyCurrentEquip();

            m_GameObject = this.gameObject;

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(GlobalSceneInfoWindow.eBackButtonIconType.Home);

            m_MenuScroll.SetVerticalNormalizedPosition(scrollValue);
        }

        public float GetScrollValue()
        {
            return m_MenuScroll.GetVerticalNormalizedPosition();
        }

        void Update()
        {
            switch (m_Step)
            {
                // 非表示
                case eStep.Hide:
                    {
                    }
                    break;

                // PlayIn開始～再生完了
                case eStep.In:
                    {
                        // 全てのアニメーションが終了している？
                        bool isEndAll = true;
                        // Breaks at the first player that has not ended. m_MainGroup is not
                        // checked here, so Idle can begin while its open animation still runs.
                        for (int i = 0; i < m_AnimList.Length; i++)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                // IsEndがtrueでなかったら
                                isEndAll = false;

                                break;
                            }
                        }

                        // 全てのアニメーションが終了していたら先に進む
                        if (isEndAll)
                        {
                            this.ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                // 表示中
                case eStep.Idle:
                    {
                    }
                    break;

                // PlayOut開始～再生完了
                case eStep.Out:
                    {
                        // 全てのアニメーションが終了している？
                        bool isEndAll = true;
                        for (int i = 0; i < m_AnimList.Length; i++)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                // IsEndがtrueでなかったら
                                isEndAll = false;

                                break;
                            }
                        }
                        // Unlike the In step, the outro also waits for the main group's close
                        // animation to stop.
                        if (m_MainGroup.IsPlayingInOut)
                        {
                            isEndAll = false;
                        }

                        // 全てのアニメーションが終了していたら先に進む
                        if (isEndAll)
                        {
                            this.ChangeStep(eStep.End);
                        }
                    }
                    break;

                // 終了
                case eStep.End:
                    {
                    }
                    break;
            }
        }

        private void ChangeStep(eStep step)
        {
            m_Step = step;

            // Only Idle enables input, and only Hide deactivates the object. End leaves the object
            // active with input off.
            switch (m_Step)
            {
                // 非表示
                case eStep.Hide:
                    {
                        this.SetEnableInput(false);
                        m_GameObject.SetActive(false);
                    }
                    break;

                // In開始
                case eStep.In:
                    {
                        m_GameObject.SetActive(true);
                        this.SetEnableInput(false);
                    }
                    break;

                // 表示中
                case eStep.Idle:
                    {
                        m_GameObject.SetActive(true);
                        this.SetEnableInput(true);
                    }
                    break;

                // Out開始
                case eStep.Out:
                    {
                        m_GameObject.SetActive(true);
                        this.SetEnableInput(false);
                    }
                    break;

                // 終了
                case eStep.End:
                    {
                        this.SetEnableInput(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// UIの開始演出を再生.
        /// </summary>
        override public void PlayIn()
        {
            // 初期化
            this.ChangeStep(eStep.In);

            // アニメーション再生開始
            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayIn();
            }
            m_MainGroup.Open();
        }

        /// <summary>
        /// UIの終了演出を再生.
        /// </summary>
        override public void PlayOut()
        {
            // 初期化
            this.ChangeStep(eStep.Out);

            // アニメーション再生開始
            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayOut();
            }
            m_MainGroup.Close();
        }

        /// <summary>
        /// UIの開始演出、終了演出が完了したか調べる.
        /// </summary>
        override public bool IsMenuEnd()
        {
            return (m_Step == eStep.End);
        }

        public void OnClickButtonCallBack(int buttonId)
        {
            // シーン上部ウインドウ閉じる
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.CloseSceneInfo();

            // The int is cast without a range check. For example, 3 becomes Upgrade, and a value
            // outside -1..6 is kept as an unnamed eButton.
            m_SelectButton = (eButton)buttonId;

            // The choice is stored before PlayOut, so it is already final when IsMenuEnd turns
            // true.
            this.PlayOut();
        }
    }

}
