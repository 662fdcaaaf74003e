/*
 * Runs one battle scene as a mode state machine (Prepare, BattleMain, BattleFinished, Destroy)
 * that an outside owner drives by calling SystemAwake once and then SystemUpdate and
 * SystemLateUpdate every frame. SystemAwake builds the shared BattleSystemData either from a saved
 * response or from scratch, taking each missing part first from the quest manager's work data and
 * only then generating it. SystemUpdate advances the time scaler, timer and drop objects, then
 * hands the frame to the step function for the current mode and resets the step counter whenever
 * the mode changes. The turn helpers here build the action order for a wave, start and end each
 * turn, skip turns of disabled characters, and stage stun effects. Together-attack gauge charge is
 * worked out from each turn's command result.
 */
using UnityEngine;
using System.Collections.Generic;

using Star.UI;
using Star.UI.Battle;
using Debug = UnityEngine.Debug;

namespace Star
{
	//========================================================
	// [シーン管理(スタンドアロン)]バトルシステム.
	//========================================================
	public partial class BattleSystem : MonoBehaviour
	{
		//================================================================
		// 定数.
		//================================================================
		private readonly float[] TURN_PRE_END_EVENT_WAIT_TIMES = new float[]
		{
			1.5f,
			1.5f,
			2.6f,
		};

		const float NOTICE_WAIT_TIME = 1.8f;

		const float AFTER_ORDER_SLIDE_WAIT_TIME = 0.3f;

		const float POST_SLILL_CARD_EXE_WAIT_TIME = 1.8f;
		const float POST_COMMAND_EXE_WAIT_TIME = 0.2f;
		const float POST_COMMAND_EXE_WAIT_TIME_TOGETHER_ATTACK_NOT_EFFECT = 0.5f;
		const float TOGETHER_ATTACK_NOT_EFFECT_WAIT_TIME = 1.5f;

		const float POST_TOGETHER_ATTACK_OF_TURN_OWNER_WAIT_TIME = 2f;
		const float POST_TOGETHER_ATTACK_OF_TURN_OWNER_WAIT_TIME_NOHIT = 0.8f;

		const float BATTLE_START_WAVEIN_WAIT_TIME = 0.65f;

		const float WAVEOUT_PRE_ZOOM_WAIT_TIME = 0.23f;
		const float WAVEOUT_PRE_FADE_WAIT_TIME = 0.7f;

		const float BATTLE_CLEAR_ZOOM_WAIT_TIME = 1.1f;
		const float BATTLE_CLEAR_MINIMUM_WAIT_TIME = 3.5f;

		/// <summary>
		/// Also passed to TimeScaler.SetChangeTimeScale in StunApplyProcess as the length of the
		/// stun time-scale change.
		/// </summary>
		const float STUN_OCCUR_WAIT_TIME = 0.10000001f;
		const float STUN_APPLY_WAIT_TIME = 1.5f;

		const float GAME_OVER_MINIMUM_WAIT_TIME = 3f;

		//================================================================

		[SerializeField] BattlePosLocator m_PosLocator_Player;

		/// <summary>
		/// The enemy side has an array of locators, while the player side uses a single locator.
		/// </summary>
		[SerializeField] BattlePosLocator[] m_PosLocator_Enemy;

		[SerializeField] Transform m_CenterLocator_Player;

		[SerializeField] Transform m_CenterLocator_Enemy;

		[SerializeField] BattleFriendCutIn m_FriendCutIn;

		[SerializeField] BattleTitleCutIn m_TitleCutIn;

		[SerializeField] BattleUniqueSkillCutIn m_UniqueSkillCutIn;

		[SerializeField] Camera m_ResultCamera;

		/// <summary>
		/// Serialized, so the Inspector value replaces this default of 1.3 units up.
		/// </summary>
		[SerializeField] Vector3 uiTurnOwnerMarkerPosOffset = new Vector3(0f, 1.3f, 0f);

		//================================================================
		// バトルシステムデータ.
		//================================================================
		private BattleSystemData m_BSD;

		/// <summary>
		/// Null until SystemAwakeCommonConstruct has run.
		/// </summary>
		public BattleSystemData BSD
		{
			get { return m_BSD; }
		}

		/// <summary>
		/// Guards both repeat construction in SystemAwakeCommonConstruct and every SystemUpdate
		/// call. Until it is set, updates do nothing.
		/// </summary>
		private bool m_IsAwaked = false;

		private Transform m_ObjRoot;

		// 背景に関わるほぼ全部.
		private BattleBG m_BattleBG;

		private ABResourceLoader m_BgLoader;

		private ABResourceObjectHandler m_BgResourceObjHndl;

		/// <summary>
		/// Index 0 is the player party and index 1 the enemy party, as PlayerParty and EnemyParty
		/// show. The loops over both parties run i from 0 to 1. The elements start null and are
		/// filled elsewhere.
		/// </summary>
		private BattlePartyData[] m_Parties = new BattlePartyData[2];

		public BattlePartyData[] Parties
		{
			get { return m_Parties; }
		}

		public BattlePartyData PlayerParty
		{
			get { return m_Parties[0]; }
		}

		public BattlePartyData EnemyParty
		{
			get { return m_Parties[1]; }
		}

