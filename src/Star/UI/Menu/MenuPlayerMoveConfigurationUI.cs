/*
 * Runs the player-transfer settings screen: a password-entry window and a result window showing
 * ID, password and deadline. The caller picks one window with SetOpenWindowType while the screen
 * is hidden or ended, and PlayIn then opens that UIGroup. Unlike the other menus, the step changes
 * follow the active group's IsDonePlayIn and IsDonePlayOut instead of an animation list. While
 * Idle on the password window, the decide button is enabled only when the input has at least 4
 * characters. Once the out transition ends after a decide press, the typed text goes to
 * m_OnClickInputPasswordDecideButton, so the owner gets the password only after the window has
 * closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Star.UI.Menu
{
    /// <summary>
    /// メニュー:引継ぎ設定画面
    /// </summary>
    public class MenuPlayerMoveConfigurationUI : MenuUIBase
    {
        public enum eWindowType
        {
            /// <summary>
            /// With None selected, PlayIn does nothing.
            /// </summary>
            None = 0,
            InputPassword,
            PlayerMoveData,
        }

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
        [SerializeField] UIGroup m_InputPasswordGroup = null;
        [SerializeField] UIGroup m_ResultGroup = null;
        [SerializeField] InputField m_PassWordInputField = null;
        [SerializeField] CustomButton m_InputPasswordDecideButton = null;

        [SerializeField] Text m_IDText = null;
        [SerializeField] Text m_PassWordText = null;
        [SerializeField] Text m_DeadlineText = null;
        //=============================================
        // Private
        //=============================================
        private eWindowType m_ActiveWindowType = eWindowType.None;
        /// <summary>
        /// Stays null until SetOpenWindowType selects a group. Update in In and Out, and PlayOut,
        /// all use it.
        /// </summary>
        private UIGroup m_ActiveUIGroup = null;
        /// <summary>
        /// Read only when the out transition finishes, to decide whether the password is forwarded.
        /// </summary>
        private bool m_IsDecided = false;

        private eStep m_Step = eStep.Hide;                                      // ステップ

        //=============================================
        // public method
        //=============================================

        public event System.Action<string> m_OnClickInputPasswordDecideButton;
        public event System.Action m_OnClickPlayerMoveDataCloseButton;

        private void Start()
        {
        }
        /// <summary>
        /// セットアップ.
        /// </summary>
        public void Setup()
        {
            // Clears any earlier decide press so a reused screen starts undecided.
            m_IsDecided = false;

            m_GameObject = this.gameObject;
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
                    // In moves to Idle when the selected group reports its open transition done.
                    if (m_ActiveUIGroup.IsDonePlayIn)
                    {
                        ChangeStep(eStep.Idle);
                    }
                    break;

                case eStep.Idle:
                    {
                        if(m_ActiveWindowType == eWindowType.InputPassword)
                        {
                            bool isInteractableIDPWDecideButton = true;
                            // This check runs every frame. A missing field counts as not ready, so
                            // "abc" keeps the button disabled and "abcd" enables it.
                            if (m_PassWordInputField != null)
                            {
                                if (m_PassWordInputField.text.Length < 4)
                                {
                                    isInteractableIDPWDecideButton = false;
                                }
                            }
                            else
                            {
                                isInteractableIDPWDecideButton = false;
                            }
                            if (m_InputPasswordDecideButton != null)
                            {
                                m_InputPasswordDecideButton.Interactable = isInteractableIDPWDecideButton;
                            }
                        }
                    }
                    break;

                case eStep.Out:
                    if (m_ActiveUIGroup.IsDonePlayOut)
                    {
                        // Only a decide press on the password window forwards the text. The cancel
                        // handler clears m_IsDecided first, so cancelling forwards nothing.
                        if (IsDecided() && m_ActiveWindowType == eWindowType.InputPassword)
                        {
                            m_OnClickInputPasswordDecideButton.Invoke(m_PassWordInputField.text);
                        }
                        // The callback runs before End is set, so the owner sees IsMenuEnd false
                        // while it is being called.
                        ChangeStep(eStep.End);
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
            // With no window selected, the step is left unchanged and nothing opens.
            if (m_ActiveWindowType != eWindowType.None)
            {
                if (m_InputPasswordDecideButton != null)
                {
                    // The button starts disabled and is enabled only by the length check in the
                    // Idle step of Update.
                    m_InputPasswordDecideButton.Interactable = false;
                }
                ChangeStep(eStep.In);
                m_ActiveUIGroup.Open();
            }
        }

        /// <summary>
        /// アウトアニメーション開始.
        /// </summary>
        public override void PlayOut()
        {
            // ステップ初期化.
            ChangeStep(eStep.Out);

            m_ActiveUIGroup.Close();
        }

        public eWindowType GetActiveWindowType()
        {
            return m_ActiveWindowType;
        }

        public void SetOpenWindowType(eWindowType openWindowType)
        {
            // The window can change only while the screen is hidden or ended; other calls return
            // without effect.
            if (m_Step == eStep.Hide || m_Step == eStep.End)
            {
                m_ActiveWindowType = openWindowType;
                if (m_ActiveWindowType == eWindowType.InputPassword)
                {
                    // Only InputPassword and PlayerMoveData assign a group. Passing None leaves
                    // the previous group in place.
                    m_ActiveUIGroup = m_InputPasswordGroup;
                }
                else if (m_ActiveWindowType == eWindowType.PlayerMoveData)
                {
                    m_ActiveUIGroup = m_ResultGroup;
                }

                // Only the field is reset, so IsMenuEnd turns false again. ChangeStep is not
                // called, so the object keeps its current active state.
                m_Step = eStep.Hide;
            }
        }

        /// <summary>
        /// 引継ぎ結果のパスワードとIDを表示する
        /// </summary>
        /// <param name="moveCode">引継ぎコード</param>
        /// <param name="movePassward">引継ぎパスワード</param>
        /// <param name="moveDeadLine">引継ぎデータの保存期間</param>
        public void SetInheritanceWindowIdPassword(string moveCode, string movePassward, DateTime moveDeadLine)
        {
            // Only m_ResultGroup is checked; the three text fields are written directly.
            if (m_ResultGroup != null)
            {
                m_IDText.text = moveCode;
                m_PassWordText.text = movePassward;
                // The deadline's year, month, day, hour and minute are passed as arguments to a
                // common text format, with no time-zone conversion here.
                m_DeadlineText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.MenuPlayerMoveConfigureDeadlineValue, moveDeadLine.Year, moveDeadLine.Month, moveDeadLine.Day, moveDeadLine.Hour, moveDeadLine.Minute);
            }
        }

        /// <summary>
        /// 決定ボタンを押したかの確認
        /// </summary>
        /// <returns></returns>
        public bool IsDecided()
        {
            return m_IsDecided;
        }

        /// <summary>
        /// アウトアニメーションが終了したか
        /// </summary>
        /// <returns></returns>
        public override bool IsMenuEnd()
        {
            return (m_Step == eStep.End);
        }

        // もどる
        public void OnClickCancelButtonCallBack()
        {
            // The flag is cleared before the out transition, so the end of Out forwards no
            // password.
            m_IsDecided = false;
            PlayOut();
        }

        //入力したパスワードを確定
        public void OnClickInputPasswordDecideButton()
        {
            // The flag is set right after PlayOut. Update reads it only once the close transition
            // finishes on a later frame, so this order is enough.
            PlayOut();
            m_IsDecided = true;
        }

        public void OnClickPlayerMoveDataCloseButton(int index)
        {
            // This only notifies the owner; it starts no out transition itself.
            m_OnClickPlayerMoveDataCloseButton.Invoke();
        }
    }
}
