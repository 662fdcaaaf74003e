/*
 * Runs the movie-playback scene as a state machine. Start queues the init state, and ChangeState
 * builds the state object for the queued ID: init, play, or the common final state. The states
 * reach the movie canvas, the playback UI, the movie file name and the adv ID through this class's
 * properties. The init state writes the file name before the play state reads it.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// ムービー再生
    /// </summary>
    public class MoviePlayMain : GameStateMain
    {
        /// <summary>
        /// ChangeState maps these IDs to MoviePlayState_Init and MoviePlayState_Play; the common
        /// final ID is handled there as well.
        /// </summary>
        public const int STATE_INIT = 0;    // 初期化
        public const int STATE_PLAY = 1;

        [SerializeField]
        private MovieCanvas m_MovieCanvas;

        [SerializeField]
        private UI.MoviePlay.MoviePlayUI m_UI;

        // 再生するCRIの名前
        private string m_MoviePlayFileName = null;
        public MovieCanvas MovieCanvas
        {
            get { return m_MovieCanvas; }
            set { m_MovieCanvas = value; }
        }

        public UI.MoviePlay.MoviePlayUI MoviePlayUI{
            get { return m_UI; }
        }

        public string MoviePlayFileName
        {
            get { return m_MoviePlayFileName; }
            set { m_MoviePlayFileName = value; }
        }

        /// <summary>
        /// Stays -1 unless a caller assigns it; after playback the play state checks and records
        /// the viewing history under this ID.
        /// </summary>
        private int m_AdvID = -1;
        public int AdvID
        {
            get { return m_AdvID; }
            set { m_AdvID = value; }
        }

        /// <summary>
        /// Start.
        /// </summary>
        void Start()
        {
            // Queues the init state; ChangeState builds its object from the queued ID.
            SetNextState(STATE_INIT);
        }

        /// <summary>
        /// OnDestroy()
        /// </summary>
        void OnDestroy()
        {
            // Drops the serialized references so nothing here keeps the canvas or UI alive after
            // destruction.
            m_MovieCanvas = null;
            m_UI = null;
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override bool IsCompleteDestroy()
        {
            // Nothing here is torn down asynchronously, so destruction counts as finished at once.
            return true;
        }

        /// <summary>
        /// Update.
        /// </summary>
        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// 状態変更
        /// </summary>
        /// <param name="stateID">State identifier.</param>
        public override GameStateBase ChangeState(int stateID)
        {
            // The choice follows the queued m_NextStateID, not the stateID argument.
            switch (m_NextStateID)
            {
                case STATE_INIT:
                    return new MoviePlayState_Init(this);
                case STATE_PLAY:
                    return new MoviePlayState_Play(this);
                case (int)eCommonState.Final:
                    return new CommonState_Final(this);
                default:
                    break;
            }
            // Any ID not listed above yields no state object.
            return null;
        }
    }
}
