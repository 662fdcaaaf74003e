/*
 * Provides shared battle helpers: a tuning-value lookup, resource path building, JSON save and
 * load of interrupted battle data, enemy and drop scheduling before a quest starts, and tagging of
 * duplicate enemy names. Drops are decided in advance for each wave and each enemy, so the
 * resulting list follows the wave order that BattleResult.SetupDropItems later replays on resume.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Star
{
	// バトル汎用処理.
	public static class BattleUtility
	{
		// 技の効果量・リキャストが段階的に変わるスキルレベル.
		private static readonly int[] SKILL_LV_BORDERS = new int[] { 1, 5, 10, 15, 20, 25 };


		// 中断データは [Serializable] の型のフィールドをそのまま保存する([NonSerialized] は除く).
		private static readonly JsonSerializerSettings SAVE_SETTINGS = new JsonSerializerSettings
		{
			ContractResolver = new SaveContractResolver { IgnoreSerializableAttribute = false },
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		// Json.NET は [Serializable] の型を初期化子なしで作るので、既定のコンストラクタで作る([NonSerialized] の初期値を残す).
		private class SaveContractResolver : DefaultContractResolver
		{
			protected override JsonObjectContract CreateObjectContract(System.Type objectType)
			{
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				// Abstract types and types without a parameterless constructor keep the default
				// creator.
				if (!objectType.IsAbstract && objectType.GetConstructor(System.Type.EmptyTypes) != null)
				{
					// Because the constructor runs, fields absent from the JSON keep their
					// initializer values, while Replace makes the fields present in the JSON get
					// rebuilt from it rather than merged into existing objects.
					contract.DefaultCreator = () => System.Activator.CreateInstance(objectType);
				}
				return contract;
			}
		}

		public static float DefVal(eBattleDefineDB id)
		{
			// Indexes the asset array by the enum's integer value, so the enum order must match
			// the asset order.
			return SingletonMonoBehaviour<GameSystem>.Inst.DbMng.BattleDefineDB.m_Params[(int)id].m_Value;
		}

		public static int[] GetBorderFromSkillLvs()
		{
			// Returns the shared array itself, so a caller that modifies it changes it for
			// everyone.
			return SKILL_LV_BORDERS;
		}

		public static string GetBattleBgResourcePath(int bgID)
		{
			// For example, bgID 3 gives battle/bg/bg_3.muast.
			return "battle/bg/bg_" + bgID + ".muast";
		}

		public static string BSDToSaveResponse(BattleSystemData bsd)
		{
			return JsonConvert.SerializeObject(bsd, SAVE_SETTINGS);
		}

		// 読めないデータなら null.
		public static BattleSystemData SaveResponseToBSD(string saveResponse)
		{
			// Null or empty input returns null without calling the parser.
			if (string.IsNullOrEmpty(saveResponse))
			{
				return null;
			}
			try
			{
				return JsonConvert.DeserializeObject<BattleSystemData>(saveResponse, SAVE_SETTINGS);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static int GetQuestIDFromSaveResponse(string saveResponse)
		{
			BattleSystemData bsd = SaveResponseToBSD(saveResponse);
			// Returns -1 when the data cannot be read.
			return bsd != null ? bsd.QuestID : -1;
		}

		public static void CreateOccurEnemy(ref QuestListDB_Param questParam, out BattleOccurEnemy out_enemies)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			QuestWaveListDB waveDB = dbMng.QuestWaveListDB;
			QuestWaveRandomListDB randomDB = dbMng.QuestWaveRandomListDB;
			out_enemies = new BattleOccurEnemy();
			out_enemies.Setup(ref questParam, ref waveDB, ref randomDB);
		}

		// 編成に補正対象のキャラがいる数だけドロップ確率(%)を加える.
		public static float CalcDropItemProbAdd(List<int> charaIDs, ref QuestListDB_Param questParam)
		{
			float add = 0f;
			if (charaIDs == null || questParam.m_ItemDropCorrectCharaIDs == null)
			{
				return add;
			}
			for (int i = 0; i < charaIDs.Count; i++)
			{
				// Each listed party member adds the bonus once; for example, two matching IDs with
				// a bonus of 5 give 10.
				if (System.Array.IndexOf(questParam.m_ItemDropCorrectCharaIDs, charaIDs[i]) >= 0)
				{
					add += questParam.m_ItemDropProbabilityAdd;
				}
			}
			return add;
		}

		// 敵ごとのドロップを先に決めておく. ドロップIDのアイテムを1つずつ落とし、probAdd(%)の確率で1つ増える.
		public static void CreateScheduleDropItems(BattleOccurEnemy enemies, float probAdd, out List<BattleDropItems> out_items)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			out_items = new List<BattleDropItems>();
			List<BattleOccurEnemy.OneWave> waves = enemies.GetWaves();
			if (waves == null)
			{
				return;
			}
			for (int i = 0; i < waves.Count; i++)
			{
				List<BattleOccurEnemy.OneEnemy> waveEnemies = waves[i].m_Enemies;
				BattleDropItems items = new BattleDropItems();
				// Keeps one slot per enemy even when nothing drops, so the indices match the
				// wave's enemy list.
				items.Items = new BattleDropItem[waveEnemies.Count];
				for (int j = 0; j < waveEnemies.Count; j++)
				{
					BattleDropItem item = new BattleDropItem();
					items.Items[j] = item;
					// An ID or drop ID of -1 leaves an empty item.
					if (waveEnemies[j].m_EnemyID == -1 || waveEnemies[j].m_DropID == -1)
					{
						continue;
					}
					QuestWaveDropItemDB_Param dropParam = dbMng.QuestWaveDropItemDB.GetParam(waveEnemies[j].m_DropID);
					if (dropParam.m_DropItemIDs == null)
					{
						continue;
					}
					int rare = 0;
					for (int k = 0; k < dropParam.m_DropItemIDs.Length; k++)
					{
						int itemID = dropParam.m_DropItemIDs[k];
						if (itemID == -1)
						{
							continue;
						}
						int num = 1;
						// With a probAdd of 10, a drop comes as 2 instead of 1 roughly one time in
						// ten.
						if (UnityEngine.Random.Range(0f, 100f) < probAdd)
						{
							num++;
						}
						item.Datas.Add(new BattleDropItem.DropData(itemID, num));
						rare = UnityEngine.Mathf.Max(rare, dbMng.ItemListDB.GetParam(itemID).m_Rare);
					}
					// Sets the box look from rarity: rare 0 to 1 gives 0, 2 to 3 gives 1, and 4 or
					// higher gives 2.
					item.BoxIdx = UnityEngine.Mathf.Clamp(rare / 2, 0, 2);
				}
				out_items.Add(items);
			}
		}

		// 同名の敵が複数いる時は名前の後ろに A, B, C を付ける.
		public static void SetupCharaNameOnBattle(List<CharacterHandler> charas)
		{
			Dictionary<string, List<CharacterHandler>> byName = new Dictionary<string, List<CharacterHandler>>();
			for (int i = 0; i < charas.Count; i++)
			{
				CharacterHandler chara = charas[i];
				// Player-controlled characters are never renamed.
				if (chara == null || chara.IsUserControll)
				{
					continue;
				}
				string name = chara.GetNickName();
				List<CharacterHandler> list;
				if (!byName.TryGetValue(name, out list))
				{
					list = new List<CharacterHandler>();
					byName.Add(name, list);
				}
				list.Add(chara);
			}
			foreach (KeyValuePair<string, List<CharacterHandler>> pair in byName)
			{
				if (pair.Value.Count <= 1)
				{
					continue;
				}
				for (int i = 0; i < pair.Value.Count; i++)
				{
					// The suffix follows list order; for example, three enemies named Slime become
					// SlimeA, SlimeB and SlimeC, while a name that appears only once is left
					// alone.
					pair.Value[i].SetNickName(pair.Key + (char)('A' + i));
				}
			}
		}
	}
}