		public BattleBG BattleBG {
			get { return m_BattleBG; }
		}

		private Camera m_MainCamera;

		public Camera MainCamera {
			get { return m_MainCamera; }
		}

		public Camera ResultCamera
		{
			get { return m_ResultCamera; }
		}

		private BattleCamera m_BattleCamera;

		public BattleCamera BattleCamera {
			get { return m_BattleCamera; }
		}

		private Transform m_MainCameraTransform;

		public Transform MainCameraTransform {
			get { return m_MainCameraTransform; }
		}

		private SkillActionPlayer m_SkillActionPlayer;

		public SkillActionPlayer SkillActionPlayer {
			get { return m_SkillActionPlayer; }
		}

		public Transform CenterLocator_Player
		{
			get { return m_CenterLocator_Player; }
		}

		public Transform CenterLocator_Enemy
		{
			get { return m_CenterLocator_Enemy; }
		}

		public BattleUniqueSkillCutIn UniqueSkillCutIn {
			get { return m_UniqueSkillCutIn; }
		}

		private string m_BgmCueName;

		/// <summary>
		/// Advanced by Time.deltaTime at the start of each awake SystemUpdate, before the mode step
		/// runs.
		/// </summary>
		private SimpleTimer m_Timer = new SimpleTimer(0f);

		//================================================================
		// バトルインプット周り.
		//================================================================
		private BattleOrder m_Order;

		public BattleOrder Order {
			get { return m_Order; }
		}

		private BattleResult m_Result;

		private QuestListDB_Param m_QuestParam;

		public QuestListDB_Param QuestParam {
			get { return m_QuestParam; }
		}

		private BattleMasterOrbData m_MasterOrbData;

		/// <summary>
		/// Reset on every SetupWaveData, so input never carries across waves.
		/// </summary>
		private BattleInputData m_InputData = new BattleInputData();

		/// <summary>
		/// Command executed in the current turn. TurnEndProcess reads its SolveResult for gauge
		/// charge and clears it, and ClearExecCommand runs at wave setup and at turn end.
		/// </summary>
		private BattleCommandData m_ExecCommand;

		private BattleDropObjectManager m_DropObjectManager;

		// 最後の一撃.
		private BattleDorrivikJumpScene m_DorrivikJumpScene;

		private BattleUniqueSkillScene m_UniqueSkillScene;

		private List<string> m_UniqueSkillSceneUnloadCueSheetNames = null;

		public BattleUniqueSkillScene UniqueSkillScene {
			get { return m_UniqueSkillScene; }
		}

		/// <summary>
		/// True exactly while a unique-skill scene object is held.
		/// </summary>
		public bool IsInUniqueSkillScene {
			get {
				if (m_UniqueSkillScene != null) {
					return true;
				}
				return false;
			}
		}

		private CharacterHandler m_LastBlowCharaHndl = null;

		private bool m_IsRequestLastBlow = false;

		public bool IsRequestLastBlow {
			get { return m_IsRequestLastBlow; }
		}

		/// <summary>
		/// One drop entry per character handler, keyed by handler identity.
		/// </summary>
		private Dictionary<CharacterHandler, BattleDropItem> m_DropItemsFromChara = new Dictionary<CharacterHandler, BattleDropItem>();

		private bool m_PlayedWarningVoice = false;

		//================================================================
		// バトルチュートリアル.
		//================================================================
		private BattleTutorial m_Tutorial = new BattleTutorial();

		public BattleTutorial Tutorial {
			get { return m_Tutorial; }
		}

		//================================================================
		// バトルオプション.
		//================================================================
		private BattleOption m_Option = new BattleOption();

		public BattleOption Option {
			get { return m_Option; }
		}

		//================================================================
		//時間スケーラー.
		//================================================================
		private BattleTimeScaler m_Scaler = new BattleTimeScaler();

		public BattleTimeScaler TimeScaler {
			get { return m_Scaler; }
		}

		//================================================================
		// バトル結果.
		//================================================================
		public BattleResult QuestResult {
			get { return m_Result; }
		}

		//================================================================
		// オート用.
		//================================================================
		// 最後に参加したフレンドID.
		private int m_InstaniatedFriendCharaID = -1;

		// 自動編成.
		private bool m_ExecutedMemberChange = false;

		private bool m_IsGoBackFriendCheck = false;

		/// <summary>
		/// This list and the next are both emptied at the end of every TurnEndProcess.
		/// </summary>
		private List<AutoMemberChangeData> m_AutoMemberChangeDatas = new List<AutoMemberChangeData>();
		private List<DeadCharaData> m_DeadPlayerDatas = new List<DeadCharaData>();

		private bool m_IsEnableTouchChangeTarget = false;

		/// <summary>
		/// Outside the tutorial this returns the stored flag. During the tutorial the flag passes
		/// through only in three cases: the wave-0 target step, the wave-1 tips step while WaveIdx
		/// is still 0, and eSeq.Max. Any other tutorial step returns false whatever was set.
		/// </summary>
		public bool IsEnableTouchChangeTarget
		{
			get
			{
				BattleTutorial.eSeq seq = m_Tutorial.GetSeq();
				if (seq != BattleTutorial.eSeq.None) {
					if (   seq == BattleTutorial.eSeq._05_WAVE_IDX_0_TARGET
						|| (seq == BattleTutorial.eSeq._07_WAVE_IDX_1_TIPS_START && BSD.WaveIdx == 0)
						|| seq == BattleTutorial.eSeq.Max
					) {
						return m_IsEnableTouchChangeTarget;
					}

					return false;
				}

				return m_IsEnableTouchChangeTarget;
			}

			set { m_IsEnableTouchChangeTarget = value; }
		}

