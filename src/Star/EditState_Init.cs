/*
 * Prepares the edit scene once on entry. It waits for the game system, opens the common low
 * background, loads the Mix cue sheet and starts the town BGM. It then waits for background and
 * cue-sheet loading and closes the loading UI. Once that UI has closed, it returns either the
 * upgrade list or the edit top as the first real state.
 */
namespace Star {
    /// <summary>
    /// 初期化
    /// </summary>
    public class EditState_Init : EditState {
        /// <summary>
        /// STEP
        /// </summary>
        private enum eStep {
            None = -1,

            First,
            Load_Wait,
            End,
        }
        private eStep m_Step = eStep.None;

        public EditState_Init(EditMain owner) : base(owner) { }

        public override int GetStateID() { return (int)EditMain.eState.Init; }

        public override void OnStateEnter()
        {
            this.m_Step = eStep.First;
        }

        public override void OnStateExit() {}

        public override void OnDispose() {}

        public override int OnStateUpdate()
        {
            switch(this.m_Step) {
                case eStep.First: {
                    // Nothing starts until the game system exists and reports itself available;
                    // the step stays at First and retries on each update.
                    if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable()) {
                        break;
                    }

                    SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Open(Star.UI.BackGround.UIBackGroundManager.eBackGroundOrderID.Low, Star.UI.BackGround.UIBackGroundManager.eBackGroundID.Common, false);

					SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.LoadCueSheet(eSoundCueSheetDB.Mix);

                    eSoundBgmListDB bgm = TownUtility.GetTownBgmID();

                    // The town BGM is started only when it is not already playing, so BGM that is
                    // already playing continues without a restart.
                    if( !SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsPlayingBGM( bgm ) )
                    {
                            SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlayBGM(bgm);
                    }

                    this.m_Step = eStep.Load_Wait;
                }
                    break;

                case eStep.Load_Wait: {
                    if (SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny()) {
                        break;
                    }

					// 全体のCueSheet読込を待つ.
					if (SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.IsLoadingCueSheets()) {
						break;
					}

                    // The loading UI is closed only after the background and every cue sheet have
                    // finished loading.
                    SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.Close();

                    this.m_Step = eStep.End;
                }
                    break;

                case eStep.End: {
                    if (!SingletonMonoBehaviour<GameSystem>.Inst.LoadingUI.IsComplete()) {
                        break;
                    }

                    this.m_Step = eStep.None;

                    // The upgrade-start flag is a one-shot request: it is cleared before
                    // CharaListUpgrade is returned, so the next entry goes to EditTop unless the
                    // flag is set again.
                    if(SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsMenuUpgradeStart) {
                        SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsMenuUpgradeStart = false;
                        return (int)EditMain.eState.CharaListUpgrade;
                    }
                    else {
                        return (int)EditMain.eState.EditTop;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// NONE以外のボタンが押された際のコールバック
        /// </summary>
        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            base.OnClickBackButton(isCallFromShortCut);
        }
    }
}
