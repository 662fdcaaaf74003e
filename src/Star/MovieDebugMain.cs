/*
 * Debug viewer that cycles through the movies known to its own MovieManager and shows them on a UI
 * Graphic. Start creates the manager and arms the prepare chain. Every Update then calls Update2,
 * which ticks the manager and moves GameSystemPrepare to GameSystemPreparing, which calls Setup
 * and reaches End. Once End is reached, the First step runs Initialize, which prepares the first
 * movie and moves through Prepare_Wait to Main. Separately, the m_NowViewStep track prepares
 * whatever name is put in m_NowViewMovie on a second handle, plays it when ready and clears the
 * name. Button handlers act only in Main.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    public class MovieDebugMain : MonoBehaviour
    {
        /// <summary>
        /// デバッグパラメータ.
        /// </summary>
        private class DebugParam
        {
            public int m_Index;

            /// <summary>
            /// コンストラクタ.
            /// </summary>
            public DebugParam()
            {
                // Starting at -1 means the first ToggleMovie(true) lands on index 0.
                m_Index = -1;
            }
        }

        /// <summary>
        /// ムービー表示先.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Graphic m_MovieTarget;
        /// <summary>
        /// 視聴するムービー.
        /// </summary>
        [SerializeField]
        private string m_NowViewMovie;
        /// <summary>
        /// ムービー.
        /// </summary>
        [SerializeField]
        private Text m_MovieNameText;
        /// <summary>
        /// サウンドスライダー.
        /// </summary>
        [SerializeField]
        private Slider m_SoundSlider;

        /// <summary>
        /// ムービー全体管理.
        /// </summary>
        private MovieManager m_MovieManager;

        /// <summary>
        /// ムービーハンドル.
        /// </summary>
        private MovieObjectHandler m_NowViewHandle = new MovieObjectHandler();
        /// <summary>
        /// Handle for the movie chosen with the arrows, kept separate from m_NowViewHandle so both
        /// can be prepared independently.
        /// </summary>
        private MovieObjectHandler m_MovieHandle = new MovieObjectHandler();
        /// <summary>
        /// ボリューム情報.
        /// </summary>
        private float m_Volume = 1f;
        /// <summary>
        /// デバッグパラメータ.
        /// </summary>
        private DebugParam[] m_DebugParam = new DebugParam[1];

        /// <summary>
        /// ステップ.
        /// </summary>
        private eStep m_Step = eStep.None;
        /// <summary>
        /// 視聴用ステップ.
        /// </summary>
        private eStep m_NowViewStep = eStep.Main;
        /// <summary>
        /// 準備ステップ.
        /// </summary>
        private ePrepareStep m_PrepareStep = ePrepareStep.None;

        /// <summary>
        /// ステップ.
        /// </summary>
        private enum eStep
        {
            None = -1,

            First = 0,
            Prepare,
            Prepare_Wait,
            CueSheetPrepare,
            CueSheetPrepare_Wait,
            Main,

            Destroy_0,
            Destroy_1,
        }

        private enum ePrepareStep
        {
            None = -1,

            Start = 0,
            Login,
            Login_Wait,
            GameSystemPrepare,
            GameSystemPreparing,

            End,
        }

        /// <summary>
        /// 起動時.
        /// </summary>
        private void Start()
        {
            m_Step = eStep.First;
            AcquireManager();
            Start2();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        protected virtual void Initialize()
        {
            GetManager().Initialize();
            // Must be created before ToggleMovie, which reads m_DebugParam[0].
            m_DebugParam[0] = new DebugParam();

            // パラメータを見てムービー開始.
            // null チェック.
            if(m_MovieNameText != null)
            {
                // If the prepare fails, m_Step stays First and Initialize runs again on the next
                // frame.
                this.ToggleMovie(true);
            }
            else
            {
                // Without a name label, no movie is prepared and the arrows and play buttons
                // become usable at once.
                m_Step = eStep.Main;
            }
        }

        /// <summary>
        /// 準備待ち.
        /// </summary>
        protected virtual void Prepare_Wait()
        {
            if (!m_MovieHandle.IsCompletePrepare()) return;

            m_Step = eStep.Main;
        }

        /// <summary>
        /// 更新.
        /// </summary>
        private void Update()
        {
            switch (m_Step)
            {
                case eStep.First:
                {
                    // Waits for UpdatePrepare, called later in this same Update, to finish the
                    // manager setup.
                    if(m_PrepareStep == ePrepareStep.End)
                    {
                        this.Initialize();
                    }
                }
                break;
                
                case eStep.Prepare_Wait:
                {
                    this.Prepare_Wait();
                }
                break;

                case eStep.Main:
                {
                }
                break;

                default:
                break;
            }

            // ムービーを視聴する用.
            this.Update2();

            switch (m_NowViewStep)
            {
                case eStep.Prepare_Wait:
                {
                    // The return leaves Update entirely, which is harmless because nothing follows
                    // this switch.
                    if (!m_NowViewHandle.IsCompletePrepare()) return;

                    m_NowViewHandle.Play();
                    m_NowViewStep = eStep.Main;
                }break;

                case eStep.Main:
                {
                    // Viewer準備中なら抜ける.
                    if (m_PrepareStep != ePrepareStep.End)
                    {
                        break;
                    }

                    // ムービーを取得.
                    if ( !string.IsNullOrEmpty(m_NowViewMovie) )
                    {
                        GetManager().Prepare(
                                m_NowViewHandle
                                , m_NowViewMovie
                            , new MovieVolumeInformation(m_Volume)
                                , false
                                , true
                                , m_MovieTarget);

                        // Clearing the name makes this a one-shot; assigning a new name, for
                        // example in the Inspector, prepares and plays again.
                        m_NowViewMovie = null;
                        m_NowViewStep = eStep.Prepare_Wait;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// ムービーパスの切り替え.
        /// </summary>
        private void ToggleMovie(bool isRight)
        {
            this.ToggleMovie(isRight ? 1 : -1);
        }

        /// <summary>
        /// ムービーパスの切り替え.
        /// </summary>
        private void ToggleMovie(int moveIndex)
        {
            DebugParam param = m_DebugParam[0];

            int old = param.m_Index;

            // Wraps around the movie list; with 3 movies, index 2 plus 1 gives 0 and index 0 minus
            // 1 gives 2.
            int size = GetManager().GetDictionarySize();
            param.m_Index += moveIndex;

            if (param.m_Index >= size)
            {
                param.m_Index = 0;
            }

            if (param.m_Index < 0)
            {
                param.m_Index = (size - 1);
            }

            int movieIndex = param.m_Index;

            // 開放してから.
            GetManager().RemoveHndl(m_MovieHandle, true);
            // The arrow path prepares with the volume currently held in m_Volume, so a changed
            // slider value carries over to the next movie.
            bool result = GetManager().Prepare(m_MovieHandle, GetManager().GetMoviePath(movieIndex), new MovieVolumeInformation(m_Volume), true, true ,m_MovieTarget);

            // もし、失敗したなら、次のムービーを出現させない為に、indexを変えなおして、movieIndexにoldIndexを入れます.
            if(result)
            {
                // Prepare_Wait holds until the handle finishes preparing, then Prepare_Wait()
                // returns the step to Main.
                m_Step = eStep.Prepare_Wait;
            }
            else
            {
                param.m_Index = old;
                movieIndex = old;
            }
            

            // nullチェック.
            if(m_MovieNameText != null)
            {
                // ムービー名の変更.
                m_MovieNameText.text = GetManager().GetMoviePath(movieIndex);
            }
        }

        /// <summary>
        /// ムービースタート.
        /// </summary>
        public void OnClickPlay()
        {
            if (m_Step != eStep.Main)
            {
                return;
            }

            // Plays the prepared handle with the path at the current index.
            GetManager().Play(m_MovieHandle, GetManager().GetMoviePath(m_DebugParam[0].m_Index));
        }

        /// <summary>
        /// 確認用.
        /// </summary>
        public void PlayStop(MovieObjectHandler hndl = null, string moviePath = "Movie_opening.usm", MovieVolumeInformation volume = null, bool loop = false, bool additiveMode = false, Graphic image = null, Material material = null)
        {
            if (m_Step != eStep.Main)
            {
                return;
            }

            // 再生中なら消す.
            if (hndl.IsPlaying())
            {
                GetManager().RemoveHndl(hndl, true);
            }
            else
            {
                this.GetManager().Play(hndl, moviePath, volume, loop, additiveMode, image, material);
            }
        }

        /// <summary>
        /// 左クリック.
        /// </summary>
        public void OnClickLeft()
        {
            if (m_Step != eStep.Main)
            {
                return;
            }

            ToggleMovie(false);
        }

        /// <summary>
        /// 右クリック.
        /// </summary>
        public void OnClickRight()
        {
            if (m_Step != eStep.Main)
            {
                return;
            }

            ToggleMovie(true);
        }

        /// <summary>
        /// ボリューム[0~1].
        /// </summary>
        /// <param name="value"></param>
        public void OnChangedVolume(float value)
        {
            if (m_Step != eStep.Main)
            {
                return;
            }

            // Reads the slider directly, not the value argument. The stored volume is used by
            // later prepares and is also applied to the current handle.
            float v = m_SoundSlider.value;

            m_Volume = v;

            if(m_MovieHandle != null)
            {
                this.m_MovieHandle.SetVolume(v);
            }
        }

        /// <summary>
        /// 取得.
        /// </summary>
        /// <returns></returns>
        protected MovieManager GetManager()
        {
            // Creates the manager on first use, so callers always get a non-null manager.
            this.AcquireManager();
            return this.MovieMng;
        }

        /// <summary>
        /// ムービー管理.
        /// </summary>
        private MovieManager MovieMng
        {
            get
            {
                return m_MovieManager;
            }
        }


        /// <summary>
        /// 存在チェック.
        /// </summary>
        protected bool AcquireManager()
        {
            // 取得済み.
            if( m_MovieManager != null ){
                return true;
            }

            // 取得.
            m_MovieManager = new MovieManager();

            // Always true here, because new never yields null.
            return ( m_MovieManager != null );
        }

        private void Start2()
		{
			m_PrepareStep = ePrepareStep.GameSystemPrepare;
		}

		private void Update2()
		{
            // リソースマネージャの使用もあるので...
            this.GetManager().Update();

            // あとは準備だけ.
            this.UpdatePrepare();
        }

		private void UpdatePrepare()
		{
			switch (m_PrepareStep)
			{
                case ePrepareStep.GameSystemPrepare:
                {
                    // This step only advances, so Setup runs one frame after Start2.
                    m_PrepareStep = ePrepareStep.GameSystemPreparing;
                    break;
                }

                case ePrepareStep.GameSystemPreparing:
                {
                    // Reaching End unblocks both the First step and the viewing track in Update.
                    this.GetManager().Setup(LocalSaveData.Inst);
                    m_PrepareStep = ePrepareStep.End;
                    break;
                }
			}
		}
		
        // 念のために破棄記述追加.
		protected void OnDestroy()
		{
			// GetManager creates a manager if none exists, so this check always passes and Destroy
			// is always called.
			if ( this.GetManager() != null ) {
                this.GetManager().Destroy();
			}
		}

		public void OnDestroyTest()
		{
			// Lets a UI event run the same teardown without destroying the object.
			this.OnDestroy();
		}
    }
}