		//================================================================
		// ステートマシン.
		//================================================================

		// 行動順ソート用
		private List<SortData> m_SortDatas = new List<SortData>();

		/// <summary>
		/// IsPrepareing compares with &lt;=, so the declared order of eMode members matters.
		/// Reordering the enum would change which modes count as preparing.
		/// </summary>
		private eMode m_Mode = eMode.None;

		// ターン終了プロセスの多くがステートプロセスである為、メインから呼べるようにメンバ化.
		private int m_TurnPreEndStep = 0;

		private eInterruptFriendOccurredSituation m_InterruptFriendOccurredSituation = eInterruptFriendOccurredSituation.None;

		private eMainStep m_MainStep;

		//================================================================
		// 準備.
		//================================================================
		private bool m_IsFirstPrepared;

		private ePrepareStep m_PrepareStep;

		/// <summary>
		/// Two lists of character handlers used while preparing.
		/// </summary>
		private List<CharacterHandler>[] m_PrepareCharaHndls = new List<CharacterHandler>[]
		{
			new List<CharacterHandler>(),
			new List<CharacterHandler>(),
		};

		/// <summary>
		/// Eight preparation flags, all starting true.
		/// </summary>
		private bool[] m_IsNeedPrepares = new bool[] { true, true, true, true, true, true, true, true };

		//================================================================

		/// <summary>
		/// システム起動
		/// </summary>
		public void SystemAwake()
		{
			// The result is ignored. A second call returns false at once because m_IsAwaked is
			// already set, so nothing is rebuilt.
			if (SystemAwakeCommonConstruct(GameSystem.Inst.QuestMng.WorkRecvID, GameSystem.Inst.QuestMng.WorkQuestID)) {
			}
		}

