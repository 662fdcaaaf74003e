/*
 * Lets the player switch push-notification categories on and off. Setup first snapshots the
 * controller's flags with Save. It then builds an "All" entry bound to m_AllItem, plus one scroll
 * row for each ePush from InfoFromMng up to Num, and lists them all in m_DataList with "All" at
 * index 0. Every toggle goes through OnClickToggleButtonCallBack, which writes the flag to
 * NotificationController at once. For the "All" switch it also sets every other row's flag and
 * interactability to match. The back button restores the snapshot before playing out, and the
 * decide button only raises OnClickDecideButton.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star.UI.Menu
{
    /// <summary>
    /// メニュー: Notification画面
    /// 
    /// 各プッシュ通知のボタンです
    /// </summary>
    public class MenuNotificationUI : MenuUIBase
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

        public enum eNotice
        {
            All,    // 全部
            Info,   // 運営の通知
            Stamina,// 行動力全回復通知
            Num,
        }

        //=============================================
        // Inspector
        //=============================================
        [SerializeField] AnimUIPlayer[] m_AnimList = null;     // アニメリスト
        [SerializeField] UIGroup m_MainGroup = null;    // インアウト制御
        [SerializeField] ScrollViewBase m_Scroll = null;
        [SerializeField] MenuNoticeItem m_AllItem = null;

        //=============================================
        // Private
        //=============================================
        private eStep m_Step = eStep.Hide;                                      // ステップ
        /// <summary>
        /// Index 0 holds the "All" entry. The scroll rows follow in ePush order, starting at
        /// InfoFromMng.
        /// </summary>
        private List<MenuNoticeItemData> m_DataList = new List<MenuNoticeItemData>();

        //=============================================
        // public method
        //=============================================

        public event System.Action OnClickDecideButton;

        /// <summary>
        /// セットアップ.
        /// </summary>
        public void Setup()
        {
            m_GameObject = this.gameObject;

            m_Scroll.Setup();

            GameSystem game = GameSystem.Inst;

            //一旦セーブする
            game.NotificationCtrl.Save();
            // Read once. It sets the "All" toggle and also each row's interactable state, so with
            // "All" off every row starts locked.
            bool allFlag = game.NotificationCtrl.GetPushFlag(NotificationController.ePush.ForUIFlag);
            //  Allのデータを登録
            {
                // The "All" switch uses ForUIFlag as its push key, which is how the toggle handler
                // tells it apart.
                MenuNoticeItemData data = new MenuNoticeItemData(
                    NotificationController.ePush.ForUIFlag,
                    game.DbMng.GetTextCommon(eText_CommonDB.MenuNotificationAll),
                    allFlag,
                    true
                    );
                data.OnSwitch += OnClickToggleButtonCallBack;
                // The "All" item is not in the scroll view, so it gets its data and draws itself
                // here.
                m_AllItem.SetItemData(data);
                m_AllItem.Apply();
                m_DataList.Add(data);
            }
            // データの数だけスクロールのパラメータを作る
            for (NotificationController.ePush push= NotificationController.ePush.InfoFromMng; push < NotificationController.ePush.Num; push++)
            {
                // Each row starts from the controller's current flag for its push kind.
                bool flag = game.NotificationCtrl.GetPushFlag(push);
                // The row for push value p uses text MenuNotificationInfo - 1 + p. This assumes
                // the text ids run in the same order as ePush, so p = 1 gets MenuNotificationInfo
                // and p = 2 the following text.
                MenuNoticeItemData data = new MenuNoticeItemData(
                    push,//eText_CommonDb番号と合わせている
                    game.DbMng.GetTextCommon((eText_CommonDB)((int)(eText_CommonDB.MenuNotificationInfo) - 1 + (int)push)),
                    flag,
                    allFlag
                    );

                // The row is added to m_DataList before subscribing, keeping its position aligned
                // with the scroll order.
                m_DataList.Add(data);
                data.OnSwitch += OnClickToggleButtonCallBack;
                m_Scroll.AddItem(data);
            }

            // データ反映.
            m_Scroll.Refresh();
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

                        if (m_MainGroup.IsPlayingInOut)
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

            m_MainGroup.Open();
        }

        /// <summary>
        /// アウトアニメーション開始.
        /// </summary>
        public override void PlayOut()
        {
            // ステップ初期化.
            ChangeStep(eStep.Out);

            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayOut();
            }

            m_MainGroup.Close();
        }

        /// <summary>
        /// アウトアニメーションが終了したか
        /// </summary>
        /// <returns></returns>
        public override bool IsMenuEnd()
        {
            return (m_Step == eStep.End);
        }

        /// <summary>
        /// Only the event is raised here. The flags were already written to the controller as each
        /// toggle changed.
        /// </summary>
        public void OnDecideButtonCallBack()
        {
            Action_Ext.Call(OnClickDecideButton);
        }


        // 戻るボタン
        public void OnBackButtonCallBack()
        {
            // 保持してある状態に戻す
            SingletonMonoBehaviour<GameSystem>.Inst.NotificationCtrl.RestoreFromSave();

            // The snapshot taken in Setup is restored first, so every toggle changed on this
            // screen is undone before the out transition.
            PlayOut();
        }

        //通知設定ボタンを押したら
        public void OnClickToggleButtonCallBack(NotificationController.ePush push, bool flg)
        {
            // Flags reach the controller immediately. Only RestoreFromSave in the back handler
            // reverts them.
            GameSystem game = SingletonMonoBehaviour<GameSystem>.Inst;
            //全通知設定は特殊な動き
            if (push == NotificationController.ePush.ForUIFlag)
            {
                if (flg == true)
                {
                    game.NotificationCtrl.SetPushFlag(NotificationController.ePush.ForUIFlag, true);
                    // The loop starts at 1 to skip the "All" entry and casts each list position to
                    // ePush. This relies on position i matching ePush value i, which holds when
                    // InfoFromMng has value 1.
                    for (int i = 1; i < m_DataList.Count; i++)
                    {
                        m_DataList[i].m_Flag = true;
                        // Turning "All" on unlocks every row and sets it on. Turning it off,
                        // below, sets every row off and locks it.
                        m_DataList[i].m_Interactable = true;
                        game.NotificationCtrl.SetPushFlag((NotificationController.ePush)i, true);
                    }
                }
                else
                {
                    game.NotificationCtrl.SetPushFlag(NotificationController.ePush.ForUIFlag, false);
                    for (int i = 1; i < m_DataList.Count; i++)
                    {
                        m_DataList[i].m_Flag = false;
                        m_DataList[i].m_Interactable = false;
                        game.NotificationCtrl.SetPushFlag((NotificationController.ePush)i, false);
                    }
                }
                // The "All" item sits outside the scroll view and needs its own Apply; ForceApply
                // redraws the rows.
                m_AllItem.Apply();
                m_Scroll.ForceApply();
            }
            else
            {
                // The row's m_Flag was already updated by the item, so only the controller needs
                // writing.
                game.NotificationCtrl.SetPushFlag(push, flg);
                m_Scroll.ForceApply();
            }
        }
    }
}
