/*
 * Plays the present menu in and out around its PresentWindow and reports when it has finished.
 * PlayIn enters the In step, opening the window and starting every AnimUIPlayer. Update waits
 * until no animation is still in STATE_IN and the window reports IsDonePlayIn, then enables input
 * in Idle. PlayOut mirrors this through Out, closing the window, until End, which IsMenuEnd
 * reports to the caller. While the tutorial step SignupComplete_NextIsPresentGet is current, the
 * window is centred, other buttons are hidden, get icons are cleared and a guide message is shown.
 */
using Star.UI.Global;

using UnityEngine;

namespace Star.UI.Present
{
	// クラス定義
    public class PresentUI : MenuUIBase
    {
		//ボタンの選択肢
        public enum eButton
        {
            None = -1,
            Get=0,
            History
        }

        //表示ステップ
        private enum eStep
        {
            Hide,
            In,
            Idle,
            Out,
            End,
        }

        private eStep m_Step = eStep.Hide;
        private eButton m_SelectButton = eButton.None;

		[SerializeField]	private AnimUIPlayer[] m_AnimUIPlayerArray = null;
		[SerializeField]	private PresentWindow m_PresentWindow = null;
        [SerializeField] private RectTransform m_WindowRect = null;

        //プロパティ
        public eButton SelectButton
        {
            get { return m_SelectButton; }
        }

		/// <summary>
		/// 初期設定
		/// </summary>
        public void Setup()
        {
            // Returns before any setup when GameSystem is missing or not available, leaving the
            // back-button icon and the window unset.
            if (SingletonMonoBehaviour<GameSystem>.Inst == null || SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(GlobalSceneInfoWindow.eBackButtonIconType.Back);

			//詳細表示WINDOW
			m_PresentWindow.Setup();

            GameSystem instance = SingletonMonoBehaviour<GameSystem>.Inst;
            eTutorialSeq tutorialseq = instance.TutorialMng.GetTutoarialSeq();
            // During the present tutorial the window rectangle is moved to its parent's origin.
            if (tutorialseq == eTutorialSeq.SignupComplete_NextIsPresentGet)
            {
                m_WindowRect.localPosition = Vector3.zero;
            }

        }

        /// <summary>
        /// プレゼントWindowを返す
        /// </summary>
        public PresentWindow GetPresentWindow()
        {
            return m_PresentWindow;
        }

        //プレゼントの表示ステップ 

        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    break;
                case eStep.In:
					{
						bool isEnd = true;
						// アニメーション終了判定
						for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
						{
							// The loop stops at the first animation still in STATE_IN, and the
							// window must also report IsDonePlayIn before the step can advance.
							if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
							{
								isEnd = false;
								break;
							}
						}
						if (m_PresentWindow.IsDonePlayIn == false)
						{
							isEnd = false;
						}
						if (isEnd)
						{
                            GameSystem instance = SingletonMonoBehaviour<GameSystem>.Inst;
                            eTutorialSeq tutorialseq = instance.TutorialMng.GetTutoarialSeq();
                            // The guide message opens only once, since ChangeStep to Idle leaves
                            // the In step right after.
                            if (tutorialseq == eTutorialSeq.SignupComplete_NextIsPresentGet)// 次がプレゼント受取のチュートリアルの場合
                            {
                                instance.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.TutorialGuideTitle_0, eText_MessageDB.TutorialGuideMessage_0);
                            }
                            ChangeStep(eStep.Idle);
						}
					}
                    break;
                case eStep.Idle:
                    break;
                case eStep.Out:
					{
						bool isEnd = true;
						// アニメーション終了判定
						for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
						{
							// Same check as In, against STATE_OUT and IsDonePlayOut; reaching End
							// is what makes IsMenuEnd return true.
							if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
							{
								isEnd = false;
								break;
							}
						}
						if (m_PresentWindow.IsDonePlayOut == false)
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
					break;
            }
        }

        /// <summary>
        /// Menu表示ステップを変更
        /// </summary>
        private void ChangeStep(eStep step)
        {
            // m_Step is set first, so the state is already current when each case runs. Input is
            // enabled only in Idle, and only Hide deactivates the object.
            m_Step = step;

            switch (m_Step)
            {
                case eStep.Hide:
                    SetEnableInput(false);
                    gameObject.SetActive(false);
                    break;
                case eStep.In:
					gameObject.SetActive(true);
                    SetEnableInput(false);
                    // プレゼントの表示を開始
                    m_PresentWindow.Open();
                    break;
                case eStep.Idle:
                    gameObject.SetActive(true);
                    SetEnableInput(true);
                    break;
                case eStep.Out:
                    gameObject.SetActive(true);
                    SetEnableInput(false);
                    m_PresentWindow.Close();
                    break;
				case eStep.End:
					// The object stays active in End; the overlay player unloads the whole scene
					// after IsMenuEnd turns true.
					SetEnableInput(false);
					break;
			}
        }

        //===================================
        // 擬似チュートリアル
        //===================================
        private bool m_EraseGetIcon = false;

        /// <summary>
        /// Menu起動
        /// </summary>
        public override void PlayIn()
        {
            // ChangeStep opens the window and disables input before the AnimUIPlayers are started.
            ChangeStep(eStep.In);

            // セットされたAnimUIを再生
            for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
            {
                m_AnimUIPlayerArray[i].PlayIn();
            }


            GameSystem instance = SingletonMonoBehaviour<GameSystem>.Inst;
            eTutorialSeq tutorialseq = instance.TutorialMng.GetTutoarialSeq();
            if (tutorialseq == eTutorialSeq.SignupComplete_NextIsPresentGet)// 次がプレゼント受取のチュートリアルの場合
            {
                // Searches inactive children too, and hides every CustomButton in the window
                // except its multi button.
                CustomButton[] cbtn = GetPresentWindow().GetComponentsInChildren<CustomButton>(true);
                for (int i = 0; i < cbtn.Length; i++)
                {
                    if (GetPresentWindow().GetMultiButton != cbtn[i])
                    {
                        cbtn[i].gameObject.SetActive(false);
                    }
                }

                m_EraseGetIcon = true;
            }
        }

        void LateUpdate()
        {
            // Retries every frame until at least one PresentScrollItem exists under this menu,
            // then turns off get on all of them once and clears the flag.
            if (m_EraseGetIcon)
            {
                var objs = this.GetComponentsInChildren<PresentScrollItem>(true);
                if (objs != null && objs.Length > 0)
                {
                    for (int i = 0; i < objs.Length; ++i)
                    {
                        objs[i].SetEnableGet(false);
                    }
                    m_EraseGetIcon = false;
                }
            }
        }


        /// <summary>
        /// Menu終了
        /// </summary>
        public override void PlayOut()
        {
            // Out closes the window before the AnimUIPlayers start playing out, and Update then
            // waits on both.
            ChangeStep(eStep.Out);

            // セットされたAnimUIを再生
            for (int i = 0; i < m_AnimUIPlayerArray.Length; ++i)
            {
                m_AnimUIPlayerArray[i].PlayOut();
            }
        }

		/// <summary>
		/// Menuが終了しているか判定
		/// </summary>
		/// <returns><c>true</c> if this instance is menu end; otherwise, <c>false</c>.</returns>
		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}
	}
}