		/// <summary>
		/// システム起動の共通構築
		/// </summary>
		bool SystemAwakeCommonConstruct(long recvID, int questID)
		{
			// すでに起動済みなら何もしない.
			if (m_IsAwaked) {
				return false;
			}

			// 起動済みフラグを立てる.
			m_IsAwaked = true;

			// チュートリアル用クエストならばチュートリアルの進行があるためフラグを立てる.
			bool isTutorialStep = false;
			{
				// Tutorial mode needs both this tutorial sequence and this exact quest ID. When it
				// applies, saved battle data is ignored below and the battle tutorial sequence is
				// started.
				eTutorialSeq seq = GameSystem.Inst.TutorialMng.GetTutoarialSeq();
				if (   seq == eTutorialSeq.ADVPrologueIntro2Played_NextIsQuestLogSet
					&& questID == 1100010) {
					isTutorialStep = true;
				}
			}

			// バトルで利用されるオブジェクトの配置を行う.
			m_ObjRoot = gameObject.transform;

			QuestManager questMng = GameSystem.Inst.QuestMng;

			// 常用オブジェクトをキャッシュしておく.
			{
				// Camera.main must exist and carry a BattleCamera component. Otherwise these
				// lookups fail or leave m_BattleCamera null.
				m_MainCamera = Camera.main;
				m_MainCameraTransform = Camera.main.transform;
				m_BattleCamera = m_MainCamera.GetComponent<BattleCamera>();

				// アクションスキルを準備.
				m_SkillActionPlayer = gameObject.GetComponent<SkillActionPlayer>();
				// The SkillActionPlayer must sit on this same GameObject. It gets a back-reference
				// to this system before anything else uses it.
				m_SkillActionPlayer.Setup(this);

				m_DropObjectManager = new BattleDropObjectManager();

				// Reuses a result already held by the quest manager. A new one is created only
				// when none exists.
				m_Result = questMng.GetResult();

				if (m_Result == null) {
					m_Result = questMng.CreateResult(questID, false);
				}

				// If no quest data is found, m_QuestParam keeps its earlier value, and later steps
				// such as GetWaveNum still read it.
				QuestManager.QuestData qd = questMng.GetQuestData(questID);
				if (qd != null) {
					m_QuestParam = qd.m_Param;
				}
			}

			// セーブデータを取り出し.
			bool isExistSaveData = isTutorialStep == false && questMng.IsExistSaveResponse();
			// Restoring can still return null. The null check below then falls back to a fresh
			// BattleSystemData.
			if (isExistSaveData) {
				m_BSD = BattleUtility.SaveResponseToBSD(questMng.SaveResponse);
			}

			// 復元できなかった場合は新規で作成.
			if (m_BSD == null) {
				m_BSD = new BattleSystemData();
			}

			// These fields are overwritten even on restored data. Phase goes back to 0, and
			// WaveNum is recomputed from the quest parameters rather than taken from the save.
			m_BSD.Ver = "1.0.3";
			m_BSD.Phase = 0;
			m_BSD.RecvID = recvID;
			m_BSD.QuestID = questID;
			m_BSD.WaveNum = QuestListDB_Ext.GetWaveNum(ref m_QuestParam);

			//--------------------------------------------------------
			// バトル側とやり取りするデータのみ.

			// バトルゲージ.
			if (m_BSD.Gauge == null) {
				// From here on, each part is filled only if it is missing. The priority is
				// restored save data, then quest manager work data, then freshly calculated data.
				m_BSD.Gauge = new BattleTogetherGauge();
			}

			// タウンバフ.
			if (m_BSD.TBuff == null) {
				m_BSD.TBuff = questMng.WorkTBuff;
				if (m_BSD.TBuff == null) {
					m_BSD.TBuff = Star.Town.TownBuff.CalcTownBuff();
				}
			}

			// 出現エネミー.
			if (m_BSD.Enemies == null) {
				m_BSD.Enemies = questMng.WorkEnemies;
				if (m_BSD.Enemies == null) {
					BattleUtility.CreateOccurEnemy(ref m_QuestParam, out m_BSD.Enemies);
				}
			}

			// ドロップ用.
			if (m_BSD.ScheduleItems == null || m_BSD.ScheduleItems.Count == 0) {
				m_BSD.ScheduleItems = questMng.WorkScheduleItems;
				if (m_BSD.ScheduleItems == null || m_BSD.ScheduleItems.Count == 0) {
					
					// ドロップ用の元データを作成する.
					List<int> charaIDs = CalcPlayerCharaIDs(m_BSD.PtyMngID);
					float prob_add = BattleUtility.CalcDropItemProbAdd(charaIDs, ref m_QuestParam);

					BattleUtility.CreateScheduleDropItems(m_BSD.Enemies, prob_add, out m_BSD.ScheduleItems);
				}
			}

			// 結果にも持たせます.

			m_Result.SetupDropItems(m_BSD.ScheduleItems, m_BSD.WaveIdx);

			// A missing or empty PLs array is replaced by six slots. Each slot gets a fresh battle
			// param and four empty commands.
			if (m_BSD.PLs == null || m_BSD.PLs.Length == 0) {
				m_BSD.PLs = new BattleSystemDataForPL[6];
				for (int i = 0; i < m_BSD.PLs.Length; ++i) {
					BattleSystemDataForPL temp = new BattleSystemDataForPL();
					temp.Param = new CharacterBattleParam();

					temp.Cmds = new BattleCommandData[4];
					for (int k = 0; k < temp.Cmds.Length; ++k) {
						temp.Cmds[k] = new BattleCommandData();
					}

					m_BSD.PLs[i] = temp;
				}
			}

			// Default join order is the identity mapping: slot i joins at position i, giving 0 to
			// 5.
			if (m_BSD.PLJoinIdxs == null || m_BSD.PLJoinIdxs.Length == 0) {
				m_BSD.PLJoinIdxs = new int[6];
				for (int i = 0; i < m_BSD.PLJoinIdxs.Length; ++i) {
					m_BSD.PLJoinIdxs[i] = i;
				}
			}

			//--------------------------------------------------------

			// チュートリアルステップならここでスタートさせる.
			if (isTutorialStep) {
				m_Tutorial.SetSeq(BattleTutorial.eSeq._00_WAVE_IDX_0_TIPS_START);
			}

			// バトルステップの変更.
			m_Mode = eMode.Prepare;
			SetPrepareStep(ePrepareStep.First);

			// ローディングビュー表示.
			GameSystem.Inst.LoadingUI.OpenQuickIfNotDisplay(Star.UI.LoadingUI.eDisplayMode.Default, eTipsCategory.None);

			return true;
		}

		/// <summary>
		/// プレイヤーのキャラIDを計算
		/// </summary>
		List<int> CalcPlayerCharaIDs(long partyMngID)
		{
			GameGlobalParameter gparam = GameSystem.Inst.GlobalParam;
			UserDataManager udm = GameSystem.Inst.UserDataMng;

			UserBattlePartyData upd = null;

			// A party ID of -1 means the party currently selected in local save data. Any other
			// value is looked up by its ID.
			if (partyMngID == -1) {
				upd = udm.UserBattlePartyDatas[LocalSaveData.Inst.SelectedPartyIndex];
			} else {
				upd = udm.GetUserBattlePartyData(partyMngID);
			}

			List<int> charaIDs = new List<int>();
			// Checks five member slots. Slots whose user character is not found keep charaID -1
			// and are skipped, so the list can be shorter than five.
			for (int i = 0, size = 5; i < size; ++i) {
				int charaID = -1;
				long MyUserCharaID = upd.GetMemberAt(i);

				UserCharacterData ucd = udm.GetUserCharaData(MyUserCharaID);
				if (ucd != null) {
					charaID = ucd.Param.CharaID;
				}

				if (charaID != -1) {
					charaIDs.Add(charaID);
				}
			}

			// A CPU friend set in the quest takes priority. The support character is added only
			// when there is no CPU friend and both friend and support data exist. For example,
			// three members plus CPU friend 42 gives [a, b, c, 42].
			if (m_QuestParam.m_CpuFriendCharaID != -1) {
				charaIDs.Add(m_QuestParam.m_CpuFriendCharaID);
			} else if (gparam.QuestFriendData != null && gparam.QuestUserSupportData != null) {
				charaIDs.Add(gparam.QuestUserSupportData.CharaID);
			}

			return charaIDs;
		}

