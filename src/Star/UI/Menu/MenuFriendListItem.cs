/*
 * Draws one friend row in a scroll view from its IFriendUIData and handles the row's buttons.
 * ApplyData fills in the texts, the leader icon and the visible button group, chosen by the data's
 * m_Select. A button press either acts at once (entering a room, viewing support characters) or
 * stores the action and asks for confirmation. After confirmation it sends the matching
 * FriendManager request, and on the response it passes the action to the data's callback so the
 * owning list can react.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// スクロールビュー用フレンドアイテム
    /// </summary>
    public class MenuFriendListItem : ScrollItemIcon
    {
        /// <summary>
        /// アクション
        /// </summary>
        public enum eAction
        {
            /// <summary>
            /// These values are the button numbers passed to OnCallbackButton, not indexes into
            /// m_ButtonGroup.
            /// </summary>
            None = -1, //!< アクションなし
            RoomIn = 0, //!< 部屋
            Support = 1, //!< サポート
            Terminate = 2, //!< フレンドから削除する
            Accept = 10, //!< 承認する
            Refuse = 11, //!< 拒否する
            Cancel = 20, //!< 取り消す
            Propose = 30, //!< フレンド申請する
        }

        [SerializeField]
        private Text m_UserName = null;

        [SerializeField]
        private Text m_Comment = null;

        [SerializeField]
        private Text m_Level = null;

        [SerializeField]
        private Text m_Login = null;

        [SerializeField]
        private PrefabCloner m_IconCloner = null;

        /// <summary>
        /// Indexed by IFriendUIData.eSelect values; only the group whose index equals m_Select is
        /// shown.
        /// </summary>
        [SerializeField]
        private GameObject[] m_ButtonGroup = null;

        //ボタンで設定したものを参照して遅延実行させる
        private eAction m_Select = eAction.None;

        //-----------------------------------------
        // セットアップ / 破棄
        //-----------------------------------------
        //初回のみ
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Public entry point for redrawing the row from the current m_Data.
        /// </summary>
        public void Apply()
        {
            this.ApplyData();
        }
        //タブ毎に変更する
        protected override void ApplyData()
        {
            // m_Data must be an IFriendUIData, or this cast throws.
            IFriendUIData wdata = ( IFriendUIData )m_Data;

            // ユーザー名
            if (m_UserName != null)
            {
                m_UserName.text = wdata.m_Name;
            }

            // コメント
            if (m_Comment != null)
            {
                m_Comment.text = wdata.m_Comment;
            }

            // レベル
            if (m_Level != null)
            {
                m_Level.text = wdata.m_Level.ToString();
            }

            // ログイン
            if (m_Login != null)
            {
                m_Login.text = UIUtility.GetLastLoginString(wdata.m_LoginTime);
            }

            //アイコン
            if (m_IconCloner != null && wdata.m_UserSupportData != null)
            {
                // The icon is shown only when the friend has leader support data; otherwise the
                // cloner is hidden.
                m_IconCloner.gameObject.SetActive(true);
                m_IconCloner.GetInst<CharaIconWithFrame>().ApplySupport(wdata.m_UserSupportData);
            }
            else if (m_IconCloner != null)
            {
                m_IconCloner.gameObject.SetActive(false);
            }

            //選択させる
            int i = ( int )wdata.m_Select;
            // With m_Select set to Non (-1), every group is hidden; Base (0) shows only the first
            // group, and so on.
            for ( int j = 0; j < this.m_ButtonGroup.Length; j++ )
            {
                this.m_ButtonGroup[ j ].SetActive( j == i );
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        //-----------------------------------------
        // ボタン関連
        //-----------------------------------------

        public void OnCallbackButton( int fbuttonno )
        {
            IFriendUIData wdata = ( IFriendUIData )m_Data;
            // fbuttonno is the eAction number wired to each button; a value with no case does
            // nothing.
            switch ( ( eAction )fbuttonno )
            {
                // 部屋へ
                case eAction.RoomIn:
                    {
                        // The room player id is stored globally before the callback, so it is
                        // already set when the callback runs.
                        GameSystem.Inst.GlobalParam.RoomPlayerID = wdata.m_PlayerID;
                        wdata.OnAction( eAction.RoomIn );
                    }
                    break;
                // サポートキャラ
                case eAction.Support:
                    {
                        // Opens the support viewer in view mode with FriendManager's data for this
                        // player, with no confirmation step.
                        FriendManager.FriendData fd = GameSystem.Inst.FriendMng.GetFriendData( wdata.m_PlayerID );
                        SupportEditPlayer.Inst.Open( fd.m_UserSupportData, fd.m_SupportPartyName, fd.m_SupportLimit, Star.UI.Edit.PartyEditUIBase.eMode.View );
                        break;
                    }
                // フレンド解除
                case eAction.Terminate:
                    {
                        // The action is remembered here because the confirmation callback receives
                        // only the pressed button.
                        this.m_Select = ( eAction )fbuttonno;
                        GameSystem.Inst.CmnMsgWindow.Open( CommonMessageWindow.eType.YES_NO, eText_MessageDB.FriendConfirmTitle, eText_MessageDB.FriendConfirmTerminate, this.OnConfirm );
                        break;
                    }
                // フレンド成立
                case eAction.Accept:
                    {
                        this.m_Select = ( eAction )fbuttonno;
                        GameSystem.Inst.CmnMsgWindow.Open( CommonMessageWindow.eType.YES_NO, eText_MessageDB.FriendConfirmTitle, eText_MessageDB.FriendConfirmAccept, this.OnConfirm );
                        break;
                    }
                // フレンド拒否
                case eAction.Refuse:
                    {
                        this.m_Select = ( eAction )fbuttonno;
                        GameSystem.Inst.CmnMsgWindow.Open( CommonMessageWindow.eType.YES_NO, eText_MessageDB.FriendConfirmTitle, eText_MessageDB.FriendConfirmRefuse, this.OnConfirm );
                        break;
                    }
                // フレンド取消
                case eAction.Cancel:
                    {
                        this.m_Select = ( eAction )fbuttonno;
                        GameSystem.Inst.CmnMsgWindow.Open( CommonMessageWindow.eType.YES_NO, eText_MessageDB.FriendConfirmTitle, eText_MessageDB.FriendConfirmCancel, this.OnConfirm );
                        break;
                    }
                // フレンド申請
                case eAction.Propose:
                    {
                        this.m_Select = ( eAction )fbuttonno;
                        GameSystem.Inst.CmnMsgWindow.Open( CommonMessageWindow.eType.YES_NO, eText_MessageDB.FriendConfirmTitle, eText_MessageDB.FriendConfirmPropose, this.OnConfirm );
                        break;
                    }
            }
        }


        /// <summary>
        /// btn 0 is taken as yes. On any other button, m_Select keeps its value until the next
        /// press overwrites it.
        /// </summary>
        private void OnConfirm( int btn )
        {
            // はい
            if ( btn == 0 )
            {
                IFriendUIData wdata = ( IFriendUIData )m_Data;
                switch ( this.m_Select )
                {
                    // フレンド解除
                    case eAction.Terminate:
                        {
                            // Terminate, Accept, Refuse and Cancel send the friendship record id;
                            // Propose sends the player id.
                            GameSystem.Inst.FriendMng.Request_Terminate( wdata.m_FriendMngID, this.OnResponse_Terminate );
                            break;
                        }
                    // フレンド成立
                    case eAction.Accept:
                        {
                            GameSystem.Inst.FriendMng.Request_Accept( wdata.m_FriendMngID, this.OnResponse_Accept );
                            break;
                        }
                    // フレンド拒否
                    case eAction.Refuse:
                        {
                            GameSystem.Inst.FriendMng.Request_Refuse( wdata.m_FriendMngID, this.OnResponse_Refuse );
                            break;
                        }
                    // フレンド取消
                    case eAction.Cancel:
                        {
                            GameSystem.Inst.FriendMng.Request_Cancel( wdata.m_FriendMngID, this.OnResponse_Cancel );
                            break;
                        }
                    // フレンド申請
                    case eAction.Propose:
                        {
                            GameSystem.Inst.FriendMng.Request_Propose( wdata.m_PlayerID, this.OnResponse_Propose );
                            break;
                        }
                }
                // Cleared after the request is sent; the response handlers below do not read it.
                this.m_Select = eAction.None;
            }
        }

        /// <summary>
        /// Each response handler forwards its fixed action to the data's callback. isError is not
        /// examined here.
        /// </summary>
        private void OnResponse_Terminate( bool isError )
        {
            IFriendUIData wdata = ( IFriendUIData )m_Data;
            wdata.OnAction( eAction.Terminate );
        }

        private void OnResponse_Accept( bool isError )
        {
            IFriendUIData wdata = ( IFriendUIData )m_Data;
            wdata.OnAction( eAction.Accept );
        }

        private void OnResponse_Refuse( bool isError )
        {
            IFriendUIData wdata = ( IFriendUIData )m_Data;
            wdata.OnAction( eAction.Refuse );
        }

        private void OnResponse_Cancel( bool isError )
        {
            IFriendUIData wdata = ( IFriendUIData )m_Data;
            wdata.OnAction( eAction.Cancel );
        }

        private void OnResponse_Propose( bool isError )
        {
            IFriendUIData wdata = ( IFriendUIData )m_Data;
            wdata.OnAction( eAction.Propose );
        }
    }
}
