/*
 * Loads the master-data bundle and exposes each table as a typed property, plus ID lookups for
 * text, tweets, skill action plans, skill action graphics and battle AI data. Prepare starts the
 * load, and Update must then run every frame. Once the handle is done, Setup fills every property
 * and dictionary and IsPreparing turns false. Reads made before that see null properties and empty
 * dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// マスターデータ管理. Prepare で database バンドルを読み、各テーブルをアセット名(プロパティ名)で取り出す.
	/// </summary>
	public class DatabaseManager
	{
		/// <summary>
		/// Path of the one bundle that holds every table; each asset inside it is found by name.
		/// </summary>
		private const string RESOURCE_PATH = "database/database.muast";
		/// <summary>
		/// Tweet tables are per named character, named with this prefix followed by the named
		/// type's integer value.
		/// </summary>
		private const string TWEET_LIST_PREFIX = "TweetListDB_";

		private ABResourceLoader m_Loader;
		private ABResourceObjectHandler m_Hndl;
		/// <summary>
		/// True from Prepare until Setup completes; Update returns at once while it is false.
		/// </summary>
		private bool m_IsPreparing;

		/// <summary>
		/// Text ID to text, built once in Setup from the text tables, so lookups do not scan the
		/// arrays.
		/// </summary>
		private Dictionary<int, string> m_TextCommon = new Dictionary<int, string>();
		private Dictionary<int, string> m_TextMessage = new Dictionary<int, string>();
		/// <summary>
		/// Only named types that have a tweet asset in the bundle get an entry.
		/// </summary>
		private Dictionary<eCharaNamedType, TweetListDB> m_TweetListDBs = new Dictionary<eCharaNamedType, TweetListDB>();
		/// <summary>
		/// The SAP, SAG and AI dictionaries are filled in Setup by scanning every bundle object by
		/// type, keyed by each asset's m_ID.
		/// </summary>
		private Dictionary<string, SkillActionPlan> m_SAPs = new Dictionary<string, SkillActionPlan>();
		private Dictionary<string, SkillActionGraphics> m_SAGs = new Dictionary<string, SkillActionGraphics>();
		private Dictionary<int, BattleAIData> m_BattleAIDatas = new Dictionary<int, BattleAIData>();

		public StarDefineDB StarDefineDB { get; private set; }
		public BattleDefineDB BattleDefineDB { get; private set; }
		public TextDB TextCommonDB { get; private set; }
		public TextDB TextMessageDB { get; private set; }
		public CharacterListDB CharaListDB { get; private set; }
		public CharacterParamGrowthListDB CharaParamGrowthListDB { get; private set; }
		public CharacterLimitBreakListDB CharaLimitBreakListDB { get; private set; }
		public CharacterEvolutionListDB CharaEvolutionListDB { get; private set; }
		public CharacterExpDB CharaExpDB { get; private set; }
		public CharacterFlavorTextDB CharaFlavorTextDB { get; private set; }
		public CharacterFacialDB CharaFacialDB { get; private set; }
		public CharacterIllustOffsetDB CharaIllustOffsetDB { get; private set; }
		public NamedListDB NamedListDB { get; private set; }
		public NamedFriendshipExpDB NamedFriendshipExpDB { get; private set; }
		public ClassListDB ClassListDB { get; private set; }
		public TitleListDB TitleListDB { get; private set; }
		public ProfileVoiceListDB ProfileVoiceListDB { get; private set; }
		public WeaponListDB WeaponListDB { get; private set; }
		public WeaponExpDB WeaponExpDB { get; private set; }
		public WeaponRecipeListDB WeaponRecipeListDB { get; private set; }
		public ItemListDB ItemListDB { get; private set; }
		public SkillListDB SkillListDB_PL { get; private set; }
		public SkillListDB SkillListDB_EN { get; private set; }
		public SkillListDB SkillListDB_MST { get; private set; }
		public SkillListDB SkillListDB_WPN { get; private set; }
		public SkillListDB SkillListDB_CARD { get; private set; }
		public SkillContentListDB SkillContentListDB_PL { get; private set; }
		public SkillContentListDB SkillContentListDB_EN { get; private set; }
		public SkillContentListDB SkillContentListDB_MST { get; private set; }
		public SkillContentListDB SkillContentListDB_WPN { get; private set; }
		public SkillContentListDB SkillContentListDB_CARD { get; private set; }
		public SkillContentAndEffectCombiDB SkillContentAndEffectCombiDB { get; private set; }
		public SkillExpDB SkillExpDB { get; private set; }
		public LeaderSkillListDB LeaderSkillListDB { get; private set; }
		public UniqueSkillSoundDB UniqueSkillSoundDB { get; private set; }
		public MasterOrbListDB MasterOrbListDB { get; private set; }
		public MasterOrbExpDB MasterOrbExpDB { get; private set; }
		public MasterRankDB MasterRankDB { get; private set; }
		public QuestWaveListDB QuestWaveListDB { get; private set; }
		public QuestWaveRandomListDB QuestWaveRandomListDB { get; private set; }
		public QuestWaveDropItemDB QuestWaveDropItemDB { get; private set; }
		public QuestEnemyListDB QuestEnemyListDB { get; private set; }
		public QuestADVTriggerDB QuestADVTriggerDB { get; private set; }
		public EnemyResourceListDB EnemyResourceListDB { get; private set; }
		public FieldItemDropListDB FieldItemDropListDB { get; private set; }
		public TownObjectListDB TownObjListDB { get; private set; }
		public TownObjectLevelUpDB TownObjLvUpDB { get; private set; }
		public TownObjectBuffDB TownObjBuffDB { get; private set; }
		public TownShopListDB TownShopListDB { get; private set; }
		public RoomObjectListDB RoomObjectListDB { get; private set; }
		public GachaItemLabelListDB GachaItemLabelListDB { get; private set; }
		public ADVListDB ADVListDB { get; private set; }
		public ADVLibraryListDB ADVLibraryListDB { get; private set; }
		public OriginalCharaLibraryListDB OriginalCharaLibraryListDB { get; private set; }
		public WordLibraryListDB WordLibraryListDB { get; private set; }
		public TipsDB TipsLoadingDB { get; private set; }
		public TutorialTipsListDB TutorialTipsListDB { get; private set; }
		public SceneInfoListDB SceneInfoListDB { get; private set; }
		public EffectListDB EffectListDB { get; private set; }
		public SoundCueSheetDB SoundCueSheetDB { get; private set; }
		public SoundSeListDB SoundSeListDB { get; private set; }
		public SoundBgmListDB SoundBgmListDB { get; private set; }
		public SoundVoiceListDB SoundVoiceListDB { get; private set; }
		public SoundVoiceControllListDB SoundVoiceControllListDB { get; private set; }
		public CRIFileVersionDB CRIFileVersionDB { get; private set; }

		public void Prepare()
		{
			m_IsPreparing = true;
			// Each call creates a new loader and handle, replacing any earlier ones.
			m_Loader = new ABResourceLoader(-1);
			m_Hndl = m_Loader.Load(RESOURCE_PATH);
		}

		public bool IsPreparing()
		{
			return m_IsPreparing;
		}

		public void Update()
		{
			if (!m_IsPreparing)
			{
				return;
			}
			m_Loader.Update();
			if (m_Hndl == null || !m_Hndl.IsDone())
			{
				return;
			}
			// On a load error the message window is shown and the handle is dropped. Later calls
			// stop at the null check, so Setup is not reached and IsPreparing keeps returning
			// true.
			if (m_Hndl.IsError())
			{
				APIUtility.ShowErrorWindowTitle(null, "通信エラーが発生しました。");
				m_Hndl = null;
				return;
			}
			// Setup runs before the flag clears, so a caller waiting for IsPreparing to turn false
			// finds every table set.
			Setup();
			m_IsPreparing = false;
		}

		private T Find<T>(string name) where T : Object
		{
			// The as cast turns an object of another type into null rather than throwing.
			return m_Hndl.FindObj(name) as T;
		}

		private void Setup()
		{
			// Each asset name matches its property name; an asset that does not come back as the
			// expected type leaves its property null.
			StarDefineDB = Find<StarDefineDB>("StarDefineDB");
			BattleDefineDB = Find<BattleDefineDB>("BattleDefineDB");
			TextCommonDB = Find<TextDB>("TextCommonDB");
			TextMessageDB = Find<TextDB>("TextMessageDB");
			CharaListDB = Find<CharacterListDB>("CharaListDB");
			CharaParamGrowthListDB = Find<CharacterParamGrowthListDB>("CharaParamGrowthListDB");
			CharaLimitBreakListDB = Find<CharacterLimitBreakListDB>("CharaLimitBreakListDB");
			CharaEvolutionListDB = Find<CharacterEvolutionListDB>("CharaEvolutionListDB");
			CharaExpDB = Find<CharacterExpDB>("CharaExpDB");
			CharaFlavorTextDB = Find<CharacterFlavorTextDB>("CharaFlavorTextDB");
			CharaFacialDB = Find<CharacterFacialDB>("CharaFacialDB");
			CharaIllustOffsetDB = Find<CharacterIllustOffsetDB>("CharaIllustOffsetDB");
			NamedListDB = Find<NamedListDB>("NamedListDB");
			NamedFriendshipExpDB = Find<NamedFriendshipExpDB>("NamedFriendshipExpDB");
			ClassListDB = Find<ClassListDB>("ClassListDB");
			TitleListDB = Find<TitleListDB>("TitleListDB");
			ProfileVoiceListDB = Find<ProfileVoiceListDB>("ProfileVoiceListDB");
			WeaponListDB = Find<WeaponListDB>("WeaponListDB");
			WeaponExpDB = Find<WeaponExpDB>("WeaponExpDB");
			WeaponRecipeListDB = Find<WeaponRecipeListDB>("WeaponRecipeListDB");
			ItemListDB = Find<ItemListDB>("ItemListDB");
			SkillListDB_PL = Find<SkillListDB>("SkillListDB_PL");
			SkillListDB_EN = Find<SkillListDB>("SkillListDB_EN");
			SkillListDB_MST = Find<SkillListDB>("SkillListDB_MST");
			SkillListDB_WPN = Find<SkillListDB>("SkillListDB_WPN");
			SkillListDB_CARD = Find<SkillListDB>("SkillListDB_CARD");
			SkillContentListDB_PL = Find<SkillContentListDB>("SkillContentListDB_PL");
			SkillContentListDB_EN = Find<SkillContentListDB>("SkillContentListDB_EN");
			SkillContentListDB_MST = Find<SkillContentListDB>("SkillContentListDB_MST");
			SkillContentListDB_WPN = Find<SkillContentListDB>("SkillContentListDB_WPN");
			SkillContentListDB_CARD = Find<SkillContentListDB>("SkillContentListDB_CARD");
			SkillContentAndEffectCombiDB = Find<SkillContentAndEffectCombiDB>("SkillContentAndEffectCombiDB");
			SkillExpDB = Find<SkillExpDB>("SkillExpDB");
			LeaderSkillListDB = Find<LeaderSkillListDB>("LeaderSkillListDB");
			UniqueSkillSoundDB = Find<UniqueSkillSoundDB>("UniqueSkillSoundDB");
			MasterOrbListDB = Find<MasterOrbListDB>("MasterOrbListDB");
			MasterOrbExpDB = Find<MasterOrbExpDB>("MasterOrbExpDB");
			MasterRankDB = Find<MasterRankDB>("MasterRankDB");
			QuestWaveListDB = Find<QuestWaveListDB>("QuestWaveListDB");
			QuestWaveRandomListDB = Find<QuestWaveRandomListDB>("QuestWaveRandomListDB");
			QuestWaveDropItemDB = Find<QuestWaveDropItemDB>("QuestWaveDropItemDB");
			QuestEnemyListDB = Find<QuestEnemyListDB>("QuestEnemyListDB");
			QuestADVTriggerDB = Find<QuestADVTriggerDB>("QuestADVTriggerDB");
			EnemyResourceListDB = Find<EnemyResourceListDB>("EnemyResourceListDB");
			FieldItemDropListDB = Find<FieldItemDropListDB>("FieldItemDropListDB");
			TownObjListDB = Find<TownObjectListDB>("TownObjListDB");
			TownObjLvUpDB = Find<TownObjectLevelUpDB>("TownObjLvUpDB");
			TownObjBuffDB = Find<TownObjectBuffDB>("TownObjBuffDB");
			TownShopListDB = Find<TownShopListDB>("TownShopListDB");
			RoomObjectListDB = Find<RoomObjectListDB>("RoomObjectListDB");
			GachaItemLabelListDB = Find<GachaItemLabelListDB>("GachaItemLabelListDB");
			ADVListDB = Find<ADVListDB>("ADVListDB");
			ADVLibraryListDB = Find<ADVLibraryListDB>("ADVLibraryListDB");
			OriginalCharaLibraryListDB = Find<OriginalCharaLibraryListDB>("OriginalCharaLibraryListDB");
			WordLibraryListDB = Find<WordLibraryListDB>("WordLibraryListDB");
			TipsLoadingDB = Find<TipsDB>("TipsLoadingDB");
			TutorialTipsListDB = Find<TutorialTipsListDB>("TutorialTipsListDB");
			SceneInfoListDB = Find<SceneInfoListDB>("SceneInfoListDB");
			EffectListDB = Find<EffectListDB>("EffectListDB");
			SoundCueSheetDB = Find<SoundCueSheetDB>("SoundCueSheetDB");
			SoundSeListDB = Find<SoundSeListDB>("SoundSeListDB");
			SoundBgmListDB = Find<SoundBgmListDB>("SoundBgmListDB");
			SoundVoiceListDB = Find<SoundVoiceListDB>("SoundVoiceListDB");
			SoundVoiceControllListDB = Find<SoundVoiceControllListDB>("SoundVoiceControllListDB");
			CRIFileVersionDB = Find<CRIFileVersionDB>("CRIFileVersionDB");

			// The loops below dereference TextCommonDB, TextMessageDB and NamedListDB, so these
			// three tables must have been found.
			for (int i = 0; i < TextCommonDB.m_Params.Length; i++)
			{
				// Indexer assignment lets a later row with the same ID overwrite an earlier one,
				// where Add would throw.
				m_TextCommon[TextCommonDB.m_Params[i].m_ID] = TextCommonDB.m_Params[i].m_Text;
			}
			for (int i = 0; i < TextMessageDB.m_Params.Length; i++)
			{
				m_TextMessage[TextMessageDB.m_Params[i].m_ID] = TextMessageDB.m_Params[i].m_Text;
			}
			for (int i = 0; i < NamedListDB.m_Params.Length; i++)
			{
				eCharaNamedType named = (eCharaNamedType)NamedListDB.m_Params[i].m_NamedType;
				// Example: a named type whose integer value is 3 looks for "TweetListDB_3".
				TweetListDB tweet = Find<TweetListDB>(TWEET_LIST_PREFIX + (int)named);
				if (tweet != null)
				{
					m_TweetListDBs[named] = tweet;
				}
			}
			// One pass over all bundle objects; each object goes into at most one of the three
			// dictionaries, chosen by its runtime type.
			Object[] objs = m_Hndl.Objs;
			for (int i = 0; i < objs.Length; i++)
			{
				if (objs[i] is SkillActionPlan sap)
				{
					// Assets sharing an m_ID overwrite each other, so the last one in Objs wins.
					m_SAPs[sap.m_ID] = sap;
				}
				else if (objs[i] is SkillActionGraphics sag)
				{
					m_SAGs[sag.m_ID] = sag;
				}
				else if (objs[i] is BattleAIData ai)
				{
					m_BattleAIDatas[ai.m_ID] = ai;
				}
			}
		}

		public string GetTextCommon(eText_CommonDB id, params object[] args)
		{
			return GetText(m_TextCommon, (int)id, args);
		}

		public string GetTextMessage(eText_MessageDB id, params object[] args)
		{
			return GetText(m_TextMessage, (int)id, args);
		}

		private static string GetText(Dictionary<int, string> texts, int id, object[] args)
		{
			string text;
			if (!texts.TryGetValue(id, out text))
			{
				// An unknown ID gives an empty string rather than an exception.
				return string.Empty;
			}
			// Without args the text is returned as is, so braces in it are not read as format
			// items. With args, "Lv{0}" and 5 give "Lv5".
			if (args == null || args.Length == 0)
			{
				return text;
			}
			return string.Format(text, args);
		}

		public TweetListDB GetTweetListDB(eCharaNamedType namedType)
		{
			TweetListDB db;
			// TryGetValue leaves db null when the named type had no tweet asset, so callers get
			// null rather than an exception.
			m_TweetListDBs.TryGetValue(namedType, out db);
			return db;
		}

		public SkillActionPlan FindSAP(string id)
		{
			SkillActionPlan sap;
			// A missing ID gives null; a null id throws, because Dictionary does not accept null
			// keys.
			m_SAPs.TryGetValue(id, out sap);
			return sap;
		}

		public SkillActionGraphics FindSAG(string id)
		{
			SkillActionGraphics sag;
			m_SAGs.TryGetValue(id, out sag);
			return sag;
		}

		public BattleAIData FindBattleAIData(int id)
		{
			BattleAIData data;
			// An unknown AI ID returns null.
			m_BattleAIDatas.TryGetValue(id, out data);
			return data;
		}
	}
}