		/// <summary>
		/// UIだけを破棄.
		/// </summary>
		public void SystemDestoryOnlyUI()
		{
			// Does nothing before SystemAwake, since the mode is still None then.
			if (m_Mode == eMode.None) {
				return;
			}

			// This flag is the only difference from SystemDestory. The destroy steps read it to
			// decide how much to tear down.
			m_IsDestroyOnlyUI = true;
			m_Mode = eMode.Destroy;

			SetDestroyStep(eDestroyStep.First);
		}

		/// <summary>
		/// UIだけを破棄.
		/// </summary>
		public bool IsComplteDestoryOnlyUI()
		{
			// Same test as IsComplteDestory. Which kind of teardown happened depends on the flag
			// set by the request.
			return m_Mode == eMode.Destroy && m_DestroyStep == eDestroyStep.End;
		}

		/// <summary>
		/// システム破棄.
		/// </summary>
		public void SystemDestory()
		{
			if (m_Mode == eMode.None) {
				return;
			}

			m_IsDestroyOnlyUI = false;
			m_Mode = eMode.Destroy;

			SetDestroyStep(eDestroyStep.First);
		}

		/// <summary>
		/// システムがすべての破棄を完了しているか.
		/// </summary>
		public bool IsComplteDestory()
		{
			return m_Mode == eMode.Destroy && m_DestroyStep == eDestroyStep.End;
		}

		/// <summary>
		/// システム全体を更新します.
		/// </summary>
		public void SystemUpdate()
		{
			// The scaler, timer and drop objects update before the mode step, so that step sees
			// this frame's values.
			if (!m_IsAwaked) {
				return;
			}

			m_Scaler.Update();

			m_Timer.Update(Time.deltaTime);

			m_DropObjectManager.Update();

			eMode nextMode = m_Mode;

			// 各ステートごとにフレームワークプロセスを行っています.
			// 終了時に次のステートなどの返り値を持っています.
			switch (m_Mode) {
				case eMode.Prepare:
					nextMode = Update_Prepare();
					break;
				case eMode.BattleMain:
					nextMode = Update_Main();
					break;
				// BattleFinished has no per-frame work. The mode stays the same until something
				// else changes it.
				case eMode.BattleFinished:
					break;
				case eMode.Destroy:
					nextMode = Update_Destroy();
					break;
			}

			// モードに変化があればステートを次に進める.
			if (nextMode != m_Mode) {
				m_Mode = nextMode;
				switch (m_Mode) {
					case eMode.Prepare:
						SetPrepareStep(ePrepareStep.First);
						break;
					case eMode.BattleMain:
						SetMainStep(eMainStep.First);
						break;
					case eMode.BattleFinished:
						break;
					case eMode.Destroy:
						break;
				}
			}
		}

		public void SystemLateUpdate()
		{
			// Not guarded by m_IsAwaked. Before awake the mode is None, so no case does any work.
			switch (m_Mode) {
				case eMode.Prepare:
					break;
				case eMode.BattleMain:
					LateUpdate_Main();
					break;
				case eMode.BattleFinished:
					break;
				case eMode.Destroy:
					break;
			}
		}

		/// <summary>
		/// Unity calls this when the object is destroyed. It tears down the battle UI if it still
		/// exists, and clearing the field stops it from being destroyed twice.
		/// </summary>
		private void OnDestroy()
		{
			if (m_BattleUI != null) {
				m_BattleUI.Destroy();
				m_BattleUI = null;
			}
		}

		public bool IsPrepareing()
		{
			return m_Mode <= eMode.Prepare;
		}

		public bool IsBattleFinished()
		{
			return m_Mode == eMode.BattleFinished;
		}

		[SerializeField] UI.Battle.BattleUI m_BattleUI = null;

		bool m_IsDestroyOnlyUI = false;

		eDestroyStep m_DestroyStep = eDestroyStep.First;

		int m_PrepareStatus_Sound = 0;

		private bool CheckClearAllWave()
		{
			// Only the last wave can clear everything. For example, with WaveNum 3 this needs
			// WaveIdx 2 and every enemy dead.
			if (BSD.WaveIdx != BSD.WaveNum - 1) {
				return false;
			}

			if (!EnemyParty.CheckDeadAll()) {
				return false;
			}
			return true;
		}

		private bool CheckClearCurrentWave()
		{
			if (!EnemyParty.CheckDeadAll()) {
				return false;
			}
			return true;
		}

		private bool CheckGameOver()
		{
			return PlayerParty.CheckDeadAll();
		}

		private bool IsWarningWave()
		{
			// A warning wave is always the last wave of a quest flagged with m_IsWarning == 1.
			if (m_QuestParam.m_IsWarning == 1 && BSD.WaveIdx == BSD.WaveNum - 1) {
				return true;
			}
			return false;
		}

