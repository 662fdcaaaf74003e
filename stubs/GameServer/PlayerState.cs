// One player's state held in memory by the stand-in server; entities keep the client's field names.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class PlayerState
	{
		public long Id;
		public string Uuid;
		public string AccessToken;
		public string SessionId;
		public JObject Player;
		public readonly Dictionary<int, int> Items = new Dictionary<int, int>();
		public readonly List<JObject> Characters = new List<JObject>(), NamedTypes = new List<JObject>(), Weapons = new List<JObject>(),
			MasterOrbs = new List<JObject>(), BattleParties = new List<JObject>(), FieldParty = new List<JObject>(), Towns = new List<JObject>(),
			TownFacilities = new List<JObject>(), Rooms = new List<JObject>(), RoomObjects = new List<JObject>(), Supports = new List<JObject>(),
			Presents = new List<JObject>(), Received = new List<JObject>(), MissionLogs = new List<JObject>(), QuestLogs = new List<JObject>(),
			Purchases = new List<JObject>();
		public readonly List<int> AdvIds = new List<int>(), TipIds = new List<int>();
		public readonly Dictionary<int, int> QuestClearRanks = new Dictionary<int, int>();
		public readonly Dictionary<int, int> GachaDraws = new Dictionary<int, int>(), TradeCounts = new Dictionary<int, int>();
		public long ActiveRoomId;
		public long OrderReceiveId;
		public int OrderQuestId;
		public string QuestData = string.Empty;
		public int FlagPush, FlagStamina, FlagUi;
		public string MoveCode, MovePassword, LinkId, PushToken;
		public JArray LastGacha = new JArray();
		public List<JObject> LastDrawn = new List<JObject>();
		public DateTime LastBonusDay;
		private long m_NextId = 1;

		public long NewId()
		{
			return Id * 1000000 + m_NextId++;
		}

		public long Gold
		{
			get { return (long)Player["gold"]; }
			set { Player["gold"] = value; }
		}

		public void AddItem(int id, int amount)
		{
			Items.TryGetValue(id, out int have);
			if (have + amount < 0)
			{
				throw new ApiError(Codes.ITEM_IS_SHORT);
			}
			Items[id] = have + amount;
		}

		// 足りるかを先に確かめてから減らす: 断るときは何も変えない
		public void Spend(long gold, IEnumerable<(int id, int amount)> items)
		{
			foreach (var (id, amount) in items)
			{
				if (Items.GetValueOrDefault(id) < amount)
				{
					throw new ApiError(Codes.ITEM_IS_SHORT);
				}
			}
			SpendGold(gold);
			foreach (var (id, amount) in items)
			{
				AddItem(id, -amount);
			}
		}

		public void SpendGold(long gold)
		{
			if (Gold < gold)
			{
				throw new ApiError(Codes.GOLD_IS_SHORT);
			}
			Gold -= gold;
		}

		// 無償石から先に使う
		public void SpendGem(long gem)
		{
			long unlimited = (long)Player["unlimitedGem"], limited = (long)Player["limitedGem"];
			if (unlimited + limited < gem)
			{
				throw new ApiError(Codes.GEM_IS_SHORT);
			}
			long fromLimited = Math.Min(limited, gem);
			Player["limitedGem"] = limited - fromLimited;
			Player["unlimitedGem"] = unlimited - (gem - fromLimited);
		}

		public JObject AddCharacter(int characterId)
		{
			var c = new JObject
			{
				["managedCharacterId"] = NewId(), ["characterId"] = characterId, ["level"] = 1, ["exp"] = 0L, ["levelLimit"] = Master.CharaInitLimitLv.GetValueOrDefault(characterId, Master.CharaInitLimitLevel),
				["levelBreak"] = 0, ["skillLevel1"] = 1, ["skillExp1"] = 0L, ["skillLevel2"] = 1, ["skillExp2"] = 0L,
				["skillLevel3"] = 1, ["skillExp3"] = 0L, ["shown"] = 0,
			};
			Characters.Add(c);
			if (Master.CharaNamedType.TryGetValue(characterId, out int named) && Named(named) == null)
			{
				NamedTypes.Add(new JObject { ["managedNamedTypeId"] = NewId(), ["namedType"] = named, ["level"] = 1, ["exp"] = 0L });
			}
			return c;
		}

		public JObject AddWeapon(int weaponId)
		{
			if (Weapons.Count >= (int)Player["weaponLimit"])
			{
				throw new ApiError(Codes.WEAPON_LIMIT);
			}
			var w = new JObject { ["managedWeaponId"] = NewId(), ["weaponId"] = weaponId, ["level"] = 1, ["exp"] = 0L, ["skillLevel"] = 1, ["skillExp"] = 0L };
			Weapons.Add(w);
			return w;
		}

		public JObject AddMasterOrb(int masterOrbId)
		{
			var o = new JObject { ["managedMasterOrbId"] = NewId(), ["masterOrbId"] = masterOrbId, ["level"] = 1, ["exp"] = 0L, ["equipment"] = MasterOrbs.Count == 0 ? 1 : 0 };
			MasterOrbs.Add(o);
			return o;
		}

		public JObject AddRoomObject(int roomObjectId)
		{
			var o = new JObject { ["managedRoomObjectId"] = NewId(), ["roomObjectId"] = roomObjectId };
			RoomObjects.Add(o);
			return o;
		}

		public JObject AddTownFacility(int facilityId)
		{
			var f = new JObject
			{
				["managedTownFacilityId"] = NewId(), ["facilityId"] = facilityId, ["buildPointIndex"] = -1, ["level"] = 1,
				["openState"] = 0, ["actionTime"] = 0L, ["buildTime"] = 0L,
			};
			TownFacilities.Add(f);
			return f;
		}

		// プレゼント・報酬の種類ごとに付与する
		public void Give(int type, int id, int amount)
		{
			switch (type)
			{
				case Master.PresentChara: for (int i = 0; i < amount; i++) AddCharacter(id); break;
				case Master.PresentItem: AddItem(id, amount); break;
				case Master.PresentWeapon: for (int i = 0; i < amount; i++) AddWeapon(id); break;
				case Master.PresentTownFacility: for (int i = 0; i < amount; i++) AddTownFacility(id); break;
				case Master.PresentRoomObject: for (int i = 0; i < amount; i++) AddRoomObject(id); break;
				case Master.PresentMasterOrb: AddMasterOrb(id); break;
				case Master.PresentKRRPoint: Player["dorrivik"] = (long)Player["dorrivik"] + amount; break;
				case Master.PresentGold: Gold += amount; break;
				case Master.PresentUnlimitedGem: Player["unlimitedGem"] = (long)Player["unlimitedGem"] + amount; break;
				case Master.PresentLimitedGem: Player["limitedGem"] = (long)Player["limitedGem"] + amount; break;
			}
		}

		public void AddPresent(int type, int objectId, int amount, string title, string message)
		{
			Presents.Add(new JObject
			{
				["managedPresentId"] = NewId(), ["title"] = title, ["message"] = message, ["type"] = type, ["objectId"] = objectId,
				["amount"] = amount, ["options"] = "", ["createdAt"] = DateTime.Now, ["deadlineAt"] = DateTime.Now.AddDays(30),
				["receivedAt"] = DateTime.MinValue, ["deadlineFlag"] = false,
			});
		}

		// スタミナは最後に更新した時刻からの経過で回復する
		public void UpdateStamina()
		{
			long max = (long)Player["staminaMax"], st = (long)Player["stamina"];
			DateTime at = (DateTime)Player["staminaUpdatedAt"];
			long recovered = (long)(DateTime.Now - at).TotalSeconds / Master.StaminaRecastSec;
			if (st >= max)
			{
				Player["staminaUpdatedAt"] = DateTime.Now;
			}
			else if (recovered > 0)
			{
				Player["stamina"] = Math.Min(max, st + recovered);
				Player["staminaUpdatedAt"] = at.AddSeconds(recovered * Master.StaminaRecastSec);
			}
			// 次の1ポイントまでの秒数 (クライアントのカウントダウン)
			Player["recastTime"] = Master.StaminaRecastSec - (long)(DateTime.Now - (DateTime)Player["staminaUpdatedAt"]).TotalSeconds;
		}

		public JObject Named(int namedType)
		{
			return NamedTypes.FirstOrDefault(n => (int)n["namedType"] == namedType);
		}

		public JArray ItemSummary()
		{
			return new JArray(Items.Where(i => i.Value > 0).Select(i => new JObject { ["id"] = i.Key, ["amount"] = i.Value }));
		}

		public static JObject Find(List<JObject> list, string key, long id)
		{
			JObject o = list.FirstOrDefault(e => (long)e[key] == id);
			if (o == null)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			return o;
		}
	}
}
