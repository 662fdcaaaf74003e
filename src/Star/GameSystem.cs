/*
 * Keeps one persistent object that creates and holds the game's managers and shared UI. Each frame
 * it drives them and steps through a startup sequence. Start builds the managers and arms a state
 * machine. From then on, Update runs every manager's Update and then UpdatePrepare, which takes
 * one step per frame. The steps load binaries, set up the network and asset bundles, then the
 * database and sound, and finally log in or sign up and load quest and mission data. Until that
 * sequence reaches End, IsAvailable stays false, so resume requests and similar work are skipped.
 * The class also keeps a local server clock, batches unused-asset unloads, and owns a single
 * hidden character used for menu previews.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Galvitia;

namespace Star
{
    /// <summary>
    /// Prefabで参照したい無限に存在するマネージャ
    /// </summary>
    public sealed class GameSystem : SingletonMonoBehaviour<GameSystem>
    {

        //---------------------------------------------------------------------------------
        // サーバー時刻

        private DateTime m_ServerTime;
        /// <summary>
        /// Setting this resets both the running clock and the hourly resume baseline. For example,
        /// if it is set to T, the next automatic resume request is sent once Update has advanced
        /// the clock past T plus one hour.
        /// </summary>
        public DateTime ServerTime
        {
            get { return m_ServerTime; }
            set
            {
                m_ServerTime = value;
                m_LastServerTime = value;
            }
        }

        /// <summary>
        /// Baseline for the hourly resume check in Update. It moves forward each time that check
        /// fires, and it is reset when ServerTime is set.
        /// </summary>
        private DateTime m_LastServerTime;
        /// <summary>
        /// One hour. Update sends a resume request only when the local clock is more than this far
        /// past m_LastServerTime; a difference of exactly one hour does not trigger it.
        /// </summary>
        private readonly TimeSpan m_LastCheckedTimeWithThreshold = new TimeSpan(1, 0, 0);    // 最終チェック日付との差分の閾値

        //---------------------------------------------------------------------------------

        //============================================================
        // マネージャ

        private LoginManager m_LoginManager;
        /// <summary>ログイン管理</summary>
        public LoginManager LoginManager
        {
            get { return m_LoginManager; }
        }

        private GameGlobalParameter m_GlobalParameter;
        public GameGlobalParameter GlobalParam { get { return m_GlobalParameter; } }

        private DatabaseManager m_DatabaseManager;
        public DatabaseManager DbMng { get { return m_DatabaseManager; } }

        private UserDataManager m_UserDataManager;
        public UserDataManager UserDataMng { get { return m_UserDataManager; } }

        private TutorialManager m_TutorialManager;
        public TutorialManager TutorialMng { get { return m_TutorialManager; } }

        private StoreManager m_StoreManager;
        public StoreManager StoreMng { get { return m_StoreManager; } }

        private QuestManager m_QuestManager;
        public QuestManager QuestMng { get { return m_QuestManager; } }

        private PresentManager m_PresentManager;
        public PresentManager PresentMng { get { return m_PresentManager; } }

        private FriendManager m_FriendManager;
        public FriendManager FriendMng { get { return m_FriendManager; } }

        private ShopManager m_ShopManager;
        public ShopManager ShopMng { get { return m_ShopManager; } }

        private MissionManager m_MissionManager;
        public MissionManager MissionMng { get { return m_MissionManager; } }

        private Gacha m_Gacha;
        public Gacha Gacha { get { return m_Gacha; } }

        /// <summary>
        /// Created at field initialisation, not in Start, because Awake calls its OnAwake before
        /// Start has run.
        /// </summary>
        private NotificationController m_NotificationCtrl = new NotificationController();
        public NotificationController NotificationCtrl { get { return m_NotificationCtrl; } }

        private CharacterManager m_CharacterManager;
        public CharacterManager CharaMng { get { return m_CharacterManager; } }

        private CharacterResourceManager m_CharacterResourceManager;
        public CharacterResourceManager CharaResMng { get { return m_CharacterResourceManager; } }

        private TownResourceManager m_TownResourceManager;
        public TownResourceManager TownResMng { get { return m_TownResourceManager; } }

        private RoomObjectResourceManager m_RoomResourceManager;
        public RoomObjectResourceManager RoomResMng { get { return m_RoomResourceManager; } }

        private SpriteManager m_SpriteManager;
        public SpriteManager SpriteMng { get { return m_SpriteManager; } }

        private SoundManager m_SoundManager;
        public SoundManager SoundMng { get { return m_SoundManager; } }
        private VoiceController m_VoiceController;
        public VoiceController VoiceCtrl { get { return m_VoiceController; } }

        private MovieManager m_MovieManager;
        public MovieManager MovieMng { get { return m_MovieManager; } }

        private CRIFileInstaller m_CRIFileInstaller;
        public CRIFileInstaller CRIFileInstaller { get { return m_CRIFileInstaller; } }

        private UI.UISettings m_UISettings;
        public UI.UISettings UISettings { get { return m_UISettings; } }

        /// <summary>
        /// The serialized references below come from the scene or prefab instead of being
        /// constructed. Start calls Setup on the global UI, message window and background manager
        /// without null checks, so these must be assigned.
        /// </summary>
        [SerializeField]
        private EffectManager m_EffectManager;
        public EffectManager EffectMng { get { return m_EffectManager; } }

        [SerializeField]
        private UI.Global.GlobalUI m_GlobalUI;
        public UI.Global.GlobalUI GlobalUI { get { return m_GlobalUI; } }

        [SerializeField]
        private FadeManager m_FadeManager;
        public FadeManager FadeMng { get { return m_FadeManager; } }

        [SerializeField]
        private UI.LoadingUI m_LoadingUI;
        public UI.LoadingUI LoadingUI { get { return m_LoadingUI; } }

        [SerializeField]
        private UI.TutorialTipsUI m_TutorialTipsUI;
        public UI.TutorialTipsUI TutorialTipsUI { get { return m_TutorialTipsUI; } }

        [SerializeField]
        private UI.CommonMessageWindow m_CommonMessageWindow;
        public UI.CommonMessageWindow CmnMsgWindow { get { return m_CommonMessageWindow; } }

        [SerializeField]
        private UI.ItemDetailWindow m_ItemDetailWindow;
        public UI.ItemDetailWindow ItemDetailWindow { get { return m_ItemDetailWindow; } }

        [SerializeField]
        private UI.CharaUnlockWindow m_CharaUnlockWindow;
        public UI.CharaUnlockWindow CharaUnlockWindow { get { return m_CharaUnlockWindow; } }

        [SerializeField]
        private UI.ConnectingUI m_ConnectingUI;
        public UI.ConnectingUI ConnectingIcon { get { return m_ConnectingUI; } }

        [SerializeField]
        private UI.WebViewWindow m_WebViewWindow;
        public UI.WebViewWindow WebView { get { return m_WebViewWindow; } }

        [SerializeField]
        private UI.BackGround.UIBackGroundManager m_BGManager;
        public UI.BackGround.UIBackGroundManager BackGroundManager { get { return m_BGManager; } }

        [SerializeField]
        private UI.TutorialMessage m_TutorialMessage;
        public UI.TutorialMessage TutorialMessage { get { return m_TutorialMessage; } }

        [SerializeField]
        private UI.UIInputBlock m_UIInputBlock;
        public UI.UIInputBlock InputBlock { get { return m_UIInputBlock; } }

        [SerializeField]
        private UI.OverlayUIPlayerManager m_OverlayUIManager;
        public UI.OverlayUIPlayerManager OverlayUIMng { get { return m_OverlayUIManager; } }

        [SerializeField]
        private SceneLoader m_SceneLoader;
        public SceneLoader SceneLoader { get { return m_SceneLoader; } }

        [SerializeField]
        private Camera m_UICamera;
        public Camera UICamera { get { return m_UICamera; } }

        [SerializeField]
        private Camera m_SaveAreaCamera;
        public Camera SaveAreaCamera { get { return m_SaveAreaCamera; } }

        [SerializeField]
        private PushNotificationService m_PushNotificationService;
        /// <summary>
        /// Latched once registration has actually been called, so later calls to
        /// RegisterPushNotificationService do nothing.
        /// </summary>
        private bool m_IsRegisteredPushNotificationService;

        /// <summary>
        /// Pending UnloadUnusedAssets operations. LateUpdate adds to this list, and Update removes
        /// entries as they finish.
        /// </summary>
        private List<AsyncOperation> m_UnloadUnusedAsyncOps = new List<AsyncOperation>();
        /// <summary>
        /// Set by RequesetUnloadUnusedAssets and cleared by LateUpdate, which turns it into exactly
        /// one unload operation.
        /// </summary>
        private bool m_IsRequestedUnloadUnusedAsync;

        /// <summary>
        /// Handle to the resident shader pack. PrepareAssetBundles creates it, and
        /// IsCompletePrepareAssetBundles polls it.
        /// </summary>
        private GalvitiaResource.Handler m_ResidentShaderPackResourceHandler;

        //============================================================


        //============================================================
        // 準備関連

        private enum ePrepareStep
        {
            /// <summary>
            /// UpdatePrepare has no case for None, so while the step is None the machine does
            /// nothing. The response callbacks set None on a null response, and nothing in this
            /// class moves it out again.
            /// </summary>
            None = -1,

            /// <summary>
            /// Start sets this value last, so UpdatePrepare only acts after every manager exists.
            /// </summary>
            Start = 0,

            /// <summary>
            /// Each Xxx step starts work and moves on in the same frame; the matching XxxWait step
            /// polls every frame until that work reports completion.
            /// </summary>
            PreLogin_NonStartup_PreparePDB = 1,

            PreLogin_NonStartup_PrepareNetwork = 2,
            PreLogin_NonStartup_PrepareNetworkWait = 3,
            PreLogin_NonStartup_AB = 4,
            PreLogin_NonStartup_ABWait = 5,
            PreLogin_NonStartup_Database = 6,
            PreLogin_NonStartup_DatabaseWait = 7,
            PreLogin_NonStartup_Sound = 8,
            PreLogin_NonStartup_SoundWait = 9,
            AutoLogin = 10,
            AutoLogin_Wait = 11,

            PostAutoLogin_QuestGetAll = 12,
            PostAutoLogin_QuestGetAllWait = 13,

            PostAutoLogin_Mission = 14,
            PostAutoLogin_MissionWait = 15,

            /// <summary>
            /// AutoSignup and its wait step come after PostAutoLogin_End numerically, but the run
            /// order is set only by the transitions in UpdatePrepare.
            /// </summary>
            PostAutoLogin_End = 16,

            AutoSignup = 17,
            AutoSignup_Wait = 18,

            End = 19,
        }

        /// <summary>
        /// Name of the scene treated as the startup scene. When Awake finds this scene active,
        /// preparation stops after the PDB step.
        /// </summary>
        private const string STARTUP_SCENE = "Title";
        /// <summary>
        /// When true, UpdatePrepare goes straight from the PDB step to End, skipping network,
        /// assets, database, sound and login.
        /// </summary>
        private bool m_IsAwakeFromStartup = false;  // 起動時最初のシーンからの処理であるか

        /// <summary>
        /// Guards OnSuspend and OnResume so that only a real suspend followed by a resume sends a
        /// resume request.
        /// </summary>
        private bool m_IsSuspended;
        /// <summary>
        /// Stays None until Start finishes, so Update before then runs no preparation.
        /// </summary>
        private ePrepareStep m_PrepareStep = ePrepareStep.None;

        /// <summary>
        /// Completion latches. Each Prepare method clears its flag, and the matching IsComplete
        /// method sets it the first time its condition holds.
        /// </summary>
        private bool m_IsCompletePrepareNetwork = false;        // NW周り
        private bool m_IsCompletePrepareAssetBundles = false;   // アセットバンドル読み込み
        private bool m_IsCompletePrepareDatabase = false;       // データベース
        private bool m_IsCompletePrepareSound = false;          // サウンド
        private bool m_IsCompletePreparePDB = false;            // PDB

        //============================================================

        private CharacterHandler m_CharaHndlForMenu;


        

        #region MonoBehaviour functions.
        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            // Only the instance that passes the singleton check seeds the random generator, caps
            // the frame rate at 30 and creates the InputTouch, Frame and JobQueue singletons.
            // Update calls into those singletons every frame.
            if (CheckInstance())
            {
                UnityEngine.Random.InitState(System.Environment.TickCount);
                Application.targetFrameRate = 30;

                InputTouch.Create();

                Frame.Create();

                JobQueue.Create();

                // 起動構成開始後最初のタイトルシーンアクセス
                Scene scene = SceneManager.GetActiveScene();
                if (scene.name == STARTUP_SCENE)
                {
                    m_IsAwakeFromStartup = true;
                }
                else
                {
                    m_IsAwakeFromStartup = false;
                }

                m_NotificationCtrl.OnAwake();
            }
        }

        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            // Both save stores are loaded before any manager is built, and
            // IsCompletePrepareDatabase and IsCompletePrepareSound later read LocalSaveData.Inst.
            // Update calls most of the managers created here without null checks, so it relies on
            // Start having run first.
            LocalSaveData.Inst.Load();
            AccessSaveData.Inst.Load();

            m_LoginManager = new LoginManager();

            m_SoundManager = new SoundManager();    // 先に作る必要あるもの
            m_VoiceController = new VoiceController();
            m_MovieManager = new MovieManager();

            m_CRIFileInstaller = new CRIFileInstaller();

            m_UISettings = new UI.UISettings();

            m_GlobalParameter = new GameGlobalParameter();

            m_DatabaseManager = new DatabaseManager();

            m_UserDataManager = new UserDataManager();

            m_TutorialManager = new TutorialManager();

            m_StoreManager = new StoreManager();

            m_QuestManager = new QuestManager();

            m_PresentManager = new PresentManager();
            

            m_FriendManager = new FriendManager();

            m_ShopManager = new ShopManager();

            m_MissionManager = new MissionManager();

            m_Gacha = new Gacha();

            m_CharacterManager = new CharacterManager();

            m_CharacterResourceManager = new CharacterResourceManager();
            m_TownResourceManager = new TownResourceManager();
            m_RoomResourceManager = new RoomObjectResourceManager();

            m_SpriteManager = new SpriteManager();

            m_GlobalUI.Setup();
            m_CommonMessageWindow.Setup();
            m_BGManager.Setup();

            // タイトル画面のCRIは動画用のDOL譲渡用Componentが残っているので削除する
            GameObject_Ext.RemoveComponent<CriWareErrorHandler>(this.gameObject);

            m_PrepareStep = ePrepareStep.Start;
        }

        /// <summary>
        /// Update
        /// </summary>
        private void Update()
        {
            // The local server clock advances by unscaled frame time, so Time.timeScale does not
            // slow it. The hourly resume check only runs once LoginManager exists and reports a
            // login.
            m_ServerTime = m_ServerTime.AddSeconds(Time.unscaledDeltaTime);

            // ログイン処理前でないかつ前回再開時除外日時から１時間で最終チェック日付と見做す
            if (LoginManager != null && LoginManager.IsLogined && m_ServerTime - m_LastServerTime > m_LastCheckedTimeWithThreshold)
            {
                // アプリ再開処理を要求する
                Request_ResumeGet();
                m_LastServerTime = m_ServerTime;
            }

            Frame.Instance.Update();
            InputTouch.Inst.Update();

            m_CRIFileInstaller.Update();

            m_SoundManager.Update();
            m_VoiceController.Update();
            m_MovieManager.Update();
            m_DatabaseManager.Update();
            m_UserDataManager.Update();
            m_StoreManager.Update();
            m_CharacterResourceManager.Update();
            m_TownResourceManager.Update();
            m_RoomResourceManager.Update();
            m_SpriteManager.Update();
            
            m_MissionManager.Update();
            m_CharacterManager.Update();

            // Preparation runs after all manager updates, so a Wait step sees the state the
            // managers reached in this frame.
            this.UpdatePrepare();

            // アセットアンロード監視
            for (int i = m_UnloadUnusedAsyncOps.Count - 1; i >= 0; --i)
            {
                // The list is walked backwards so RemoveAt does not skip the next entry.
                // GC.Collect runs only on the frame a removal empties the list, once per batch of
                // unloads.
                if (m_UnloadUnusedAsyncOps[i].isDone)
                {
                    m_UnloadUnusedAsyncOps.RemoveAt(i);
                    if (m_UnloadUnusedAsyncOps.Count <= 0)
                    {
                        GC.Collect();
                    }
                }
            }
        }

        /// <summary>
        /// Loads five PDB files and hands each binary to its own ProjDepend setter. The loads run
        /// one after another within a single call, and then the completion flag is set.
        /// </summary>
        public void PreparePDB()
        {
            ProjDepend.SetRHKBinary(PDBUtility.Load("pdb/rh.pdb"));
            ProjDepend.SetSIKBinary(PDBUtility.Load("pdb/si.pdb"));
            ProjDepend.SetRKBinary(PDBUtility.Load("pdb/rk.pdb"));
            ProjDepend.SetABKBinary(PDBUtility.Load("pdb/abk.pdb"));
            ProjDepend.SetACIVBinary(PDBUtility.Load("pdb/aciv.pdb"));
            m_IsCompletePreparePDB = true;
        }

        /// <summary>
        /// Only PreparePDB sets this flag, so the PDB step loads the files at most once per object.
        /// </summary>
        public bool IsCompletePreparePDB()
        {
            return m_IsCompletePreparePDB;
        }

        /// <summary>
        /// Sets the request timeout to 30 seconds, points the resource manager at the asset server,
        /// and sets up the CRI installer under the "CRI/" subpath of the same server. Readiness is
        /// polled later through IsCompletePrepareNetowrk.
        /// </summary>
        public void PrepareNetwork()
        {
            m_IsCompletePrepareNetwork = false;

            // 応答タイムアウト設定
            NetworkQueueManager.SetTimeoutSec(30);
            GalvitiaResourceManager.SetAssetbundleServer(AssetServerSettings.assetServerURL);

            // CRIコンテンツ同期機構も設定する
            m_CRIFileInstaller.Setup(AssetServerSettings.assetServerURL + "CRI/");
        }

        /// <summary>
        /// Returns false until the resource manager reports asset bundles ready. From then on it
        /// returns true and latches m_IsCompletePrepareNetwork.
        /// </summary>
        public bool IsCompletePrepareNetowrk()
        {
            // AssetServerの処理からまず
            if (!GalvitiaResourceManager.isReadyAssetbundle)
            {
                return false;
            }
            else
            {
                if (!m_IsCompletePrepareNetwork)
                {
                    m_IsCompletePrepareNetwork = true;

                }
            }

            return true;
        }

        /// <summary>
        /// Starts an asynchronous load of the resident shader pack. IsCompletePrepareAssetBundles
        /// must be called afterwards, because it reads the handle without a null check.
        /// </summary>
        public void PrepareAssetBundles()
        {
            m_IsCompletePrepareAssetBundles = false;
            m_ResidentShaderPackResourceHandler = GalvitiaResourceManager.LoadHandler("residentshaderpack/residentshaderpack.muast");
        }

        /// <summary>
        /// Polled each frame. A finished load that errored is retried and reports false. A pending
        /// load reports false. On the first success, the first ShaderVariantCollection among the
        /// loaded assets is warmed up, and the flag latches so later calls skip the warm-up.
        /// </summary>
        public bool IsCompletePrepareAssetBundles()
        {
            bool isSucceededAllHandler = true;

            if (m_ResidentShaderPackResourceHandler.IsDone)
            {
                if (m_ResidentShaderPackResourceHandler.IsError)
                {
                    GalvitiaResourceManager.RetryHandler(m_ResidentShaderPackResourceHandler);
                    isSucceededAllHandler = false;
                }
            }
            else
            {
                isSucceededAllHandler = false;
            }

            if (isSucceededAllHandler)
            {
                if (!m_IsCompletePrepareAssetBundles)
                {
                    for (int i = 0; i < m_ResidentShaderPackResourceHandler.assets.Length; ++i)
                    {
                        ShaderVariantCollection svc = m_ResidentShaderPackResourceHandler.assets[i] as ShaderVariantCollection;
                        if (svc != null)
                        {
                            svc.WarmUp();
                            break;
                        }
                    }
                }

                m_IsCompletePrepareAssetBundles = true;
            }

            return m_IsCompletePrepareAssetBundles;
        }

        /// <summary>NonStartupの準備ステップ</summary>
        public void PrepareDatabase()
        {
            // Clears the latch before starting, so IsCompletePrepareDatabase waits for this new
            // preparation rather than a previous one.
            m_IsCompletePrepareDatabase = false;
            m_DatabaseManager.Prepare();
        }

        /// <summary>
        /// Once the database has stopped preparing, runs a one-time setup from it: effects, then
        /// sound tables, then the voice controller, then UI settings. The voice controller is given
        /// the SoundManager only after Setup has loaded the sound tables into it.
        /// </summary>
        public bool IsCompletePrepareDatabase()
        {
            if (!m_DatabaseManager.IsPreparing() && !m_IsCompletePrepareDatabase)
            {
                m_IsCompletePrepareDatabase = true;

                m_EffectManager.SetupFromDB(DbMng.EffectListDB);
                m_EffectManager.SetupSound(m_SoundManager);
                
                // SoundManagerが内部で持ちまわっているサウンドDBを再セットアップする
                m_SoundManager.Setup(this.DbMng.SoundCueSheetDB, this.DbMng.SoundSeListDB, this.DbMng.SoundBgmListDB, this.DbMng.SoundVoiceListDB, this.DbMng.NamedListDB);
                
                // ボイスコントローラをセットアップ
                m_VoiceController.Setup(m_SoundManager);

                // 設定画面静的データセットアップ
                m_UISettings.Setup(LocalSaveData.Inst);
            }

            return m_IsCompletePrepareDatabase;
        }

        /// <summary>
        /// サウンド関連の準備ステップ
        /// </summary>
        /// <param name="isRegisterInstalledAcf"></param>
        public void PrepareSound(bool isRegisterInstalledAcf)
        {
            // The latch is cleared before any cue sheet load is started. IsCompletePrepareSound
            // then waits for these loads and applies the saved sound settings once they are done.
            m_IsCompletePrepareSound = false;

            // まず拡張サウンドが追加インストールで存在している場合
            if (isRegisterInstalledAcf)
            {
                m_SoundManager.RegisterInstalledAcf();
            }

            // 最低限必要なサウンド類
            int length = SoundDefine.BUILTIN_DATAS.GetLength(0);
            // GetLength(0) is the row count of the two-dimensional table. Each row supplies the
            // three strings passed to LoadCueSheet, so a table of four rows starts four loads.
            for (int i = 0; i < length; ++i)
            {
                m_SoundManager.LoadCueSheet(SoundDefine.BUILTIN_DATAS[i, 0], SoundDefine.BUILTIN_DATAS[i, 1], SoundDefine.BUILTIN_DATAS[i, 2]);
            }
        }

        /// <summary>
        /// Reports true only after the sound manager has no cue sheets loading. At that point the
        /// saved sound settings are applied exactly once.
        /// </summary>
        public bool IsCompletePrepareSound()
        {
            if (!m_SoundManager.IsLoadingCueSheets())
            {
                if (!m_IsCompletePrepareSound)
                {
                    m_SoundManager.ApplySaveData(LocalSaveData.Inst);
                    m_IsCompletePrepareSound = true;
                }
            }

            return m_IsCompletePrepareSound;
        }

        /// <summary>
        /// Advances at most one step per frame. The non-startup path runs PDB, network, asset
        /// bundles, database, sound, auto-login, quests, mission, End. From the startup scene it
        /// goes from PDB straight to End. The AutoLogin_Wait, QuestGetAllWait and AutoSignup_Wait
        /// steps do nothing, and only the response callbacks move the step on.
        /// </summary>
        private void UpdatePrepare()
        {
            switch (m_PrepareStep)
            {
                case ePrepareStep.Start:
                    if (m_IsAwakeFromStartup)
                    {
                        m_PrepareStep = ePrepareStep.PreLogin_NonStartup_PreparePDB;
                    }
                    else
                    {
                        m_PrepareStep = ePrepareStep.PreLogin_NonStartup_PreparePDB;
                    }
                    break;

                case ePrepareStep.PreLogin_NonStartup_PreparePDB:
                    if (!this.IsCompletePreparePDB())
                    {
                        this.PreparePDB();
                    }

                    if (m_IsAwakeFromStartup)
                    {
                        m_PrepareStep = ePrepareStep.End;
                    }
                    else
                    {
                        m_PrepareStep = ePrepareStep.PreLogin_NonStartup_PrepareNetwork;
                    }
                    break;

                case ePrepareStep.PreLogin_NonStartup_PrepareNetwork:
                    this.PrepareNetwork();
                    m_PrepareStep = ePrepareStep.PreLogin_NonStartup_PrepareNetworkWait;
                    break;

                case ePrepareStep.PreLogin_NonStartup_PrepareNetworkWait:
                    if (this.IsCompletePrepareNetowrk())
                    {
                        m_PrepareStep = ePrepareStep.PreLogin_NonStartup_AB;
                    }
                    break;

                case ePrepareStep.PreLogin_NonStartup_AB:
                    this.PrepareAssetBundles();
                    m_PrepareStep = ePrepareStep.PreLogin_NonStartup_ABWait;
                    break;

                case ePrepareStep.PreLogin_NonStartup_ABWait:
                    if (this.IsCompletePrepareAssetBundles())
                    {
                        m_PrepareStep = ePrepareStep.PreLogin_NonStartup_Database;
                    }
                    break;

                case ePrepareStep.PreLogin_NonStartup_Database:
                    this.PrepareDatabase();
                    m_PrepareStep = ePrepareStep.PreLogin_NonStartup_DatabaseWait;
                    break;

                case ePrepareStep.PreLogin_NonStartup_DatabaseWait:
                    if (this.IsCompletePrepareDatabase())
                    {
                        m_PrepareStep = ePrepareStep.PreLogin_NonStartup_Sound;
                    }
                    break;

                case ePrepareStep.PreLogin_NonStartup_Sound:
                    this.PrepareSound(false);
                    // The BGM cue sheet is loaded on top of the built-in set. SoundWait polls
                    // IsCompletePrepareSound, which checks IsLoadingCueSheets.
                    m_SoundManager.LoadCueSheet("BGM", "BGM.acb", "BGM.awb");
                    m_PrepareStep = ePrepareStep.PreLogin_NonStartup_SoundWait;
                    break;

                case ePrepareStep.PreLogin_NonStartup_SoundWait:
                    if (this.IsCompletePrepareSound())
                    {
                        m_PrepareStep = ePrepareStep.AutoLogin;
                    }
                    break;

                    // ここから連続する最後までバトンリレーの様につなげる
                case ePrepareStep.AutoLogin:
                    {
                        // Request_Login takes two callbacks. OnResponse_Login can redirect to
                        // signup, and OnResponse_GetAll advances to the quest step. A false return
                        // means no request was sent, so signup is tried instead.
                        bool isInvoked = this.LoginManager.Request_Login(this.OnResponse_Login, this.OnResponse_GetAll);
                        if (isInvoked)
                        {
                            m_PrepareStep = ePrepareStep.AutoLogin_Wait;
                        }
                        else
                        {
                            // 自動ログインできない場合は自動サインアップへ
                            m_PrepareStep = ePrepareStep.AutoSignup;
                        }
                    }
                    break;

                case ePrepareStep.AutoLogin_Wait:
                    break;

                case ePrepareStep.PostAutoLogin_QuestGetAll:
                    // クエスト関連の情報を全部ロード
                    Star.GameSystem.Inst.QuestMng.Request_QuestGetAll(this.OnResponse_QuestGetAll, true);
                    m_PrepareStep = ePrepareStep.PostAutoLogin_QuestGetAllWait;
                    break;

                case ePrepareStep.PostAutoLogin_QuestGetAllWait:
                    break;

                case ePrepareStep.PostAutoLogin_Mission:
                    m_MissionManager.Prepare();
                    m_PrepareStep = ePrepareStep.PostAutoLogin_MissionWait;
                    break;

                case ePrepareStep.PostAutoLogin_MissionWait:
                    if (m_MissionManager.IsDonePrepare())
                    {
                        m_PrepareStep = ePrepareStep.PostAutoLogin_End;
                    }
                    break;

                case ePrepareStep.PostAutoLogin_End:
                    m_PrepareStep = ePrepareStep.End;
                    break;

                case ePrepareStep.AutoSignup:
                    // On success, OnResponse_Signup sends the machine back to AutoLogin, so a new
                    // account still goes through the normal login path.
                    this.LoginManager.Request_Signup("FULLOPEN", String.Empty, this.OnResponse_Signup);
                    m_PrepareStep = ePrepareStep.AutoSignup_Wait;
                    break;

                case ePrepareStep.AutoSignup_Wait:
                    break;

                case ePrepareStep.End:
                    break;
            }
        }

        /// <summary>
        /// A null response sets None, which halts the state machine. A non-success result redirects
        /// to signup. On success the step stays at AutoLogin_Wait until OnResponse_GetAll moves it.
        /// </summary>
        private void OnResponse_Login(MeigewwwParam wwwParam, PlayerResponseTypes.Login param)
        {
            if (param == null)
            {
                // エラー時はスタートステップから
                m_PrepareStep = ePrepareStep.None;
                return;
            }

            WWWTypes.ResultCode result = param.GetResult();
            if (result != WWWTypes.ResultCode.SUCCEED)
            {
                m_PrepareStep = ePrepareStep.AutoSignup;
            }
        }

        /// <summary>
        /// Only a successful result advances to the quest step. A failed result shows an error
        /// window and leaves the step at AutoLogin_Wait, so no further preparation happens.
        /// </summary>
        private void OnResponse_GetAll(MeigewwwParam wwwParam, PlayerResponseTypes.Getall param)
        {
            if (param == null)
            {
                // エラー時はスタートステップから
                m_PrepareStep = ePrepareStep.None;
                return;
            }

            WWWTypes.ResultCode result = param.GetResult();
            if (result != WWWTypes.ResultCode.SUCCEED)
            {
                APIUtility.ShowErrorWindowNone(result.ToMessageString());
            }
            else
            {
                m_PrepareStep = ePrepareStep.PostAutoLogin_QuestGetAll;
            }
        }

        /// <summary>
        /// Chains the chapter request onto the quest response. This keeps the two loads in order
        /// before the mission step.
        /// </summary>
        private void OnResponse_QuestGetAll()
        {
            Star.GameSystem.Inst.QuestMng.Request_QuestChapterGetAll(this.OnResponse_QuestChapterGetAll, true);
        }

        /// <summary>
        /// The last link of the quest chain. Moving to PostAutoLogin_Mission lets UpdatePrepare
        /// start mission preparation on the next frame.
        /// </summary>
        private void OnResponse_QuestChapterGetAll()
        {
            m_PrepareStep = ePrepareStep.PostAutoLogin_Mission;
        }

        /// <summary>
        /// On success, returns to AutoLogin. On a non-success result, shows an error and stays in
        /// AutoSignup_Wait. On a null response, sets None, which halts preparation.
        /// </summary>
        private void OnResponse_Signup(MeigewwwParam wwwParam, PlayerResponseTypes.Signup param)
        {
            if (param == null)
            {
                // エラー時はスタートステップから
                m_PrepareStep = ePrepareStep.None;
                return;
            }

            WWWTypes.ResultCode result = param.GetResult();
            if (result == WWWTypes.ResultCode.SUCCEED)
            {
                m_PrepareStep = ePrepareStep.AutoLogin;
            }
            else
            {
                APIUtility.ShowErrorWindowNone(result.ToMessageString());
            }
        }

        /// <summary>
        /// LateUpdate
        /// </summary>
        private void LateUpdate()
        {
            // Unloads are started here, after the frame's Update work, and not as part of a scene
            // transition step. Update polls the resulting operations and removes them as they
            // finish.
            Frame.Instance.LateUpdate();

            // アセットのアンロードを待つ
            // NOTE:シーン遷移時にステップを追加するとシーンロード時にメモリが溢れる可能性があるため独立
            if (m_IsRequestedUnloadUnusedAsync)
            {
                // The flag is cleared before starting the operation, so any number of requests
                // made during a frame produce one UnloadUnusedAssets call.
                m_IsRequestedUnloadUnusedAsync = false;
                m_UnloadUnusedAsyncOps.Add(Resources.UnloadUnusedAssets());
            }
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        protected override void OnDestroy()
        {
            // Only the registered instance releases the shared sound, movie, installer, tips UI,
            // job queue and resource handlers, so destroying a duplicate leaves them intact.
            // base.OnDestroy runs in every case.
            if (this == Inst)
            {
                if (m_SoundManager != null)
                {
                    m_SoundManager.Destroy();
                }
                if (m_MovieManager != null)
                {
                    m_MovieManager.Destroy();
                }
                if (m_CRIFileInstaller != null)
                {
                    m_CRIFileInstaller.Destroy();
                }

                if (m_TutorialTipsUI != null)
                {
                    m_TutorialTipsUI.Destroy();
                }

                JobQueue.Release();
                GalvitiaResourceManager.UnloadHandlerAll();
            }
            base.OnDestroy();
        }
        #endregion // MonoBehaviour functions.

        #region Application functions
        /// <summary>
        /// Writes pending PreviewLabs PlayerPrefs values before the application exits.
        /// </summary>
        private void OnApplicationQuit()
        {
            PreviewLabs.PlayerPrefs.Flush();
        }

        /// <summary>
        /// A pause maps to suspend and an unpause to resume. The m_IsSuspended guard turns repeated
        /// events of the same kind into no-ops.
        /// </summary>
        private void OnApplicationPause(bool isPause)
        {
            if (isPause) { OnSuspend(); }
            else { OnResume(); }
        }

        private void OnSuspend()
        {
            if (m_IsSuspended) return;

            m_IsSuspended = true;
        }

        /// <summary>
        /// Only a resume that follows a recorded suspend sends the resume request. Update also
        /// sends one hourly while logged in.
        /// </summary>
        private void OnResume()
        {
            if (!m_IsSuspended) return;

            m_IsSuspended = false;

            Request_ResumeGet();
        }
        #endregion

        /// <summary>アプリ再開リクエスト</summary>
        public void Request_ResumeGet()
        {
            // Does nothing until preparation has reached End and every manager checked by
            // IsAvailable is present and ready. This covers calls from both OnResume and the
            // hourly check.
            if (!IsAvailable())
            {
                return;
            }

            // システムから復帰した時にスタミナ回復を再通知します。
            MeigewwwParam wwwParam = PlayerRequest.Resumeget(
                new PlayerRequestTypes.Resumeget()
                {
                    playerId = Star.GameSystem.Inst.UserDataMng.UserData.ID
                },
                this.OnResponse_ResumeGet);

            // The request is queued, and the stamina update happens later in OnResponse_ResumeGet.
            NetworkQueueManager.Request(wwwParam);
        }

        /// <summary>
        /// Quietly ignores an unfinished request, a system error, an unparsable body or a
        /// non-success result, leaving stamina unchanged. Otherwise it overwrites the local stamina
        /// state with the server's values.
        /// </summary>
        private void OnResponse_ResumeGet(MeigewwwParam wwwParam)
        {
            if (wwwParam.IsDone() && !wwwParam.IsSystemError())
            {
                string json = wwwParam.GetResponseJson();
                PlayerResponseTypes.Resumeget param = ResponseCommon.Deserialize<PlayerResponseTypes.Resumeget>(json);
                if (param == null)
                {
                    return;
                }

                WWWTypes.ResultCode result = param.GetResult();
                if (result != WWWTypes.ResultCode.SUCCEED)
                {
                    return;
                }

                // スタミナのデータを更新する
                UserData userData = Star.GameSystem.Inst.UserDataMng.UserData;

                // The maximum is set before the current value, so the new value is applied against
                // the server's new cap.
                userData.Stamina.SetValueMax(param.staminaMax);                     // スタミナ上限
                userData.Stamina.SetValue(param.stamina, false);                    // スタミナ
                userData.Stamina.SetRemainSecMax(param.recastTimeMax);              // スタミナ回復までの最大時間
                userData.Stamina.SetRemainSec(param.recastTime);                    // 次のスタミナ回復までの時間
            }
        }

        /// <summary>
        /// True for every step except End, including None after a failed response.
        /// </summary>
        private bool IsPreparing()
        {
            return m_PrepareStep != ePrepareStep.End;
        }

        /// <summary>
        /// 利用可能状態かどうか
        /// </summary>
        public bool IsAvailable()
        {
            // Returns false while preparing or if any listed manager is missing. Managers that
            // have their own IsAvailable must also report ready.
            if (IsPreparing())
            {
                return false;
            }
            if (m_GlobalParameter == null)
            {
                return false;
            }
            if (m_DatabaseManager == null)
            {
                return false;
            }
            if (m_QuestManager == null)
            {
                return false;
            }
            if (m_FriendManager == null)
            {
                return false;
            }
            if (m_ShopManager == null)
            {
                return false;
            }
            if (m_Gacha == null)
            {
                return false;
            }
            if (m_UserDataManager == null || !m_UserDataManager.IsAvailable())
            {
                return false;
            }
            if (m_CharacterManager == null || !m_CharacterManager.IsAvailable())
            {
                return false;
            }
            if (m_CharacterResourceManager == null || !m_CharacterResourceManager.IsAvailable())
            {
                return false;
            }
            if (m_TownResourceManager == null || !m_TownResourceManager.IsAvailable())
            {
                return false;
            }
            if (m_RoomResourceManager == null || !m_RoomResourceManager.IsAvailable())
            {
                return false;
            }
            if (m_SpriteManager == null)
            {
                return false;
            }
            if (m_EffectManager == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 未使用アセットのアンロードリクエスト
        /// </summary>
        public void RequesetUnloadUnusedAssets(bool isGCCollect = true)
        {
            // Repeated requests before the next LateUpdate collapse into one pending unload.
            if (m_IsRequestedUnloadUnusedAsync)
            {
                return;
            }
            m_IsRequestedUnloadUnusedAsync = true;
        }

        /// <summary>
        /// 未使用アセットのアンロード完了確認
        /// </summary>
        public bool IsCompleteUnloadUnusedAssets()
        {
            // True only when no request is waiting for LateUpdate and every started unload has
            // finished. Immediately after a request it is false, even before any operation exists.
            return (!m_IsRequestedUnloadUnusedAsync)
                && (m_UnloadUnusedAsyncOps.Count <= 0);
        }

        /// <summary>
        /// プッシュ通知サービスの登録
        /// </summary>
        public void RegisterPushNotificationService()
        {
            // If no service is assigned, the flag stays false, so a later call can still register
            // once one is present.
            if (!m_IsRegisteredPushNotificationService)
            {
                if (m_PushNotificationService != null)
                {
                    m_PushNotificationService.RegisterDevice();
                    m_IsRegisteredPushNotificationService = true;
                }
            }
        }

        #region プレビュー用キャラクタの生成と破棄機能
        /// <summary>
        /// メニュー表示用キャラハンドラ
        /// </summary>
        public CharacterHandler CharaHndlForMenu { get { return m_CharaHndlForMenu; } }

        /// <summary>
        /// メニュー用キャラハンドラ（任意）の生成
        /// </summary>
        /// <param name="charaID">キャラクタID</param>
        /// <param name="weaponID">武器ID</param>
        /// <param name="parent">親のトランスフォーム参照</param>
        /// <returns>キャラクタハンドラ</returns>
        public CharacterHandler PrepareCharaHndlForMenu(int charaID, int weaponID, Transform parent = null)
        {
            // The previous menu character is destroyed first, so at most one exists at a time. The
            // new one is built from a fresh CharacterParam with the given character ID and no
            // weapon.
            this.DestroyCharaHndlForMenu();

            // キャラクタ情報生成
            CharacterListDB_Param charaListParam = CharacterListDB_Ext.GetParam(DbMng.CharaListDB, charaID);
            CharacterParam charaParam = new CharacterParam();
            CharacterUtility.SetupCharacterParam(charaParam, -1, charaID, 1, 99, 0, 0);

            WeaponParam weaponParam = null;

            // キャラハンドラを生成する
            m_CharaHndlForMenu = CharaMng.InstantiateCharacter(charaParam, null, weaponParam, eCharaResourceType.Player, charaListParam.m_ResourceID, CharacterDefine.eMode.Menu, true, CharacterDefine.eFriendType.None, "CHARA_MENU", parent);
            // A successfully created handler is prepared and then placed at height 10000. This
            // keeps it out of view while it remains available as the menu character.
            if (m_CharaHndlForMenu != null)
            {
                // キャラクタのリソースを生成
                m_CharaHndlForMenu.Prepare();

                // 描画対象から外れるように原点から離し遠くに置く
                m_CharaHndlForMenu.CacheTransform.position = new Vector3(0f, 10000f, 0f);
            }

            return m_CharaHndlForMenu;
        }

        /// <summary>
        /// メニュー用キャラクタハンドラの生成
        /// </summary>
        /// <param name="charaMngID">ユーザのキャラクタ制御ID</param>
        /// <returns>キャラクタハンドラ</returns>
        public CharacterHandler PrepareCharaHndlForMenu(long charaMngID, Transform parent = null)
        {
            // The previous menu character is destroyed before the lookup. If no user character
            // matches charaMngID, the method returns null and there is no menu character.
            this.DestroyCharaHndlForMenu();

            // 引数のユーザIDから
            UserCharacterData userChara = this.UserDataMng.GetUserCharaData(charaMngID);
            if (userChara == null)
            {
                return null;
            }

            // キャラクタ情報生成
            CharacterParam charaParam = userChara.Param;
            // Uses the user character's own CharacterParam rather than building a fresh one as the
            // other overload does. The resource ID still comes from the character list database.
            CharacterListDB_Param charaListParam = CharacterListDB_Ext.GetParam(DbMng.CharaListDB, charaParam.CharaID);

            WeaponParam weaponParam = null;

            // キャラハンドラを生成する
            m_CharaHndlForMenu = CharaMng.InstantiateCharacter(charaParam, null, weaponParam, eCharaResourceType.Player, charaListParam.m_ResourceID, CharacterDefine.eMode.Menu, true, CharacterDefine.eFriendType.None, "CHARA_MENU", parent);
            if (m_CharaHndlForMenu != null)
            {
                // キャラクタのリソースを生成
                m_CharaHndlForMenu.Prepare();

                // 描画対象から外れるように原点から離し遠くに置く
                m_CharaHndlForMenu.CacheTransform.position = new Vector3(0f, 10000f, 0f);
            }

            return m_CharaHndlForMenu;
        }

        /// <summary>
        /// メニュー表示用キャラハンドラの破棄
        /// </summary>
        public void DestroyCharaHndlForMenu()
        {
            // Clears the reference after destroying the character, so repeated calls and the
            // Prepare overloads do nothing when nothing is held.
            if (m_CharaHndlForMenu != null)
            {
                CharaMng.DestroyChara(m_CharaHndlForMenu);
                m_CharaHndlForMenu = null;
            }
        }

        /// <summary>
        /// Only turns rendering off and keeps the handler, so ResumeCharaHndlForMenu can show it
        /// again without rebuilding.
        /// </summary>
        public void SuspendCharaHndlForMenu()
        {
            if (m_CharaHndlForMenu != null)
            {
                m_CharaHndlForMenu.SetEnableRender(false);
            }
        }

        public void ResumeCharaHndlForMenu()
        {
            if (m_CharaHndlForMenu != null)
            {
                m_CharaHndlForMenu.SetEnableRender(true);
            }
        }
        #endregion // CharaHndlForMenu

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed at compile time
        /// unless APP_DEBUG is defined. When present, it logs the report count and then each
        /// report's time and text.
        /// </summary>
        [System.Diagnostics.Conditional("APP_DEBUG")]
        public void DebugLogCrashReport()
        {
            CrashReport[] reports = CrashReport.reports;
            if (reports != null)
            {
                UnityEngine.Debug.Log("Crash reports (" + reports.Length + ")");
                foreach (CrashReport r in reports)
                {
                    UnityEngine.Debug.Log(" Crash: " + r.time + " >> " + r.text);
                }
            }
            else
            {
                UnityEngine.Debug.Log("Crash reports is not found.");
            }
        }
    }
}
