/*
 * Plays the movie and leaves the scene when it ends. Once GameSystem is available, it enables
 * tap-to-skip, loads the owner's file into the canvas with looping off and starts playback. Each
 * update it checks whether playback has stopped or a skip was requested. If the owner's adv ID is
 * not yet in the user's history, it sends an add request and waits for the response callback. It
 * then picks the next scene and returns the common final state.
 */
using Star.UI.MoviePlay;

namespace Star
{
    // 再生開始
    public class MoviePlayState_Play : MoviePlayState
    {
        private enum eStep
        {
            None = -1,

            Play = 0,              // ムービーを再生
            Playing,               // 再生中
            Request_Wait,
            End,
        }

        private eStep m_Step = eStep.None;

        private ADVAPI m_AdvAPI = new ADVAPI();

        /// <summary>
        /// Set by the UI's skip callback and read in the Playing step; it is never cleared within
        /// this state.
        /// </summary>
        private bool m_RequestedMovieSkip = false;

        public MoviePlayState_Play(MoviePlayMain owner) : base(owner)
        {
        }

        public override int GetStateID()
        {
            return MoviePlayMain.STATE_INIT;
        }

        public override void OnStateEnter()
        {
            m_Step = eStep.Play;
        }

        public override void OnStateExit()
        {
        }

        public override void OnDispose()
        {
        }

        public override int OnStateUpdate()
        {
            switch (m_Step)
            {
                case eStep.Play:
                    // Playback setup waits here, retrying every update, until GameSystem is
                    // available.
                    if (SingletonMonoBehaviour<GameSystem>.Inst == null || !GameSystem.Inst.IsAvailable())
                    {
                        break;
                    }

                    // スキップ
                    m_Owner.MoviePlayUI.SetSkipMode(MoviePlayUI.eSkipMode.Tap);
                    // Registers the handler that only raises m_RequestedMovieSkip; the Playing
                    // step reacts to it.
                    m_Owner.MoviePlayUI.SetExecSkip(this.OnExecSkipMovie);

                    // 再生するクリップを変更
                    m_Owner.MovieCanvas.SetFile(m_Owner.MoviePlayFileName);

                    // ループ再生をやめる
                    m_Owner.MovieCanvas.SetLoop(false);

                    // 再生
                    m_Owner.MovieCanvas.Play();

                    m_Step = eStep.Playing;
                    break;

                case eStep.Playing:
                    {
                        // シーンを抜ける
                        bool skip = false;

                        // 再生が停止（終了）
                        if (m_Owner.MovieCanvas.IsPaused() == false && m_Owner.MovieCanvas.IsPlaying() == false)
                        {
                            // Counts as finished only when the movie is neither paused nor
                            // playing, so a paused movie does not end the scene.
                            skip = true;
                        }

                        // スキップした場合
                        if (m_RequestedMovieSkip == true)
                        {
                            skip = true;
                        }

                        if(skip == true)
                        {
                            // 見た履歴を登録し、次のシーンへ移行
                            if(GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(m_Owner.AdvID) == true)
                            {
                                m_Step = eStep.End;
                            }
                            else
                            {
                                this.m_AdvAPI.Request_AdvAdd(
                                    m_Owner.AdvID,
                                    this.OnResponse_AdvAdd);
                                // Only OnResponse_AdvAdd moves the step on from Request_Wait.
                                m_Step = eStep.Request_Wait;
                            }
                        }
                    }
                    break;

                case eStep.Request_Wait:
                    // Idle until the add request's response callback sets End.
                    break;

                case eStep.End:
                    m_NextState = (int)eCommonState.Final;
                    m_Step = eStep.None;
                    // The next scene is taken from GlobalParam only when one was set; otherwise
                    // the owner's existing target is kept.
                    if(GameSystem.Inst.GlobalParam.MoviePlayToNextSceneID != SceneDefine.eSceneID.None)
                    {
                        m_Owner.NextTransitSceneID = GameSystem.Inst.GlobalParam.MoviePlayToNextSceneID;
                    }
                    // ゲーム開始時の起動動画の場合、ホーム画面へ遷移
                    eTutorialSeq seq = GameSystem.Inst.TutorialMng.GetTutoarialSeq();
                    // Checked after the GlobalParam target, so during the prologue tutorial step
                    // Town with home mode always wins.
                    if (seq == eTutorialSeq.ADVPrologueEndPlayed)
                    {
                        GameSystem.Inst.GlobalParam.IsHomeModeStart = true;
                        m_Owner.NextTransitSceneID = SceneDefine.eSceneID.Town;
                    }
                    // After this the step is None, so the state returns Invalid on any further
                    // update.
                    return m_NextState;
            }

            return (int)eStateID.Invalid;
        }

        protected override void OnClickBackButton(bool isCallFromShortCut)
        {
            base.OnClickBackButton(isCallFromShortCut);
        }

        /// <summary>
        /// ムービースキップ実行
        /// </summary>
        private void OnExecSkipMovie()
        {
            // Only raises the flag; the Playing step does the actual exit.
            m_RequestedMovieSkip = true;
        }

        private void OnResponse_AdvAdd()
        {
            // Called when the add request answers, which lets the End step run on the next update.
            m_Step = eStep.End;
        }
    }
}