		private void SetupWaveData(int waveIndex)
		{
			BSD.WaveIdx = waveIndex;
			m_IsAfterOrderSlide = false;


			// ウェーブのタイミングで行う処理.
			PlayerParty.WavePreProcess(BSD.WaveIdx);
			EnemyParty.WavePreProcess(BSD.WaveIdx);

			// オーダーの計算とセットを行っている.
			if (m_Order == null) {
				// The order object is created once and reset on later waves, which keeps the same
				// gauge reference.
				m_Order = new BattleOrder(BSD.Gauge);
			} else {
				m_Order.Reset();
			}

			// オーダーフレームを作っている.
			for (int i = 0; i < 2; ++i) {
				for (int j = 0; j < 3; ++j) {
					CharacterHandler chara_h = (CharacterHandler)m_Parties[i].GetMember((BattleDefine.eJoinMember)j);

					if (chara_h != null) {
						if (!chara_h.CharaBattle.Param.IsDead()) {
							float frame_add_pos = BattleCommandParser.CalcOrderValue(chara_h.CharaBattle.Param.FixedSpd());

							m_Order.AddFrameData(BattleOrder.eFrameType.Chara, chara_h, frame_add_pos);
						}
					}
				}
			}

			// Sorting must come before the together-attack check, which reads the sorted order.
			m_Order.SortOrder();

			bool isTogetherAttackAvailable = m_Order.CanBeTogehterAttack();
			m_Order.GetTogetherData().SetupOnTurnStart(isTogetherAttackAvailable);
			m_Order.SetTogetherAttackExecutable(isTogetherAttackAvailable);

			// インプットも初期化.
			m_InputData.Reset();

			ClearExecCommand();
		}


		//================================================================
		// メイン段階で使われる関数群.
		//================================================================

		private BattleOrder.eFrameType TurnStartProcess()
		{
			// The top frame is read before UpdateOrderValue, so this turn's owner is the character
			// at the front before the order moves.
			BattleOrder.FrameData frameData = m_Order.GetFrameDataAt(0);
			CharacterHandler topCharaHndl = frameData.m_Owner;

			m_Order.UpdateOrderValue();
			m_Order.SaveFrames();

			// 合体登録数のみターン開始時に確定させる.
			bool isTogetherAttackAvailable = m_Order.CanBeTogehterAttack();
			m_Order.GetTogetherData().SetupOnTurnStart(isTogetherAttackAvailable);
			m_Order.SetTogetherAttackExecutable(isTogetherAttackAvailable);

			IsEnableTouchChangeTarget = false;

			// 自動編成.
			m_ExecutedMemberChange = false;

			// フレンド戻りチェック.
			m_IsGoBackFriendCheck = false;

			// キャラクターの場合は、味方側と敵側にターンスタートの報告.
			if (frameData.IsCharaType) {
				for (int i = 0; i < 2; ++i)
				{
					m_Parties[i].TurnStartProcess(topCharaHndl);
				}
				SetupBattleUIOnTurnStart(topCharaHndl);
			}


			// リセット.
			m_IsAfterOrderSlide = false;

			// リクエストセーブ.
			RequestSaveIfFailed();

			return frameData.m_FrameType;
		}

		private void TurnEndProcess()
		{
			BattleOrder.FrameData frameData = m_Order.GetFrameDataAt(0);
			CharacterHandler top_chara = null;
			// For non-character frames top_chara stays null. The character-only branch below is
			// guarded by the same IsCharaType test.
			if (frameData.IsCharaType) {
				top_chara = (CharacterHandler)frameData.m_Owner;
			}

			m_SkillActionPlayer.Destroy();

			// ゲージ更新.
			BattleCommandSolveResult result = null;
			if (m_ExecCommand != null) {
				result = m_ExecCommand.SolveResult;
			}

			// Gauge charge comes from the turn's command result, and only when no together attack
			// is running this turn.
			if (result != null) {
				// 合体ゲージの取得.
				if (!m_Order.GetTogetherData().IsAvailable())
				{
				int player_hit_cnt = 0;
				float player_hit_val = 0f;
				int enemy_hit_cnt = 0;
				float enemy_hit_val = 0f;

				float critical_coef = 1f;

				// ヒットダメージは平均値にしているが、どうかね.
				foreach (CharacterHandler hndl in result.m_CharaResults.Keys) {
					// Player-side characters in the result were hit, so they use the OnDamage
					// charge values. Each character counts once, with the largest charge among its
					// hits. Hit kind -1 maps to the regist value, 0 to the default value and 1 to
					// the weak value.
					if (hndl.CharaBattle.MyParty.IsPlayerParty) {
						float charge_point_max = 0f;

						BattleCommandSolveResult.CharaResult cr = result.m_CharaResults[hndl];
						for (int i = 0, size = cr.GetDamageHitDataNum(); i < size; ++i) {

						BattleCommandSolveResult.HitData hd = cr.GetDamageHitDataAt(i);
						switch (hd.m_registHit_Or_defaultHit_Or_weakHit) {
							case -1:
								if (BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnDamage_regist) > charge_point_max) {
									charge_point_max = BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnDamage_regist);
								}
								break;
							case 0:
								if (BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnDamage) > charge_point_max) {
									charge_point_max = BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnDamage);
								}
								break;
							case 1:
								if (BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnDamage_weak) > charge_point_max) {
									charge_point_max = BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnDamage_weak);
								}
								break;
							}
						}

