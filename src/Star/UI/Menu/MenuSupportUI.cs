/*
 * Menu page of support links that uses the same Hide/In/Idle/Out/End cycle as the other menu
 * screens. PlayIn disables input and starts the animations, Update enables input once every
 * animation has ended, and PlayOut runs until both the animations and the main group transition
 * finish, which IsMenuEnd reports. Button presses arrive through OnSelectButtonCallBack as integer
 * ids. One id is forwarded to the m_OnClickPurchaseHistory delegate; every other id is looked up
 * as an address and opened with Application.OpenURL. Setup only stores the GameObject that
 * ChangeStep shows and hides.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// 資料用UI.
    /// </summary>
    public class MenuSupportUI : MenuUIBase
    {

        /// <summary>
        /// アニメーションリスト
        /// </summary>
        [SerializeField]
        private AnimUIPlayer[] m_AnimList = null;

        [SerializeField]
        private UIGroup m_MainGroup = null;

        /// <summary>
        /// ステップ
        /// </summary>
        private eStep m_Step;

        /// <summary>
        /// Assigned from outside this class, which only invokes it through Action_Ext.Call when id
        /// 1004 is selected.
        /// </summary>
        public System.Action m_OnClickPurchaseHistory = null;

        /// <summary>
        /// ステップ
        /// </summary>
        private enum eStep
        {
            Hide = 0,   // 非表示
            In,         // トランジション開始
            Idle,       // 待機
            Out,        // アウトトランジション開始
            End         // 終了 ( この状態の時にUI群を破棄して良い )
        }

        public void Setup()
        {
            m_GameObject = gameObject;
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

                        // An empty m_AnimList counts as finished, so the step reaches Idle on the
                        // first Update after PlayIn.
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

                        // Out reaches End only on a frame where no animation is still running and
                        // IsPlayingInOut is false.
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
        /// 戻るボタン押下時.
        /// </summary>
        public void OnBackButtonCallBack()
        {
        }

        public void OnSelectButtonCallBack(int fbutton)
        {
            // This id skips the address lookup and returns before any URL is built.
            if (fbutton == 1004)
            {
                OnClickPurchaseHistory();
                return;
            }

            // Every other id gets its address from WebDataListUtil. For 1001 that address is used
            // as a format string filled with MyCode; for example, a pattern "X{0}" with code
            // "AB12" becomes "XAB12".
            string url = WebDataListUtil.GetIDToAdress(fbutton);
            //ゲームコードとして加工しかえす必要があるフィールド

            if (fbutton == 1001)
            {
                url = string.Format(url, GameSystem.Inst.UserDataMng.UserData.MyCode);
            }


            // The menu stays in its current step after the address is opened.
            Application.OpenURL(url);
        }

        public void OnClickPurchaseHistory()
        {   
            Action_Ext.Call(m_OnClickPurchaseHistory);
        }
    }
}
