/*
 * Top menu page that records which entry the player picked, then either closes itself or asks for
 * confirmation first. It uses the same Hide/In/Idle/Out/End cycle as the other menu screens.
 * PlayIn locks input and starts the animations, Update enables input once they end, and PlayOut
 * runs until both the animations and the main group transition finish. At that point IsMenuEnd
 * returns true and SelectButton still holds the entry that caused it. Site, Twitter, Ask and Title
 * open a yes/no window whose answer comes back through OnConfirmTransit; every other entry starts
 * PlayOut at once.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Star.UI.Menu
{
    /// <summary>
    /// メニュートップUI.
    /// </summary>
    public class MenuTopUI : MenuUIBase
    {

        // ステップ
        private enum eStep
        {
            Hide = 0,   // 非表示
            In,         // トランジション開始
            Idle,       // 待機
            Out,        // アウトトランジション開始
            End         // 終了 ( この状態の時にUI群を破棄して良い )
        }

        /// <summary>
        /// Button ids map onto these values by cast, counting from 0: UserInfomation is 0, Ask 6,
        /// Site 7, Twitter 8, Title 9 and Library 11. None (-1) means nothing is chosen.
        /// </summary>
        public enum eButton
        {
            None = -1,
            UserInfomation,
            Purchase,
            Friend,
            Help,
            Option,
            Notification,
            Ask,
            Site,
            Twitter,
            Title,
            PlayerMoveConfiguration,
            Library,
        }



        /// <summary>
        /// アニメーションリスト
        /// </summary>
        [SerializeField]
        private AnimUIPlayer[] m_AnimList = null;

        [SerializeField]
        private UIGroup m_MainGroup = null;

        /// <summary>
        /// Initialized to Hide explicitly, which is also the enum's zero value.
        /// </summary>
        private eStep m_Step = eStep.Hide;

        /// <summary>
        /// Holds the last pressed entry. OnConfirmTransit reads it to know what a confirmation was
        /// for, and resets it to None when the answer is not 0.
        /// </summary>
        private MenuTopUI.eButton m_SelectButton = eButton.None;

        public eButton SelectButton { get { return m_SelectButton; } }

        public void Setup()
        {
            m_GameObject = gameObject;
            // Each Setup switches the shared back button to the Home icon.
            GameSystem.Inst.GlobalUI.SetBackButtonIconType(Global.GlobalSceneInfoWindow.eBackButtonIconType.Home);
        }

        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;
                case eStep.In:
                    {
                        bool isInEnd = true;

                        // アニメーション中である
                        for (int i = 0; i < m_AnimList.Length; i++)
                        {
                            if (m_AnimList[i].IsEnd == false)
                            {
                                isInEnd = false;
                                break;
                            }
                        }

                        // An empty m_AnimList counts as finished, so Idle is reached on the first
                        // Update after PlayIn.
                        if (isInEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;
                case eStep.Idle:

                    break;
                case eStep.Out:
                    {
                        bool isOutEnd = true;

                        // アニメーション中である
                        for (int i = 0; i < m_AnimList.Length; i++)
                        {
                            if (m_AnimList[i].IsEnd == false)
                            {
                                isOutEnd = false;
                                break;
                            }
                        }

                        // UIGroupのトランジション再生中.
                        if (m_MainGroup.IsPlayingInOut == true)
                        {
                            isOutEnd = false;
                        }

                        // End is reached only when no animation is running and the main group has
                        // finished its transition.
                        if (isOutEnd)
                        {
                            ChangeStep(eStep.End);
                        }
                    }
                    break;
                case eStep.End:
                    break;
            }
        }

        /// <summary>
        /// Only Idle enables input, and Hide is the only step that deactivates the object.
        /// </summary>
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

                        // 操作無効.
                        SetEnableInput(false);
                    }
                    break;
                case eStep.Idle:
                    {
                        m_GameObject.SetActive(true);

                        // 操作有効.
                        SetEnableInput(true);
                    }
                    break;
                case eStep.Out:
                    {
                        m_GameObject.SetActive(true);

                        // 操作無効.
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

        //開く
        public override void PlayIn()
        {
            ChangeStep(eStep.In);

            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayIn();
            }

            // UIGroupトランジションイン再生.
            m_MainGroup.Open();
        }

        //閉じる
        public override void PlayOut()
        {
            ChangeStep(eStep.Out);

            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayOut();
            }

            // UIGroupトランジションアウト再生.
            m_MainGroup.Close();
        }

        public override bool IsMenuEnd()
        {
            return this.m_Step == eStep.End;
        }

        /// <summary>
        /// ボタン押下時.
        /// </summary>
        public void OnClickButtonCallBack(int buttonId)
        {
            // The cast is unchecked, so an id outside the enum, such as 42, still falls to the
            // default branch and closes the menu.
            m_SelectButton = (eButton)buttonId;

            switch (m_SelectButton)
            {
                // These four entries leave the menu in Idle and only open a yes/no window; the
                // actual action waits for OnConfirmTransit.
                case eButton.Site:
                    {
                        GameSystem.Inst.CmnMsgWindow.Open(
                            CommonMessageWindow.eType.YES_NO, eText_MessageDB.MenuOpenWebTitle, eText_MessageDB.MenuOpenWeb,OnConfirmTransit);
                    }
                    break;
                case eButton.Twitter:
                    {
                        GameSystem.Inst.CmnMsgWindow.Open(
                            CommonMessageWindow.eType.YES_NO, eText_MessageDB.MenuOpenWebTitle, eText_MessageDB.MenuOpenWeb, OnConfirmTransit);
                    }
                    break;
                case eButton.Title:
                    {
                        GameSystem.Inst.CmnMsgWindow.Open(
                            CommonMessageWindow.eType.YES_NO, eText_MessageDB.MenuGotoTitleTitle, eText_MessageDB.MenuGotoTitle, OnConfirmTransit);
                    }
                    break;
                case eButton.Ask:
                    {
                        GameSystem.Inst.CmnMsgWindow.Open(
                            CommonMessageWindow.eType.YES_NO, eText_MessageDB.MenuOpenWebTitle, eText_MessageDB.MenuOpenWeb, OnConfirmTransit);
                    }
                    break;
                default:
                    // Every other entry closes the scene info window first, except Option, Help,
                    // Notification and PlayerMoveConfiguration, which keep it open. PlayOut runs
                    // in both cases.
                    if (m_SelectButton != eButton.Option && m_SelectButton != eButton.Help && m_SelectButton != eButton.Notification && m_SelectButton != eButton.PlayerMoveConfiguration)
                    {
                        GameSystem.Inst.GlobalUI.CloseSceneInfo();
                    }
                    PlayOut();
                    break;
            }

        }

        public void OnConfirmTransit(int btn)
        {
            // Only an answer of 0 carries out the stored action; any other value sets the
            // selection back to None.
            if (btn == 0)
            {
                switch (m_SelectButton)
                {
                    // Site and Twitter open the fixed address ids 1007 and 1008, then stay in Idle
                    // with the selection still set.
                    case eButton.Site:
                        {
                            Application.OpenURL(WebDataListUtil.GetIDToAdress(1007));
                            break;
                        }
                    case eButton.Twitter:
                        {
                            Application.OpenURL(WebDataListUtil.GetIDToAdress(1008));
                            break;
                        }
                    case eButton.Ask:
                        // Ask builds its address the same way as the support page: the pattern for
                        // id 1001 filled with the player's MyCode.
                        string url = WebDataListUtil.GetIDToAdress(1001);
                        url = string.Format(url, GameSystem.Inst.UserDataMng.UserData.MyCode);

                        Application.OpenURL(url);
                        break;

                    case eButton.Title:
                        // Title is the only confirmed entry that closes this menu, so SelectButton
                        // reads Title once the menu ends.
                        PlayOut();
                        break;
                }
            }
            else
            {
                m_SelectButton = eButton.None;
            }
        }
    }
}
