/*
 * Provides the name-entry screen for registering with the game: the typed name is exposed through
 * UserName, and OnClickDecide is raised when the decide button is pressed. PlayIn and PlayOut
 * start the AnimUIPlayers and open or close the main group. Update then waits for both to settle
 * before moving In to Idle or Out to End, and IsMenuEnd reports End.
 */
using System;
using UnityEngine;
using Star.UI.Global;
using Star.UI.BackGround;

// ゲームに登録(名前の入力を促す)
namespace Star.UI.Signup
{
    public class SignupUI : MenuUIBase
    {
        /// <summary>
        /// Num is never assigned as the step.
        /// </summary>
        private enum eStep
        {
            Hide = 0,
            In,
            Out,

            Idle,
            End,
            Num,
        }

        /// <summary>
        /// Carries no data; listeners read UserName to get the entered name.
        /// </summary>
        public event Action OnClickDecide;

        private eStep m_Step = eStep.Hide;

        [SerializeField]
        private AnimUIPlayer[] m_AnimUIPlayerArray;

        [SerializeField]
        private UIGroup m_MainGroup;
        [SerializeField]
        private TextInput m_TextInput;
        [SerializeField]
        private CustomButton m_DecideButton;

        // 入力された名前
        public string UserName
        {
            get
            {
                return m_TextInput.GetText();
            }
            set
            {
                m_TextInput.SetText(value);
            }
        }

        private void Update( )
        {
            UpdateStep();
        }

        // ステップ更新
        private void UpdateStep( )
        {
            switch(m_Step)
            {
                case eStep.Hide:
                break;
                
                // In
                case eStep.In:
                {
                    // アニメ終了待ち
                    bool isAnimEnd = true;
                    for(int i = 0;i < m_AnimUIPlayerArray.Length;i++)
                    {
                        if(m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                        {
                            isAnimEnd = false;
                            break;
                        }
                    }

                    // メインセクション
                    if(m_MainGroup.IsPlayingInOut)
                    {
                        isAnimEnd = false;
                    }

                    if(isAnimEnd)
                    {
                        ChangeStep( eStep.Idle );
                    }
                }
                break;

                // Idle
                case eStep.Idle:
                break;

                // Out
                case eStep.Out:
                {
                    // アニメ終了待ち
                    bool isAnimEnd = true;
                    for(int i = 0;i < m_AnimUIPlayerArray.Length;i++)
                    {
                        if(m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                        {
                            isAnimEnd = false;
                            break;
                        }
                    }
                    
                    // メインセクション
                    if(m_MainGroup.IsPlayingInOut)
                    {
                        isAnimEnd = false;
                    }
                    
                    if(isAnimEnd)
                    {
                        ChangeStep( eStep.End );
                    }
                }
                break;

                // End
                case eStep.End:
                break;
            }
        }

        // ステップ切り替え
        private void ChangeStep( eStep step )
        {
            this.m_Step = step;
            switch(m_Step)
            {
                case eStep.Hide:
                SetEnableInput(false);
                break;

                // In
                case eStep.In:
                    // The decide button starts disabled when the field is empty and enabled when a
                    // name is already present, for example one set through UserName before PlayIn;
                    // nothing in this class updates the button afterwards.
                    if(m_TextInput.GetText().Length == 0)
                    {
                        m_DecideButton.Interactable = false;
                    }
                    else
                    {
                        m_DecideButton.Interactable = true;
                    }
                    SetEnableInput(false);
                break;

                // Idle
                case eStep.Idle:
                    SetEnableInput(true);
                    // Input is enabled on both this menu and the main group only once the In
                    // animations are done.
                    m_MainGroup.SetEnableInput(true);
                break;

                // Out
                case eStep.Out:
                    SetEnableInput(false);
                break;
            }
        }

        // セットアップ
        public void Setup()
        {
            
        }

        // イン演出再生
        public override void PlayIn()
        {
            // The step is set before the animations start, so the button state is decided from the
            // field's current text.
            ChangeStep( eStep.In );
            SetEnableInput(false);

            for (int i = 0; i < this.m_AnimUIPlayerArray.Length; i++)
            {
                this.m_AnimUIPlayerArray[i].PlayIn();
            }
            
            m_MainGroup.Open();
        }

        // アウト演出再生
        public override void PlayOut()
        {
            ChangeStep( eStep.Out );
            SetEnableInput(false);
            
            for (int i = 0; i < this.m_AnimUIPlayerArray.Length; i++)
            {
                this.m_AnimUIPlayerArray[i].PlayOut();
            }
           
            // Closing the main group is what Out waits on through IsPlayingInOut, together with
            // the AnimUIPlayers.
            m_MainGroup.Close();
        }

        // メニュー終了判定
        public override bool IsMenuEnd()
        {
            return m_Step == eStep.End;
        }   

        // 決定ボタン押下
        public void OnClickDecideButtonCallBack( )
        {
            // The name itself is not passed; handlers read UserName.
            OnClickDecide.Call();
        }
    }
}
