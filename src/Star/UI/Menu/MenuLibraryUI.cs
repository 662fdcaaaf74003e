/*
 * Drives the library menu screen through a five-step show and hide state machine and records which
 * library button the player picked. PlayIn and PlayOut set the step, start every AnimUIPlayer in
 * m_AnimList and open or close m_MainGroup. Update then polls each frame until they finish, moving
 * In to Idle and Out to End. Within this class, ChangeStep is the only code that toggles the
 * GameObject and input, so input is on only in Idle. Setup must run before PlayIn because
 * ChangeStep uses the m_GameObject that Setup assigns. Callers poll IsMenuEnd to see the out
 * transition finish, and read SelectButton after OnClickButton fires.
 */
namespace Star.UI.Menu
{
    /// <summary>
    /// メニュー: 図書館画面
    /// </summary>
    public class MenuLibraryUI : MenuUIBase
    {
        //=============================================
        // field property
        //=============================================
        // 選ばれたボタン
        public eButton SelectButton { get { return m_SelectButton; } }

        // =============================================
        // event listener
        //=============================================
        // ボタンが押されたときに発火するイベント
        public event System.Action OnClickButton;

        //=============================================
        // enum
        //=============================================
        // 選ばれたボタン
        public enum eButton
        {
            /// <summary>
            /// None marks "nothing picked yet". The values after it count up from 0, and these are
            /// the ints OnSelectButtonCallBack receives, so 0 is TitleExp and 2 is OriginalChara.
            /// </summary>
            None = -1,
            TitleExp,
            Word,
            OriginalChara,
            ADV,
            OPMovie
        }

        /// <summary>
        /// Steps run In, then Idle, then Out, then End. Update only advances In to Idle and Out to
        /// End; PlayIn and PlayOut start the other moves.
        /// </summary>
        private enum eStep
        {
            Hide = 0,               // 画面表示していない状態.
            In,                     // 演出込みのイン.
            Idle,                   // 更新.
            Out,                    // 演出込みのアウト.
            End,                    // 終了.
        }

        //=============================================
        // inspector field
        //=============================================
        [UnityEngine.SerializeField] AnimUIPlayer[]     m_AnimList = null;     // アニメリスト
        [UnityEngine.SerializeField] UIGroup            m_MainGroup = null;    // インアウト制御

        //=============================================
        // private field
        //=============================================
        private eStep m_Step = eStep.Hide;                                      // ステップ
        /// <summary>
        /// Neither Setup nor PlayIn resets this, so a value from an earlier press stays readable
        /// until the next press.
        /// </summary>
        private eButton m_SelectButton = eButton.None;                          // 選んでいるボタン

        // =============================================
        // public method
        //=============================================
        /// <summary>
        /// セットアップ.
        /// </summary>
        public void Setup()
        {
            // ChangeStep activates and deactivates this cached object, so it must be set before
            // any step change.
            m_GameObject = this.gameObject;

            GameSystem gameSystem = GameSystem.Inst;

            // バックボタンのアイコン
            gameSystem.GlobalUI.SetBackButtonIconType(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home);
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
                        // In ends only when every animation reports IsEnd. With an empty
                        // m_AnimList the screen reaches Idle on the first frame.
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

                        // PlayOut also closes m_MainGroup, so Out also waits for that group
                        // transition. In does not wait for the Open started in PlayIn.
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
            // The new step is stored first, and the switch then applies that step's object and
            // input state.
            m_Step = step;
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                        SetEnableInput(false);
                        // Hide is the only step that deactivates the object.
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
                        // End keeps the object active with input off; deactivating it is left to
                        // whoever polls IsMenuEnd.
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

            // Animations start after ChangeStep, so input is already disabled while they play.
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
            // This becomes true only after Update has seen every out animation finish and the
            // group transition stop.
            return (m_Step == eStep.End);
        }

        /// <summary>
        /// 戻るボタンを押した時
        /// </summary>
        public void OnBackButtonCallBack()
        {
            // The back button starts the out transition directly and leaves SelectButton as it
            // was.
            PlayOut();
        }

        // ボタンを押した時
        public void OnSelectButtonCallBack(int fbutton)
        {
            // The int from the button is cast without a range check, so 4 becomes OPMovie. The
            // field is set before the event fires, so listeners reading SelectButton see the new
            // value.
            m_SelectButton = (eButton)fbutton;
            // 登録イベント発火
            Action_Ext.Call(OnClickButton);
        }
    }
}
