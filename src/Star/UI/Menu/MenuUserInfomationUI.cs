/*
 * Player profile page in the menu. It shows the name, comment and player code from the user data,
 * plus a card illustration of one placed character, and lets the name and comment be edited in
 * input sub-windows. It uses the same Hide/In/Idle/Out/End cycle as the other menu screens, driven
 * by PlayIn, PlayOut and Update, with input enabled only in Idle. Edits change only the on-screen
 * labels and set m_IsDirtyUserData. GetInputUserName and GetInputCommentName read those labels
 * back, and Refresh reloads them from the user data and clears the flag.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;


namespace Star.UI.Menu
{
    /// <summary>
    /// ユーザー情報.
    /// </summary>
    public class MenuUserInfomationUI : MenuUIBase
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
        /// アニメーションリスト
        /// </summary>
        [SerializeField]
        private AnimUIPlayer[] m_AnimList = null;

        [SerializeField]
        private UIGroup m_MainGroup = null;

        [SerializeField]
        private CharaIllust m_CharaIllust = null;

        /// <summary>
        /// Initialized to Hide explicitly, which is also the enum's zero value.
        /// </summary>
        private eStep m_Step = eStep.Hide;

        // ユーザー名入力.
        [SerializeField]
        private UIGroup m_UserNameInputGroup = null;
        [SerializeField]
        private TextInput m_UserNameInput = null;
        [SerializeField]
        private Text m_UserName = null;

        // ユーザーコメント入力.
        [SerializeField]
        private UIGroup m_UserCommentInputGroup = null;
        [SerializeField]
        private TextInput m_UserCommentInput = null;
        [SerializeField]
        private Text m_UserComment = null;

        [SerializeField]
        private Text m_MyCode = null;

        /// <summary>
        /// Becomes true after either decide callback and returns to false only in Setup or Refresh.
        /// Nothing in this class writes the edited text back to the user data.
        /// </summary>
        public bool m_IsDirtyUserData { get; set; } = false;

        public MenuUserInfomationUI()
        {
        }

        public string GetInputUserName()
        {
            // Reads the label, not the input field, so it returns the last decided name, or the
            // stored name if none has been decided since Setup or Refresh.
            return m_UserName.text;
        }

        public string GetInputCommentName()
        {
            return m_UserComment.text;
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Setup()
        {
            m_IsDirtyUserData = false;

            m_GameObject = gameObject;
            GameSystem.Inst.GlobalUI.SetBackButtonIconType(Global.GlobalSceneInfoWindow.eBackButtonIconType.Home);

            // The labels start from the user data; m_MyCode is filled only here, not in Refresh.
            m_UserName.text = GameSystem.Inst.UserDataMng.UserData.Name;
            m_UserComment.text = GameSystem.Inst.UserDataMng.UserData.Comment;
            m_MyCode.text = GameSystem.Inst.UserDataMng.UserData.MyCode;

            // Picks the illustration from the room's character ids. Entries of -1 are skipped, and
            // the first character whose LiveIdx is 0 supplies the CharaID for a Card illustration.
            // For example, with ids [-1, 12, 30], where 12 has LiveIdx 1 and 30 has LiveIdx 0,
            // character 30 is shown. If none matches, Apply is not called.
            long[] Current = GameSystem.Inst.UserDataMng.UserFieldChara.GetRoomInCharaManageID();
            for (int i = 0; i < Current.Length; i++)
            {
                if (Current[i] != -1)
                {
                    if (GameSystem.Inst.UserDataMng.UserFieldChara.GetRoomInChara(Current[i]).LiveIdx == 0)
                    {
                        CharacterParam Param = GameSystem.Inst.UserDataMng.GetUserCharaData(Current[i]).Param;
                        m_CharaIllust.Apply(Param.CharaID, CharaIllust.eCharaIllustType.Card);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 再取得.
        /// </summary>
        public void Refresh()
        {
            // Reloads only the name and comment, replacing any edits made through the decide
            // callbacks; the code label and the illustration are left as they are.
            m_IsDirtyUserData = false;
            m_UserName.text = GameSystem.Inst.UserDataMng.UserData.Name;
            m_UserComment.text = GameSystem.Inst.UserDataMng.UserData.Comment;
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
                        // As on the other screens, In ends on the animations alone; an empty list
                        // ends it on the first Update.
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

                        // Out needs both the animations and the main group transition to be
                        // finished before End.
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

        public void OnCopyButtonCallBack()
        {
            // Copies the stored code from the user data, not the text of the m_MyCode label.
            Clipboard.value = GameSystem.Inst.UserDataMng.UserData.MyCode;
        }

        /// <summary>
        /// ユーザー名押下時.
        /// </summary>
        public void OnClickUserNameCallBack()
        {
            // The decide button starts disabled, and the input is prefilled with the current
            // label, so reopening shows the last decided name rather than the stored one.
            m_UserNameInput.SetDecideInteractable(false);
            m_UserNameInput.SetText(m_UserName.text);
            m_UserNameInputGroup.Open();
        }

        /// <summary>
        /// ユーザー名決定時.
        /// </summary>
        public void OnDecideUserNameCallBack()
        {
            // The label takes the input's text as it is, and the flag is set even when the text
            // did not change.
            m_UserName.text = m_UserNameInput.GetText();

            m_IsDirtyUserData = true;
            m_UserNameInputGroup.Close();
        }

        /// <summary>
        /// ユーザーコメント押下時.
        /// </summary>
        public void OnClickUserCommentCallBack()
        {
            // Same preparation as for the name: decide disabled, input prefilled from the label,
            // sub-window opened.
            m_UserCommentInput.SetDecideInteractable(false);
            m_UserCommentInput.SetText(m_UserComment.text);
            m_UserCommentInputGroup.Open();
        }

        /// <summary>
        /// ユーザーコメント決定時.
        /// </summary>
        public void OnDecideUserCommentCallBack()
        {
            // Same as for the name: the label is updated, the flag is set and the sub-window is
            // closed.
            m_UserComment.text = m_UserCommentInput.GetText();

            m_IsDirtyUserData = true;
            m_UserCommentInputGroup.Close();
        }
    }
}