						++player_hit_cnt;
						player_hit_val += charge_point_max;
					}
					else {
						// Enemy-side characters in the result were hit by the player side, so they
						// use the OnAttack values, again the maximum per character. Any critical
						// hit on any enemy sets the critical coefficient for the whole enemy-side
						// charge.
						float charge_point_max = 0f;

						BattleCommandSolveResult.CharaResult cr = result.m_CharaResults[hndl];
						for (int i = 0, size = cr.GetDamageHitDataNum(); i < size; ++i) {

							BattleCommandSolveResult.HitData hd = cr.GetDamageHitDataAt(i);
							switch (hd.m_registHit_Or_defaultHit_Or_weakHit) {
								case -1:
									if (BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnAttack_regist) > charge_point_max) {
										charge_point_max = BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnAttack_regist);
									}
									break;
								case 0:
									if (BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnAttack) > charge_point_max) {
										charge_point_max = BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnAttack);
									}
									break;
								case 1:
									if (BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnAttack_weak) > charge_point_max) {
										charge_point_max = BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnAttack_weak);
									}
									break;
							}

							// クリティカルダメージかどうか.
							if (hd.m_IsCritical) {
								critical_coef = BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnAttackCriticalCoef);
							}
						}

						++enemy_hit_cnt;
						enemy_hit_val += charge_point_max;
					}
				}

				// ヒット数で割ります.
				if (player_hit_cnt > 0) {
					player_hit_val /= player_hit_cnt;

					CalcTogetherAttackGauge(player_hit_val);
					}

					if (enemy_hit_cnt > 0) {
						enemy_hit_val /= enemy_hit_cnt;
						// The critical coefficient scales only the enemy-side charge. Player-side
						// damage charge is never scaled by it.
						enemy_hit_val *= critical_coef;

						CalcTogetherAttackGauge(enemy_hit_val);
					}
				}
			}

			if (m_ExecCommand != null) {
				// Cleared after the gauge is read so the next turn starts with an empty result.
				m_ExecCommand.SolveResult.Clear();
			}

			// ターン終了フェーズで残りの諸々のターンを終了させます.
			for (int i = 0; i < 2; ++i)
			{
				m_Parties[i].TurnEndProcess(top_chara);
			}

			// Runs after both parties have finished their turn-end work.
			UpdateAllCharacterStatus(1, true, true);

			// キャラターンのみ.
			if (frameData.IsCharaType) {
				// While a together attack is available, its branch replaces the normal action
				// counting. The skill-use increments in the else branch do not run on
				// together-attack turns.
				if (m_Order.GetTogetherData().IsAvailable()) {
					// 今から合体技に見せてターン終了.
					top_chara.CharaBattle.MyParty.IncrementActionCount(BattlePartyData.eActionCountType.TogetherAttackUseCount);

					// 合体技発動時にチェインバナーの合体分を進める係数のリセット.
					top_chara.CharaBattle.MyParty.ResetTogetherAttackChainCoefChange();

					// ゲージ消費.
					int togatt_reduce = m_Order.GetTogetherData().GetCount();
					CalcTogetherAttackGauge(-togatt_reduce);

					// 合体技に参加するキャラ.
					List<CharacterHandler> order_together = new List<CharacterHandler>();
					// Builds the participant list from the player party in join order, then lets
					// the parser move their order frames.
					for (int i = 0; i < m_Order.GetTogetherData().GetJoinOrder().Count; ++i) {
						order_together.Add(PlayerParty.GetMember(m_Order.GetTogetherData().GetJoinOrder()[i]));
					}

					// 合体技参加者のオーダーを更新する.
					BattleCommandParser.UpdateOrderAfterTogetherAttack(m_Order, order_together);

					// UIで反映.
					BattleOrderIndicator bo = m_BattleUI.GetOrder();
					// The order indicator is redrawn at once from index 0, with no animation.
					bo.SetFrames(m_Order, 0, BattleOrderIndicator.eMoveType.Immediate);
					bo.SetEnableRender(true);

					m_BattleUI.GetTogetherButton().SetEnableRender(true);
				} else {
					if (m_ExecCommand != null) {
						// Skill use counting and the level-up effect apply only to non-friend
						// player characters. Enemies and the friend never level commands here.
						if (top_chara.CharaBattle.MyParty.IsPlayerParty) {
							if (!top_chara.IsFriendChara) {
								bool is_level_updated = m_ExecCommand.IncrementSkillUseNum();

								if (is_level_updated) {
									m_BattleUI.PlayCommandButtonLevelup(m_ExecCommand.CommandIndex);
								}
							}
						}

						// Normal attacks and both kinds of skill go to separate action counters.
						// Other command types are not counted.
						switch (m_ExecCommand.CommandType) {
							case BattleCommandData.eCommandType.NormalAttack:
								top_chara.CharaBattle.MyParty.IncrementActionCount(BattlePartyData.eActionCountType.NormalAttackUseCount);
								break;

							case BattleCommandData.eCommandType.Skill:
							case BattleCommandData.eCommandType.WeaponSkill:
								top_chara.CharaBattle.MyParty.IncrementActionCount(BattlePartyData.eActionCountType.SkillUseCount);
								break;
						}
					}
				}
			}

			// コマンドのみクリア.
			ClearExecCommand();

			// これで倒れた時の処理を行ったということにする.
			m_DeadPlayerDatas.Clear();

			m_AutoMemberChangeDatas.Clear();
		}

		private bool TurnSkipProcess()
		{
			bool isSkipTurn = false;
			BattleOrder.FrameData frameData = m_Order.GetFrameDataAt(0);
			// The top frame is cast straight to a character, so this expects a character frame at
			// the front.
			CharacterHandler chara = (CharacterHandler)frameData.m_Owner;

			// スタン.
			if (chara.CharaBattle.IsStun()) {
				isSkipTurn = true;
				string text = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeStun, chara.GetNickName()));
				m_BattleUI.GetBattleMessage().SetMessage(text);
			}
			// 睡眠.
			else if (chara.CharaBattle.Param.IsEnableStateAbnormal(eStateAbnormal.Sleep)) {
				isSkipTurn = true;
				string text = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeSleepOn, chara.GetNickName()));
				m_BattleUI.GetBattleMessage().SetMessage(text);
			}
			// 麻痺解除.
			else if (BattleCommandParser.SolveParalysisCancel(chara)) {
				isSkipTurn = true;
				string text = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.BattleNoticeParalysis, chara.GetNickName()));
				m_BattleUI.GetBattleMessage().SetMessage(text);
			}

			if (isSkipTurn)
			{
				// A skipped turn still moves the order. The progress index returned drives the
				// indicator's animation.
				int progressIdx = BattleCommandParser.UpdateOrder(m_Order);
				BattleOrderIndicator oi = m_BattleUI.GetOrder();
				oi.SetFrames(m_Order, progressIdx, BattleOrderIndicator.eMoveType.Selecting);
			}

			return isSkipTurn;
		}

		List<CharacterHandler> m_StunCharaHndls = null;
		bool m_IsRequestSort = false;
		CharacterHandler m_CharaHndlForGameOver;

		// [追加] ここから.
		// スタンに関する演出.
		private bool StunCheckProcess()
		{
			// The stunned list is stored in a field because StunOccurProcess and StunApplyProcess
			// read it on later steps. Check must run before them.
			m_StunCharaHndls = BattleCommandParser.UpdateOrderOnStun(m_Order);

			if (m_StunCharaHndls != null && m_StunCharaHndls.Count > 0) {
				// スタンできるのはどうせ一人.
				if (m_StunCharaHndls[0].CharaBattle.MyParty.IsPlayerParty) {
					m_BattleCamera.ZoomStart(BattleCamera.eZoomType.ToPlayerOnStun);
				} else {
					m_BattleCamera.ZoomStart(BattleCamera.eZoomType.ToEnemyOnStun);
				}

				m_BattleUI.ShiftDownCommandSet(true, false);

				return true;
			}

			return false;
		}

		private void StunOccurProcess()
		{
			if (m_StunCharaHndls != null && m_StunCharaHndls.Count > 0) {
				// エフェクト.
				for (int i = 0; i < m_StunCharaHndls.Count; ++i) {
					m_StunCharaHndls[i].CharaBattle.AttachStunOccurEffect();
				}

				// The sound effect is chosen by the first stunned character's side, as the zoom
				// was.
				if (m_StunCharaHndls[0].CharaBattle.MyParty.IsPlayerParty) {
					GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_STUN_1);
				} else {
					GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_STUN_2);
				}
			}
		}

		private void StunApplyProcess()
		{
			if (m_StunCharaHndls != null && m_StunCharaHndls.Count > 0) {
				for (int i = 0; i < m_StunCharaHndls.Count; ++i) {
					// Each stunned character is put into idle mode before the shake and time-scale
					// change play.
					m_StunCharaHndls[i].CharaBattle.RequestIdleMode(0.25f, 0, true);
				}

				m_BattleCamera.Shake(BattleCamera.eShakeType.Stun);
				TimeScaler.SetChangeTimeScale(0, STUN_OCCUR_WAIT_TIME, 0.5f);

				// フレーム.
				BattleOrderIndicator oi = m_BattleUI.GetOrder();
				oi.SlideStunFrames(m_Order);

				// プレイヤーのターンなら、スタンさせた敵の数に応じて合体ゲージを加算.
				CharacterHandler ownerHndl = m_Order.GetFrameOwnerAt(0);
				if (ownerHndl.CharaBattle.MyParty.IsPlayerParty) {
					int enemyStunNum = 0;
					for (int i = 0; i < m_StunCharaHndls.Count; ++i) {
						if (m_StunCharaHndls[i].CharaBattle.MyParty.IsEnemyParty) {
							++enemyStunNum;
						}
					}

					float chargeValue = BattleUtility.DefVal(eBattleDefineDB.TogetherCharge_OnStun) * enemyStunNum;
					CalcTogetherAttackGauge(chargeValue);
				}
			}
		}

		/// <summary>
		/// Undoes the zoom and command-set shift started in StunCheckProcess.
		/// </summary>
		private void StunApplyPostProcess()
		{
			m_BattleCamera.ToDefault();
			m_BattleUI.ShiftDownCommandSet(false, false);
		}

		private bool m_IsAutoTogetherAttack = false;

		/// <summary>
		/// Cleared at every wave setup and every turn start.
		/// </summary>
		private bool m_IsAfterOrderSlide = false;

		// [追加] ここまで.
	}
}
