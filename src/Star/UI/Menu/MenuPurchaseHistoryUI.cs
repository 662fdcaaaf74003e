/*
 * Shows the player's purchase history and gem balances in the menu, using the same
 * Hide/In/Idle/Out/End cycle as the other menu screens. Setup stores the GameObject that
 * ChangeStep shows and hides, fills the three gem labels and turns each purchase log into a scroll
 * row. PlayIn moves to In and starts every animation, and Update moves to Idle once they have all
 * ended; input is enabled only in Idle. PlayOut, or either button callback, moves to Out, and
 * Update moves to End once the animations and the main group transition have finished, which is
 * what IsMenuEnd reports.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// 購入履歴
    /// </summary>
    public class MenuPurchaseHistoryUI : MenuUIBase
    {

        /// <summary>
        /// アニメーションリスト
        /// </summary>
        [SerializeField]
        private AnimUIPlayer[] m_AnimList = null;

        [SerializeField]
        private UIGroup m_MainGroup = null;

        [SerializeField]
        private TextField m_PaidGemField = null;
        [SerializeField]
        private TextField m_FreeGemField = null;
        [SerializeField]
        private TextField m_AllGemField = null;
        /// <summary>
        /// スクロール
        /// </summary>
        [SerializeField]
        private ScrollViewBase m_Scroll = null;
        /// <summary>
        /// Setup only appends to this list, and nothing in this class clears it.
        /// </summary>
        private List<MenuPurchaseItemData> m_DataList = new List<MenuPurchaseItemData>();


        /// <summary>
        /// ステップ
        /// </summary>
        private eStep m_Step;



        /// <summary>
        /// ステップ
        /// </summary>
        private enum eStep
        {
            Hide = 0,   // 非表示
            In,         // トランジション開始
            Idle,       // 待機
            Out,        // アウトトランジション開始
            /// <summary>
            /// End only disables input and leaves the GameObject active.
            /// </summary>
            End         // 終了 ( この状態の時にUI群を破棄して良い )
        }
        /// <summary>
        /// 起動
        /// </summary>
        private void Start()
        {

        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup()
        {
            // ChangeStep calls SetActive on m_GameObject, and this class assigns it only here.
            m_GameObject = gameObject;
            //購入履歴セットアップ
            m_Scroll.Setup();

            long gemvalue = GameSystem.Inst.UserDataMng.UserData.Gem;
            // Logs are read from the store manager, and the loop further down turns the resulting
            // list into rows.
            List<StoreManager.PurchaseLog> PurchaseLogList = GameSystem.Inst.StoreMng.GetPurchaseLogs();
            if (PurchaseLogList != null && PurchaseLogList.Count > 0)
            {

            }
            else
            {
                List<StoreManager.PurchaseLog> history = GameSystem.Inst.StoreMng.GetPurchaseLogs();
                for (int i = 0; i < history.Count; i++)
                {
                    PurchaseLogList.Add(
                        new StoreManager.PurchaseLog
                        {
                            m_Name = history[i].m_Name,
                            m_Date = history[i].m_Date,
                            m_Price = history[i].m_Price
                        }
                    );
                }
            }

            // The paid, free and total labels come from UnlimitedGem, LimitedGem and Gem, each
            // formatted by the same helper with its second argument true.
            m_PaidGemField.SetValue(UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.UnlimitedGem, true));
            m_FreeGemField.SetValue(UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.LimitedGem, true));
            m_AllGemField.SetValue(UIUtility.GemValueToString(GameSystem.Inst.UserDataMng.UserData.Gem, true));

            // Each log becomes one MenuPurchaseItemData, which is kept in m_DataList and added to
            // the scroll in the order the list holds. An empty list leaves the scroll with no
            // rows.
            for (int i = 0; i < PurchaseLogList.Count; i++)
            {
                MenuPurchaseItemData data = new MenuPurchaseItemData(PurchaseLogList[i]);
                m_DataList.Add(data);
                m_Scroll.AddItem(data);
            }

            m_Scroll.Refresh();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;
                case eStep.In:
                    {
                        // In ends on the animations alone, because the main group's Open
                        // transition is not checked here as it is in Out. With an empty m_AnimList
                        // isInEnd stays true, so the step becomes Idle on the first Update.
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

                        // End needs both checks to pass. For example, if every animation has ended
                        // but IsPlayingInOut is still true, the step stays Out and is checked
                        // again on the next frame.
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
        /// Sets the step and applies its side effects at once. Every step except Idle disables
        /// input, and only Hide deactivates the object; Unity does not call Update on an inactive
        /// object until it is reactivated.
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
            // The step changes before the animations start, so input is already off while they
            // play.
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
        /// 決定ボタン押下時.
        /// </summary>
        public void OnDecideButtonCallBack()
        {
            // Decide and back both only start the out transition.
            PlayOut();
        }

        /// <summary>
        /// 戻るボタン押下時.
        /// </summary>
        public void OnBackButtonCallBack()
        {
            PlayOut();
        }

        /// <summary>
        /// 越えきん押し
        /// </summary>
        public void OnClickAllButtonCallBack()
        {
        }

        /// <summary>
        /// トグル押し
        /// </summary>
        public void OnClickToggleButtonCallBack()
        {
            m_Scroll.ForceApply();
        }

    }
}
