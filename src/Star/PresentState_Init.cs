/*
 * Readies the present screen before the main state. Once GameSystem is available, it opens the
 * common background at low order, starts the town BGM if it is not already playing, and requests
 * the present list. A successful response moves it to wait for background loading, after which it
 * closes the loading UI. When the close completes, it returns STATE_MAIN.
 */
namespace Star
{
    // 初期化ステートクラス.
    public class PresentState_Init : PresentState
    {
        private enum eStep
        {
            None = -1,

            First = 0,          // 開始
            Request_Wait,
            Load_Wait,          // ロード
            End,                // 完了
        }

        /// <summary>
        /// Advanced once per update by OnStateUpdate and once by the present-list response
        /// callback.
        /// </summary>
        private eStep m_Step = eStep.None;                  // ステップ                

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public PresentState_Init(PresentMain owner) : base(owner)
        {
        }

        /// <summary>
        /// 当該状態の番号を返す.
        /// </summary>
        public override int GetStateID()
        {
            return (int)PresentMain.STATE_INIT;
        }

        /// <summary>
        /// ステート開始.
        /// </summary>
        public override void OnStateEnter()
        {
            m_Step = eStep.First;
        }

        /// <summary>
        /// ステート終了.
        /// </summary>
        public override void OnStateExit()
        {
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        public override void OnDispose()
        {
        }
        
        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                // はじめ
                case eStep.First:
                    // Waits here, rechecking every update, until GameSystem is available.
                    if (SingletonMonoBehaviour<GameSystem>.Inst == null || !GameSystem.Inst.IsAvailable())
                    {
                        break;
                    }
                    {
                        GameSystem.Inst.BackGroundManager.Open(UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low, UI.BackGround.UIBackGroundManager.eBackGroundID.Common, false);

                        //BGM再生
                        eSoundBgmListDB bgm = TownUtility.GetTownBgmID();
                        // Skips PlayBGM when the town track is already playing, so the track is
                        // not restarted.
                        if (!GameSystem.Inst.SoundMng.IsPlayingBGM(bgm))
                        {
                            GameSystem.Inst.SoundMng.PlayBGM(bgm);
                        }
                        GameSystem.Inst.PresentMng.Request_GetPresentList(OnResponse_GetPresentList);
                        // Only a successful OnResponse_GetPresentList moves the step on from here.
                        m_Step = eStep.Request_Wait;
                    }
                    break;

                case eStep.Request_Wait:
                    break;
                // ロード待ち.
                case eStep.Load_Wait:
                    // Stays until no background is still loading.
                    if (GameSystem.Inst.BackGroundManager.IsLoadingAny())
                    {
                        break;
                    }
                    GameSystem.Inst.LoadingUI.Close();
                    m_Step = eStep.End;
                    break;

                // 完了.
                case eStep.End:
                    // Returns STATE_MAIN only after the loading UI has fully closed.
                    if (GameSystem.Inst.LoadingUI.IsComplete())
                    {
                        m_Step = eStep.None;
                        return (int)PresentMain.STATE_MAIN;
                    }
                    break;
            }

            return (int)eStateID.Invalid;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            base.OnClickBackButton(isCallFromShortCut);
        }

        private void OnResponse_GetPresentList(bool isError)
        {
            // Only a successful response advances the step.
            if(!isError)
            {
                m_Step = eStep.Load_Wait;
            }
        }
    }
}
