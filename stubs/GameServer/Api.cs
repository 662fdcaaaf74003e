// The stand-in server's web API: one small handler per path that the client's *Request classes send.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Api
	{
		private delegate JObject Handler(PlayerState s, JObject p);

		private readonly World m_World;
		private readonly Dictionary<string, Handler> m_Handlers;
		private readonly Random m_Random = new Random(1);

		// ログイン前・マスターデータの API はセッションなしで答える
		private static readonly HashSet<string> NoSession = new HashSet<string>
		{
			"app/version/get", "player/signup", "player/login", "player/reset", "player/move/set", "player/move/link/set", "information/get_all",
			"quest_chapter/get_all",
			"room_object/get_all",
		};

		public Api(World world)
		{
			m_World = world;
			m_Handlers = new Dictionary<string, Handler>
			{
				["player/signup"] = Signup, ["player/login"] = Login, ["player/reset"] = Reset,
				["player/move/get"] = MoveGet, ["player/move/set"] = MoveSet, ["player/move/link/set"] = LinkMoveSet,
				["player/push_token/set"] = (s, p) => { s.PushToken = S(p, "pushToken"); return null; },
				["player/get_all"] = GetAll, ["player/resume/get"] = Resume, ["player/set"] = PlayerSet,
				["player/push_notification/set"] = (s, p) => { s.FlagPush = I(p, "flag1"); s.FlagStamina = I(p, "flag2"); s.FlagUi = I(p, "flag3"); return null; },
				["player/age/set"] = (s, p) => { s.Player["age"] = I(p, "age"); return null; },
				["player/login_bonus/get"] = LoginBonus,
				["app/version/get"] = (s, p) => new JObject { ["abVer"] = 1 },
				["player/adv/add"] = (s, p) => { if (!s.AdvIds.Contains(I(p, "advId"))) s.AdvIds.Add(I(p, "advId")); return null; },
				["player/item/sale"] = ItemSale,
				["player/weapon/make"] = WeaponMake, ["player/weapon/upgrade"] = WeaponUpgrade, ["player/weapon/sale"] = WeaponSale,
				["player/weapon/limit/add"] = (s, p) => LimitAdd(s, p, "weaponLimit", "weaponLimitCount", Master.WeaponLimitAdd, Codes.WEAPON_EXT_LIMIT),
				["player/character/set_shown"] = (s, p) => { Chara(s, p)["shown"] = I(p, "shown"); return null; },
				["player/character/limitBreak"] = CharaLimitBreak, ["player/character/upgrade"] = CharaUpgrade, ["player/character/evolution"] = CharaEvolution,
				["player/battle_party/set_name"] = (s, p) => { PlayerState.Find(s.BattleParties, "managedBattlePartyId", L(p, "managedBattlePartyId"))["name"] = S(p, "name"); return null; },
				["player/battle_party/set_all"] = BattlePartySetAll,
				["player/master_orb/set"] = MasterOrbSet,
				["player/quest/get_all"] = QuestGetAll, ["player/quest_log/add"] = QuestLogAdd, ["player/quest_log/retry"] = QuestLogRetry,
				["player/quest_log/set"] = QuestLogSet,
				["player/quest_log/save"] = (s, p) => { s.QuestData = S(p, "questData"); return null; },
				["player/quest_log/reset"] = (s, p) => { s.OrderReceiveId = 0; s.QuestData = string.Empty; return null; },
				["player/present/get_all"] = (s, p) => new JObject { ["presents"] = Arr(s.Presents), ["received"] = Arr(s.Received) },
				["player/present/get"] = PresentGet, ["player/stamina/add"] = StaminaAdd,
				["player/field_party/member/add"] = (s, p) => new JObject { ["managedPartyMemberId"] = AddMember(s, (JObject)p["fieldPartyMember"]) },
				["player/field_party/member/add_all"] = (s, p) => new JObject { ["managedPartyMemberIds"] = new JArray(A(p, "fieldPartyMembers").Select(m => AddMember(s, (JObject)m))) },
				["player/field_party/member/get_all"] = (s, p) => new JObject { ["fieldPartyMembers"] = Arr(Other(s, p).FieldParty) },
				["player/field_party/member/set_all"] = (s, p) => { foreach (JObject m in A(p, "fieldPartyMembers")) SetMember(s, m); return null; },
				["player/field_party/member/remove_all"] = (s, p) => { foreach (long id in Ids(p, "managedPartyMemberIds")) s.FieldParty.Remove(Member(s, id)); return null; },
				// スケジュールの変更はキャラと部屋の位置を送らない (0 のまま): 記録のものを残す
				["player/field_party/member/change_schedule_all"] = (s, p) => { foreach (JObject m in A(p, "changeScheduleMembers")) SetMember(s, new JObject(m.Properties().Where(k => !new[] { "managedCharacterId", "characterId", "roomId", "liveIdx" }.Contains(k.Name)))); return null; },
				["player/field_party/member/item_up"] = MemberItemUp,
				["player/friend/propose"] = FriendPropose, ["player/friend/accept"] = FriendAccept,
				["player/friend/refuse"] = FriendRemove, ["player/friend/cancel"] = FriendRemove, ["player/friend/terminate"] = FriendRemove,
				["player/friend/search"] = FriendSearch, ["player/friend/get_all"] = FriendGetAll,
				["player/gacha_log/get_latest"] = (s, p) => new JObject { ["gachaResults"] = s.LastGacha },
				["player/gacha/get_all"] = GachaGetAll, ["player/gacha/draw"] = GachaDraw, ["player/gacha/step/draw"] = GachaDraw,
				["player/gacha/box/get"] = GachaBox,
				["information/get_all"] = Empty,
				["player/item/trade/recipe/get_all"] = TradeRecipes, ["player/item/trade/trade"] = Trade,
				["player/mission/get_all"] = (s, p) => new JObject { ["missionLogs"] = Arr(s.MissionLogs) },
				["player/mission/set"] = MissionSet, ["player/mission/complete"] = MissionComplete, ["player/mission/refresh"] = Empty,
				["quest_chapter/get_all"] = (s, p) => new JObject { ["chapters"] = Chapters(-1) },
				["player/room_object/add"] = (s, p) => new JObject { ["managedRoomObjectIds"] = AddRoomObjects(s, p) },
				["player/room_object/buy"] = RoomObjectBuy,
				["player/room_object/get_all"] = (s, p) => new JObject { ["managedRoomObjects"] = Arr(s.RoomObjects) },
				["player/room_object/remove"] = (s, p) => { s.RoomObjects.Remove(PlayerState.Find(s.RoomObjects, "managedRoomObjectId", L(p, "managedRoomObjectId"))); return null; },
				["player/room_object/sale"] = RoomObjectSale,
				["room_object/get_all"] = (s, p) => new JObject { ["roomObjects"] = new JArray(Master.RoomObjects.Select(id => new JObject { ["id"] = id })) },
				["player/room_object/limit/add"] = (s, p) => LimitAdd(s, p, "roomObjectLimit", "roomObjectLimitCount", Master.RoomObjectLimitAdd, Codes.ROOM_OBJECT_EXT_LIMIT),
				["player/room/set"] = RoomSet,
				["player/room/get_all"] = (s, p) => new JObject { ["managedRooms"] = Rooms(Other(s, p)) },
				["player/room/remove"] = (s, p) => { s.Rooms.Remove(PlayerState.Find(s.Rooms, "managedRoomId", L(p, "managedRoomId"))); return null; },
				["player/room/active/set"] = (s, p) => { s.ActiveRoomId = PlayerState.Find(s.Rooms, "managedRoomId", L(p, "managedRoomId")).Value<long>("managedRoomId"); return null; },
				["player/room/active/get"] = (s, p) => new JObject { ["managedRoomId"] = s.ActiveRoomId },
				["player/store/get_all"] = (s, p) => new JObject { ["products"] = Products(), ["monthlyAmount"] = 0L, ["availableBalance"] = 0L },
				["player/store/google_play/payload"] = StorePayload,
				["player/store/google_play/purchase"] = (s, p) => throw new ApiError(Codes.GOOGLE_PLAY_INVALID_STATUS),
				["player/store/purchase/get_all"] = (s, p) => new JObject { ["purchases"] = Arr(s.Purchases) },
				["player/character/support/set_all"] = SupportSetAll,
				["player/character/support/set_name"] = (s, p) => { PlayerState.Find(s.Supports, "managedSupportId", L(p, "managedSupportId"))["name"] = S(p, "name"); return null; },
				["player/tutorial/tip/add"] = (s, p) => { if (!s.TipIds.Contains(I(p, "tipId"))) s.TipIds.Add(I(p, "tipId")); return null; },
				["player/tutorial/step/add"] = (s, p) => { s.Player["stepCode"] = I(p, "stepCode") == -1 ? Master.TutorialFinish : I(p, "stepCode"); return null; },
				["player/tutorial/party/set"] = TutorialPartySet,
				["player/town_facility/add"] = (s, p) => new JObject { ["managedTownFacilityIds"] = AddFacilities(s, p) },
				["player/town_facility/buy_all"] = FacilityBuyAll,
				["player/town_facility/build_point/set"] = (s, p) => { SetFacility(s, p); return PlayerOnly(s); },
				["player/town_facility/build_point/set_all"] = (s, p) => { foreach (JObject f in A(p, "townFacilitySetStates")) SetFacility(s, f); return PlayerOnly(s); },
				["player/town_facility/prepare_level_up"] = FacilityPrepareLevelUp,
				["player/town_facility/level_up"] = (s, p) => { FacilityLevel(s, p); return null; },
				["player/town_facility/gem_level_up"] = FacilityGemLevelUp,
				["player/town_facility/item_up"] = FacilityItemUp,
				["player/town_facility/get_all"] = (s, p) => new JObject { ["managedTownFacilities"] = Arr(s.TownFacilities) },
				["player/town_facility/sale"] = FacilitySale,
				["player/town_facility/limit/add"] = (s, p) => LimitAdd(s, p, "facilityLimit", "facilityLimitCount", Master.FacilityLimitAdd, Codes.FACILITY_EXT_LIMIT),
				["player/town_facility/remove"] = (s, p) => { s.TownFacilities.Remove(Facility(s, p)); return null; },
				["player/town/set"] = TownSet,
				["player/town/get_all"] = (s, p) => new JObject { ["managedTowns"] = Arr(Other(s, p).Towns) },
				["player/town/remove"] = (s, p) => { s.Towns.Remove(PlayerState.Find(s.Towns, "managedTownId", L(p, "managedTownId"))); return null; },
			};
		}

		// 返答: 共通フィールド + 各APIのフィールド。パスが無ければ null
		public JObject Handle(string path, JObject p, string sessionId)
		{
			if (!m_Handlers.TryGetValue(path, out Handler h))
			{
				return null;
			}
			int code = Codes.SUCCESS;
			JObject body = null;
			try
			{
				PlayerState s = null;
				if (!NoSession.Contains(path))
				{
					s = m_World.BySession(sessionId) ?? throw new ApiError(Codes.PLAYER_SESSION_EXPIRED);
					s.UpdateStamina();
				}
				body = h(s, p);
			}
			catch (ApiError e)
			{
				code = e.Code;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is NullReferenceException)
			{
				code = Codes.INVALID_PARAMETERS;
			}
			var reply = new JObject { ["resultCode"] = code, ["serverTime"] = DateTime.Now, ["serverVersion"] = 1, ["message"] = "" };
			if (code == Codes.SUCCESS && body != null)
			{
				reply.Merge(body);
			}
			return reply;
		}

		// ---- 引数 ----
		private static string S(JObject p, string k) => p[k]?.Type == JTokenType.Null ? null : (string)p[k];
		private static long L(JObject p, string k) => p[k] == null || p[k].Type == JTokenType.Null ? 0 : Convert.ToInt64((string)p[k]);
		private static int I(JObject p, string k) => (int)L(p, k);
		private static JArray A(JObject p, string k) => p[k] is JArray a ? a : p[k] == null || p[k].Type == JTokenType.Null ? new JArray() : JArray.Parse((string)p[k]);
		private static long[] Ids(JObject p, string k) => p[k] is JArray a ? a.Select(t => (long)t).ToArray()
			: (S(p, k) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();
		// "1,3001" と "1,2" のように ID と個数 (amount) を並べて送られる。個数が無ければ 1
		private static List<(int id, int amount)> Pairs(JObject p, string idKey)
		{
			long[] ids = Ids(p, idKey), amounts = Ids(p, "amount");
			return ids.Select((id, i) => ((int)id, i < amounts.Length ? (int)amounts[i] : 1)).ToList();
		}

		private static JArray Arr(IEnumerable<JObject> list) => new JArray(list.Select(o => o.DeepClone()));
		private static JObject Empty(PlayerState s, JObject p) => null;
		private static JObject PlayerOnly(PlayerState s) => new JObject { ["player"] = s.Player.DeepClone() };
		// 部屋の一覧: 今いる部屋に active 1
		private static JArray Rooms(PlayerState o) { JArray rooms = Arr(o.Rooms); foreach (JObject r in rooms) r["active"] = (long)r["managedRoomId"] == o.ActiveRoomId ? 1 : 0; return rooms; }
		private static JObject PlayerItems(PlayerState s) => new JObject { ["player"] = s.Player.DeepClone(), ["itemSummary"] = s.ItemSummary() };

		private PlayerState Other(PlayerState s, JObject p)
		{
			long id = L(p, "playerId");
			return id == 0 || id == s.Id ? s : m_World.Players.TryGetValue(id, out var o) ? o : throw new ApiError(Codes.PLAYER_NOT_FOUND);
		}

		// ---- プレイヤー ----
		private JObject Signup(PlayerState _, JObject p)
		{
			if (m_World.ByUuid(S(p, "uuid")) != null)
			{
				throw new ApiError(Codes.PLAYER_ALREADY_EXISTS);
			}
			PlayerState s = m_World.Create(S(p, "uuid"), I(p, "platform"), S(p, "name"));
			// 送られてくるのは登録前に済んだステップ。登録が済んだのはその次
			s.Player["stepCode"] = I(p, "stepCode") + 1;
			return new JObject { ["playerId"] = s.Id, ["accessToken"] = s.AccessToken };
		}

		private JObject Login(PlayerState _, JObject p)
		{
			PlayerState s = m_World.ByUuid(S(p, "uuid")) ?? throw new ApiError(Codes.UUID_NOT_FOUND);
			if (s.AccessToken != S(p, "accessToken"))
			{
				throw new ApiError(Codes.PLAYER_NOT_FOUND);
			}
			s.SessionId = Guid.NewGuid().ToString("N");
			DateTime last = (DateTime)s.Player["lastLoginAt"];
			s.Player["loginCount"] = (int)s.Player["loginCount"] + 1;
			if ((int)s.Player["loginDays"] == 0 || last.Date != DateTime.Today)
			{
				s.Player["loginDays"] = (int)s.Player["loginDays"] + 1;
				s.Player["continuousDays"] = last.Date == DateTime.Today.AddDays(-1) ? (int)s.Player["continuousDays"] + 1 : 1;
			}
			s.Player["lastLoginAt"] = DateTime.Now;
			return new JObject { ["sessionId"] = s.SessionId };
		}

		private JObject Reset(PlayerState _, JObject p)
		{
			PlayerState s = m_World.ByUuid(S(p, "uuid"));
			if (s == null || s.AccessToken != S(p, "accessToken"))
			{
				throw new ApiError(Codes.PLAYER_NOT_FOUND);
			}
			m_World.Players.Remove(s.Id);
			return null;
		}

		private JObject MoveGet(PlayerState s, JObject p)
		{
			s.MoveCode = s.Player["myCode"] + s.Id.ToString("D4");
			s.MovePassword = S(p, "password");
			return new JObject { ["moveCode"] = s.MoveCode, ["moveDeadline"] = DateTime.Now.AddDays(30) };
		}

		private JObject MoveSet(PlayerState _, JObject p)
		{
			PlayerState s = m_World.Players.Values.FirstOrDefault(o => o.MoveCode != null && o.MoveCode == S(p, "moveCode") && o.MovePassword == S(p, "movePassword"))
				?? throw new ApiError(Codes.PLAYER_NOT_FOUND);
			return Move(s, p);
		}

		private JObject LinkMoveSet(PlayerState _, JObject p)
		{
			string link = S(p, "linkId");
			PlayerState s = m_World.Players.Values.FirstOrDefault(o => !string.IsNullOrEmpty(o.LinkId) && o.LinkId == link) ?? throw new ApiError(Codes.PLAYER_NOT_FOUND);
			return Move(s, p);
		}

		// 引継ぎ: 新しい端末の uuid と新しいトークンに付け替える
		private static JObject Move(PlayerState s, JObject p)
		{
			s.Uuid = S(p, "uuid");
			s.AccessToken = Guid.NewGuid().ToString("N");
			s.SessionId = null;
			s.MoveCode = null;
			return new JObject { ["playerId"] = s.Id, ["accessToken"] = s.AccessToken };
		}

		private JObject GetAll(PlayerState s, JObject p)
		{
			JObject r = Badge(s, p);
			r["player"] = s.Player.DeepClone();
			r["managedCharacters"] = Arr(s.Characters);
			r["managedNamedTypes"] = Arr(s.NamedTypes);
			r["itemSummary"] = s.ItemSummary();
			r["managedWeapons"] = Arr(s.Weapons);
			r["managedMasterOrbs"] = Arr(s.MasterOrbs);
			r["managedBattleParties"] = Arr(s.BattleParties);
			r["managedFieldPartyMembers"] = Arr(s.FieldParty);
			r["managedTowns"] = Arr(s.Towns);
			r["managedTownFacilities"] = Arr(s.TownFacilities);
			r["managedRooms"] = Rooms(s);
			r["managedRoomObjects"] = Arr(s.RoomObjects);
			r["supportCharacters"] = Arr(s.Supports);
			r["advIds"] = new JArray(s.AdvIds);
			r["tipIds"] = new JArray(s.TipIds);
			r["stepCode"] = s.Player["stepCode"];
			r["orderReceiveId"] = s.OrderReceiveId;
			r["questData"] = s.QuestData;
			r["flagPush"] = s.FlagPush;
			r["flagStamina"] = s.FlagStamina;
			r["flagUi"] = s.FlagUi;
			return r;
		}

		private JObject Badge(PlayerState s, JObject p)
		{
			return new JObject
			{
				["missionClearCount"] = s.MissionLogs.Count(m => (int)m["state"] == 1),
				["friendProposedCount"] = m_World.Friends.Count(f => f.to == s.Id && f.state == 0),
				["presentCount"] = s.Presents.Count,
			};
		}

		private JObject Resume(PlayerState s, JObject p)
		{
			PlayerState o = Other(s, p);
			o.UpdateStamina();
			return new JObject { ["stamina"] = o.Player["stamina"], ["staminaMax"] = o.Player["staminaMax"], ["recastTime"] = o.Player["recastTime"], ["recastTimeMax"] = Master.StaminaRecastSec };
		}

		private JObject PlayerSet(PlayerState s, JObject p)
		{
			s.Player["name"] = S(p, "name");
			s.Player["comment"] = S(p, "comment");
			s.LinkId = S(p, "linkId");
			return null;
		}

		// 1日1回、日ごとの品をプレゼントに入れる
		private JObject LoginBonus(PlayerState s, JObject p)
		{
			if (s.LastBonusDay == DateTime.Today)
			{
				return new JObject { ["bonuses"] = new JArray() };
			}
			s.LastBonusDay = DateTime.Today;
			int day = ((int)s.Player["loginDays"] - 1) % Master.LoginBonusDays.Length;
			var item = Master.LoginBonusDays[day];
			s.AddPresent(item.type, item.objId, item.amount, "ログインボーナス", (day + 1) + "日目のログインボーナスです。");
			var days = new JArray(Master.LoginBonusDays.Select((d, i) => new JObject
			{
				["iconId"] = i, ["bonusItems"] = new JArray(new JObject { ["type"] = d.type, ["objId"] = d.objId, ["amount"] = d.amount }),
			}));
			return new JObject { ["bonuses"] = new JArray(new JObject { ["type"] = 0, ["bonusId"] = 1, ["dayIndex"] = day, ["bonusDays"] = days }) };
		}

		private JObject ItemSale(PlayerState s, JObject p)
		{
			foreach (var (id, amount) in Pairs(p, "itemId"))
			{
				s.AddItem(id, -amount);
				s.Gold += Master.ItemSalePrice.GetValueOrDefault(id) * amount;
			}
			return PlayerItems(s);
		}

		private static JObject LimitAdd(PlayerState s, JObject p, string limit, string count, (long gem, int num, int max) add, int refused)
		{
			int num = Math.Max(1, I(p, "num"));
			if ((int)s.Player[count] + num > add.max)
			{
				throw new ApiError(refused);
			}
			s.SpendGem(add.gem * num);
			s.Player[limit] = (int)s.Player[limit] + add.num * num;
			s.Player[count] = (int)s.Player[count] + num;
			return PlayerOnly(s);
		}

		// ---- 武器・キャラクター ----
		private JObject WeaponMake(PlayerState s, JObject p)
		{
			var recipe = Master.WeaponRecipes.FirstOrDefault(r => r.recipeId == I(p, "recipeId"));
			if (recipe.recipeId == 0)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			s.Spend(recipe.gold, new[] { (recipe.itemId, recipe.itemNum) });
			s.AddWeapon(recipe.weaponId);
			JObject r = PlayerItems(s);
			r["managedWeapons"] = Arr(s.Weapons);
			return r;
		}

		private JObject WeaponUpgrade(PlayerState s, JObject p)
		{
			JObject w = PlayerState.Find(s.Weapons, "managedWeaponId", L(p, "managedWeaponId"));
			int lv = (int)w["level"];
			long total = (long)w["exp"], spent = 0;
			var items = Pairs(p, "itemId");
			s.Spend(items.Sum(x => Master.WeaponUpgradeGold(lv) * x.amount), items);
			foreach (var (id, n) in items)
			{
				total += (long)(Master.WeaponUpgradeItems[id] * n * (Master.WeaponBonusItems.Contains(id) ? Master.WeaponBonus : 1.0));
			}
			// 1 から積み直し, 上限で余りを捨てる (EditUtility.SimulateWeaponLv と同じ)
			for (lv = 1; lv < Master.WeaponMaxLevel && total - spent >= Master.WeaponNextExp(lv); lv++)
			{
				spent += Master.WeaponNextExp(lv);
			}
			w["level"] = lv;
			w["exp"] = lv < Master.WeaponMaxLevel ? total : spent;
			return new JObject { ["itemSummary"] = s.ItemSummary(), ["managedWeapon"] = w.DeepClone(), ["gold"] = s.Gold, ["successType"] = 0 };
		}

		private JObject WeaponSale(PlayerState s, JObject p)
		{
			foreach (long id in Ids(p, "managedWeaponId"))
			{
				JObject w = PlayerState.Find(s.Weapons, "managedWeaponId", id);
				s.Weapons.Remove(w);
				s.Gold += Master.WeaponSalePrice.GetValueOrDefault((int)w["weaponId"], Master.WeaponDefaultSalePrice);
			}
			return new JObject { ["player"] = s.Player.DeepClone(), ["managedWeapons"] = Arr(s.Weapons) };
		}

		private static JObject Chara(PlayerState s, JObject p)
		{
			return PlayerState.Find(s.Characters, "managedCharacterId", L(p, "managedCharacterId"));
		}

		private static JObject CharaReply(PlayerState s, JObject c)
		{
			return new JObject { ["itemSummary"] = s.ItemSummary(), ["managedCharacter"] = c.DeepClone(), ["gold"] = s.Gold };
		}

		private JObject CharaUpgrade(PlayerState s, JObject p)
		{
			JObject c = Chara(s, p);
			int element = Master.CharaElement.GetValueOrDefault((int)c["characterId"]), lv = (int)c["level"];
			long total = (long)c["exp"];
			var items = Pairs(p, "itemId");
			s.Spend(items.Sum(x => Master.CharaUpgradeGold(lv) * x.amount), items);
			foreach (var (id, n) in items)
			{
				var item = Master.UpgradeItems[id];
				total += (long)(item.exp * n * (item.element == element ? Master.SameElementBonus : 1.0));
			}
			CharaLevel(c, total);
			JObject r = CharaReply(s, c);
			r["successType"] = 0;
			return r;
		}

		// 累計経験値 total で 1 から積み直し, 上限で余りを捨てる (EditUtility.SimulateCharaLv と同じ)
		private static void CharaLevel(JObject c, long total)
		{
			int max = Math.Min(Master.CharaMaxLevel, (int)c["levelLimit"]);
			var (lv, spent) = Level(total, max, Master.CharaNextExp);
			c["level"] = lv;
			c["exp"] = lv < max ? total : spent;
		}

		// 累計経験値 exp で届くレベル (上限 max) と, そこまでに使う経験値。next はレベル lv から次までの経験値
		private static (int lv, long spent) Level(long exp, int max, Func<int, long> next)
		{
			int lv = 1;
			long spent = 0;
			for (; lv < max && exp - spent >= next(lv); lv++)
			{
				spent += next(lv);
			}
			return (lv, spent);
		}

		private JObject CharaLimitBreak(PlayerState s, JObject p)
		{
			JObject c = Chara(s, p);
			int lb = (int)c["levelBreak"];
			var recipe = Master.LimitBreaks[Master.CharaLimitBreakRecipe.GetValueOrDefault((int)c["characterId"])];
			if (lb >= recipe.Length)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			s.Spend(recipe[lb].gold, new[] { (Master.LimitBreakItem, recipe[lb].itemNum) });
			c["levelBreak"] = lb + 1;
			c["levelLimit"] = (int)c["levelLimit"] + recipe[lb].lvUp;
			return CharaReply(s, c);
		}

		private JObject CharaEvolution(PlayerState s, JObject p)
		{
			JObject c = Chara(s, p);
			var e = Master.Evolutions.FirstOrDefault(r => r.recipeId == I(p, "recipeId") && r.src == (int)c["characterId"]);
			if (e.src == 0)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			s.Spend(e.gold, new[] { (e.itemId, e.itemNum) });
			c["characterId"] = e.dest;
			c["levelLimit"] = Master.CharaInitLimitLv.GetValueOrDefault(e.dest, Master.CharaInitLimitLevel);
			// 進化すると限界突破は 0 に戻る (EditUtility.SimulateEvolution)
			c["levelBreak"] = 0;
			return CharaReply(s, c);
		}

		private JObject BattlePartySetAll(PlayerState s, JObject p)
		{
			foreach (JObject m in A(p, "battlePartyMembers"))
			{
				JObject party = PlayerState.Find(s.BattleParties, "managedBattlePartyId", (long)m["managedBattlePartyId"]);
				party["managedCharacterIds"] = m["managedCharacterIds"];
				party["managedWeaponIds"] = m["managedWeaponIds"];
			}
			return null;
		}

		private JObject MasterOrbSet(PlayerState s, JObject p)
		{
			JObject orb = PlayerState.Find(s.MasterOrbs, "managedMasterOrbId", L(p, "managedMasterOrbId"));
			foreach (JObject o in s.MasterOrbs)
			{
				o["equipment"] = o == orb ? 1 : 0;
			}
			return null;
		}

		private JObject SupportSetAll(PlayerState s, JObject p)
		{
			foreach (JObject m in A(p, "supportCharacters"))
			{
				JObject sup = PlayerState.Find(s.Supports, "managedSupportId", (long)m["managedSupportId"]);
				foreach (string k in new[] { "name", "active", "managedCharacterIds", "managedWeaponIds" })
				{
					sup[k] = m[k];
				}
			}
			return null;
		}

		// ---- クエスト ----
		private static JObject Quest((int id, int chapter, int stamina, long gold, long userExp, long charaExp, int[] waves) q)
		{
			int adv = Master.AdvOnlyQuests.FirstOrDefault(a => a.questId == q.id).advId;
			return new JObject
			{
				["id"] = q.id, ["name"] = "クエスト" + q.id, ["stamina"] = q.stamina, ["rewardMoney"] = q.gold, ["rewardUserExp"] = q.userExp,
				["rewardCharacterExp"] = q.charaExp, ["rewardMasterOrbExp"] = q.charaExp, ["rewardFriendshipExp"] = q.charaExp,
				["waveId1"] = Wave(q.waves, 0), ["waveId2"] = Wave(q.waves, 1), ["waveId3"] = Wave(q.waves, 2), ["waveId4"] = Wave(q.waves, 3), ["waveId5"] = Wave(q.waves, 4),
				["advId1"] = adv > 0 ? adv : -1, ["advOnly"] = adv > 0 ? 1 : 0, ["advId2"] = -1, ["advId3"] = -1, ["cpuId"] = -1, ["cpuWeaponId"] = -1, ["itemDropCharacters"] = new JArray(),
			};
		}

		private static int Wave(int[] waves, int i) => i < waves.Length ? waves[i] : -1;

		// type があるのはクエスト一覧 (QuestRequest)、無いのはプレイヤーのクエスト (PlayerRequest)。チャプター 0 のクエストはイベントの中で送る
		private JObject QuestGetAll(PlayerState s, JObject p)
		{
			var story = Master.Quests.Where(q => q.chapter > 0);
			if (p["type"] != null)
			{
				return new JObject { ["quests"] = new JArray(story.Select(Quest)), ["eventQuests"] = new JArray(Master.EventQuests.Select(EventQuest)) };
			}
			// プレイヤーのクエストはチャプター順に、まだクリアしていない最初のクエストまで開く
			var open = new List<int>();
			foreach (var q in Master.Chapters.SelectMany(c => story.Where(q => q.chapter == c.id)))
			{
				open.Add(q.id);
				if (!s.QuestClearRanks.ContainsKey(q.id))
				{
					break;
				}
			}
			var quests = story.Where(q => open.Contains(q.id)).Select(q => new JObject { ["quest"] = Quest(q), ["clearRank"] = s.QuestClearRanks.TryGetValue(q.id, out int r) ? r : 0 });
			var events = Master.EventQuests.Select(e => new JObject { ["eventQuest"] = EventQuest(e), ["clearRank"] = s.QuestClearRanks.GetValueOrDefault(e.questId) });
			return new JObject { ["quests"] = new JArray(quests), ["eventQuests"] = new JArray(events) };
		}

		// 開催中 (ガチャと同じ前後1年)。条件 (exId1-3, 称号, 名前, レア) は -1 で無し
		private static JObject EventQuest((int id, int groupId, string groupName, int eventType, int questId) e)
		{
			return new JObject
			{
				["id"] = e.id, ["groupId"] = e.groupId, ["eventType"] = e.eventType, ["groupName"] = e.groupName, ["quest"] = Quest(Master.Quests.First(q => q.id == e.questId)),
				["startAt"] = DateTime.Today.AddYears(-1), ["endAt"] = DateTime.Today.AddYears(1),
				["exId1"] = -1, ["exId2"] = -1, ["exId3"] = "-1", ["exTitle"] = -1, ["exName"] = -1, ["exRarity"] = -1,
			};
		}

		private static JArray Chapters(int chapterId)
		{
			return new JArray(Master.Chapters.Where(c => chapterId < 0 || c.id == chapterId).Select(c => new JObject
			{
				["id"] = c.id, ["difficulty"] = 0, ["name"] = c.name,
				["questIds"] = new JArray(Master.Quests.Where(q => q.chapter == c.id).Select(q => q.id)),
			}));
		}

		private JObject QuestLogAdd(PlayerState s, JObject p)
		{
			// type 2 (イベント) の questId はイベントID
			int id = I(p, "type") == 2 ? Master.EventQuests.FirstOrDefault(e => e.id == I(p, "questId")).questId : I(p, "questId");
			var q = Master.Quests.FirstOrDefault(e => e.id == id);
			if (q.id == 0)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			if ((long)s.Player["stamina"] < q.stamina)
			{
				throw new ApiError(Codes.STAMINA_IS_SHORT);
			}
			s.Player["stamina"] = (long)s.Player["stamina"] - q.stamina;
			s.OrderReceiveId = s.NewId();
			s.OrderQuestId = q.id;
			s.QuestData = S(p, "questData") ?? string.Empty;
			s.QuestLogs.Add(new JObject { ["orderReceiveId"] = s.OrderReceiveId, ["questId"] = q.id, ["state"] = 0, ["clearRank"] = 0, ["managedBattlePartyId"] = L(p, "managedBattlePartyId") });
			JObject r = PlayerItems(s);
			r["orderReceiveId"] = s.OrderReceiveId;
			return r;
		}

		// コンティニューは石を使う (StarDefineDB BattleContinueAmount)
		private JObject QuestLogRetry(PlayerState s, JObject p)
		{
			QuestLog(s, p);
			s.SpendGem(Master.BattleContinueGem);
			s.QuestData = S(p, "questData") ?? string.Empty;
			return new JObject { ["orderReceiveId"] = s.OrderReceiveId, ["player"] = s.Player.DeepClone() };
		}

		private static JObject QuestLog(PlayerState s, JObject p)
		{
			return PlayerState.Find(s.QuestLogs, "orderReceiveId", L(p, "orderReceiveId"));
		}

		// state 2 = クリア: ゴールド・経験値・ドロップを渡す
		private JObject QuestLogSet(PlayerState s, JObject p)
		{
			JObject log = QuestLog(s, p);
			int state = I(p, "state"), rank = I(p, "clearRank");
			log["state"] = state;
			log["clearRank"] = rank;
			JObject r = PlayerItems(s);
			if (state == 2)
			{
				var q = Master.Quests.First(e => e.id == (int)log["questId"]);
				bool first = !s.QuestClearRanks.ContainsKey(q.id);
				s.QuestClearRanks[q.id] = Math.Max(rank, first ? 0 : s.QuestClearRanks[q.id]);
				s.Gold += q.gold;
				s.Player["exp"] = (long)s.Player["exp"] + q.userExp;
				s.Player["level"] = Level((long)s.Player["exp"], Master.RankMaxLevel, Master.RankNextExp).lv;
				foreach (string drop in (S(p, "dropItems") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = drop.Split(':');
					s.AddItem(int.Parse(kv[0]), int.Parse(kv[1]));
				}
				JObject party = s.BattleParties.FirstOrDefault(b => (long)b["managedBattlePartyId"] == (long)log["managedBattlePartyId"]);
				var members = party == null ? new List<long>() : party["managedCharacterIds"].Select(t => (long)t).ToList();
				var charas = s.Characters.Where(c => members.Contains((long)c["managedCharacterId"])).ToList();
				foreach (JObject c in charas)
				{
					CharaLevel(c, (long)c["exp"] + q.charaExp);
				}
				// 仲良し度: パーティの名前付きタイプごとにクエストの経験値、レベルは NamedFriendshipExpDB の累計で
				foreach (int namedType in charas.Select(c => Master.CharaNamedType[(int)c["characterId"]]).Distinct())
				{
					JObject named = s.Named(namedType);
					named["exp"] = (long)named["exp"] + q.charaExp;
					named["level"] = Level((long)named["exp"], Master.FriendshipLimitLevel, Master.FriendshipNextExp).lv;
				}
				if (first)
				{
					s.Player["limitedGem"] = (long)s.Player["limitedGem"] + 10;
					r["rewardFirst"] = new JObject { ["gold"] = 0L, ["gem"] = 10L, ["itemId1"] = -1, ["itemId2"] = -1, ["itemId3"] = -1 };
				}
				r = Merge(r, PlayerItems(s));
				r["managedCharacters"] = Arr(charas);
				r["managedNamedTypes"] = Arr(s.NamedTypes);
				JObject orb = s.MasterOrbs.FirstOrDefault(o => (int)o["equipment"] == 1);
				if (orb != null)
				{
					orb["exp"] = (long)orb["exp"] + q.charaExp;
					orb["level"] = Level((long)orb["exp"], Master.MasterOrbLimitLevel, Master.MasterOrbNextExp).lv;
					r["managedMasterOrb"] = orb.DeepClone();
				}
			}
			s.OrderReceiveId = 0;
			s.QuestData = string.Empty;
			return r;
		}

		// 配列は足さずに置き換える (itemSummary が二重にならないように)
		private static JObject Merge(JObject a, JObject b)
		{
			a.Merge(b, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
			return a;
		}

		// ---- プレゼント・スタミナ ----
		private JObject PresentGet(PlayerState s, JObject p)
		{
			var got = new List<JObject>();
			foreach (long id in Ids(p, "managedPresentId"))
			{
				JObject pr = PlayerState.Find(s.Presents, "managedPresentId", id);
				s.Give((int)pr["type"], (int)pr["objectId"], (int)pr["amount"]);
				s.Presents.Remove(pr);
				pr["receivedAt"] = DateTime.Now;
				s.Received.Insert(0, pr);
				got.Add(pr);
			}
			// チュートリアルの受け取りだけがステップを送る
			if (I(p, "stepCode") != 0)
			{
				s.Player["stepCode"] = I(p, "stepCode");
			}
			JObject r = GetAll(s, p);
			var keep = new[] { "player", "managedCharacters", "managedNamedTypes", "itemSummary", "managedWeapons", "managedMasterOrbs", "managedTownFacilities", "managedRoomObjects" };
			foreach (var prop in r.Properties().ToList())
			{
				if (!keep.Contains(prop.Name))
				{
					prop.Remove();
				}
			}
			r["received"] = Arr(got);
			return r;
		}

		// type 1 = ジェム (最大値まで)、2 = アイテム (最大値の割合)
		private JObject StaminaAdd(PlayerState s, JObject p)
		{
			int num = Math.Max(1, I(p, "num"));
			long percent = 100;
			if (I(p, "type") == 1)
			{
				s.SpendGem(Master.StaminaAddGem * num);
			}
			else
			{
				percent = Master.StaminaItemPercent.TryGetValue(I(p, "itemId"), out int itemPercent) ? itemPercent : throw new ApiError(Codes.INVALID_PARAMETERS);
				s.AddItem(I(p, "itemId"), -num);
			}
			s.Player["stamina"] = (long)s.Player["stamina"] + (long)s.Player["staminaMax"] * percent / 100 * num;
			return PlayerItems(s);
		}

		// ---- フィールドパーティ ----
		private static JObject Member(PlayerState s, long id)
		{
			return PlayerState.Find(s.FieldParty, "managedPartyMemberId", id);
		}

		private static long AddMember(PlayerState s, JObject m)
		{
			var c = (JObject)m.DeepClone();
			c["managedPartyMemberId"] = s.NewId();
			s.FieldParty.Add(c);
			return (long)c["managedPartyMemberId"];
		}

		// 送られたフィールドだけを書き換える
		private static void SetMember(PlayerState s, JObject m)
		{
			JObject cur = Member(s, (long)m["managedPartyMemberId"]);
			foreach (var prop in m.Properties())
			{
				cur[prop.Name] = prop.Value.DeepClone();
			}
		}

		private JObject MemberItemUp(PlayerState s, JObject p)
		{
			JObject m = Member(s, L(p, "managedPartyMemberId"));
			s.AddItem(I(p, "touchItemResultNo"), I(p, "amount"));
			m["flag"] = I(p, "flag");
			JObject r = PlayerItems(s);
			r["managedNamedTypes"] = Arr(s.NamedTypes);
			return r;
		}

		// ---- フレンド ----
		private JObject FriendEntry(PlayerState me, PlayerState o, long managedFriendId, int state)
		{
			JObject sup = o.Supports.FirstOrDefault(x => (int)x["active"] == 1) ?? o.Supports.FirstOrDefault();
			var ids = sup == null ? new List<long>() : sup["managedCharacterIds"].Select(t => (long)t).ToList();
			// 枠の武器 (managedWeaponIds はキャラの枠と同じ並び)
			Func<JObject, JObject> weapon = c => o.Weapons.FirstOrDefault(w => (long)w["managedWeaponId"] == (long)sup["managedWeaponIds"][ids.IndexOf((long)c["managedCharacterId"])]);
			var charas = o.Characters.Where(c => ids.Contains((long)c["managedCharacterId"])).Select(c => new JObject
			{
				["managedCharacterId"] = c["managedCharacterId"], ["characterId"] = c["characterId"], ["level"] = c["level"], ["levelBreak"] = c["levelBreak"],
				["exp"] = c["exp"], ["skillLevel1"] = c["skillLevel1"], ["skillLevel2"] = c["skillLevel2"], ["skillLevel3"] = c["skillLevel3"],
				["namedLevel"] = o.Named(Master.CharaNamedType.GetValueOrDefault((int)c["characterId"]))?["level"] ?? 1,
				["weaponId"] = weapon(c)?["weaponId"] ?? -1, ["weaponLevel"] = weapon(c)?["level"] ?? 0, ["weaponSkillLevel"] = weapon(c)?["skillLevel"] ?? 0,
			});
			bool proposedByMe = m_World.Friends.Any(f => f.id == managedFriendId && f.from == me.Id);
			return new JObject
			{
				["managedFriendId"] = managedFriendId, ["state"] = state, ["direction"] = proposedByMe ? 1 : 2, ["playerId"] = o.Id,
				["name"] = o.Player["name"], ["comment"] = o.Player["comment"], ["myCode"] = o.Player["myCode"], ["level"] = o.Player["level"],
				["lastLoginAt"] = o.Player["lastLoginAt"], ["supportLimit"] = o.Player["supportLimit"], ["supportName"] = sup?["name"],
				["supportCharacters"] = new JArray(charas),
			};
		}

		private JObject FriendPropose(PlayerState s, JObject p)
		{
			long target = L(p, "targetPlayerId");
			if (target == s.Id || !m_World.Players.ContainsKey(target))
			{
				throw new ApiError(Codes.PLAYER_NOT_FOUND);
			}
			var link = (m_World.NewFriendId(), s.Id, target, 0);
			m_World.Friends.Add(link);
			return new JObject { ["managedFriendId"] = link.Item1 };
		}

		private int FriendIndex(PlayerState s, JObject p)
		{
			long id = L(p, "managedFriendId");
			int i = m_World.Friends.FindIndex(f => f.id == id && (f.from == s.Id || f.to == s.Id));
			return i >= 0 ? i : throw new ApiError(Codes.INVALID_PARAMETERS);
		}

		private JObject FriendAccept(PlayerState s, JObject p)
		{
			int i = FriendIndex(s, p);
			var f = m_World.Friends[i];
			m_World.Friends[i] = (f.id, f.from, f.to, 1);
			return null;
		}

		private JObject FriendRemove(PlayerState s, JObject p)
		{
			m_World.Friends.RemoveAt(FriendIndex(s, p));
			return null;
		}

		private JObject FriendSearch(PlayerState s, JObject p)
		{
			PlayerState o = m_World.ByCode(S(p, "myCode")) ?? throw new ApiError(Codes.PLAYER_NOT_FOUND);
			var link = m_World.Friends.FirstOrDefault(f => (f.from == s.Id && f.to == o.Id) || (f.to == s.Id && f.from == o.Id));
			return new JObject { ["friend"] = FriendEntry(s, o, link.id, link.id == 0 ? -1 : link.state) };
		}

		// friends: 自分に関わるリンク、guests: フレンドでない他のプレイヤー (サポート選択用)
		private JObject FriendGetAll(PlayerState s, JObject p)
		{
			var mine = m_World.Friends.Where(f => f.from == s.Id || f.to == s.Id).ToList();
			var friends = mine.Select(f => FriendEntry(s, m_World.Players[f.from == s.Id ? f.to : f.from], f.id, f.state));
			var others = m_World.Players.Values.Where(o => o != s && !mine.Any(f => f.from == o.Id || f.to == o.Id)).Take(10);
			return new JObject { ["friends"] = new JArray(friends), ["guests"] = new JArray(others.Select(o => FriendEntry(s, o, 0, -1))) };
		}

		// ---- ガチャ ----
		// 残すガチャを決めるまで (tutorial/party/set の前) はチュートリアルのガチャ: 10連だけで、ただ
		private static bool TutorialGacha(PlayerState s) => (int)s.Player["stepCode"] < Master.TutorialPartyStep;

		private JObject GachaGetAll(PlayerState s, JObject p)
		{
			var want = Ids(p, "gachaIds");
			bool tutorial = TutorialGacha(s);
			var list = Master.Gachas.Where(g => want.Length == 0 || want.Contains(g.id)).Select(g => new JObject
			{
				["gacha"] = new JObject
				{
					["id"] = g.id, ["name"] = g.name, ["type"] = 0, ["bannerId"] = g.id.ToString(), ["webViewUrl"] = "", ["startAt"] = DateTime.Today.AddYears(-1),
					["endAt"] = DateTime.Today.AddYears(1), ["gem1"] = tutorial ? 0 : g.gem1, ["gem10"] = g.gem10, ["first10"] = tutorial ? 0 : g.gem10, ["unlimitedGem"] = tutorial ? 0 : Master.GachaUnlimitedGem,
					["itemId"] = tutorial ? -1 : Master.GachaItemId, ["itemAmount"] = tutorial ? 0 : Master.GachaItemAmount, ["box2Type"] = 0, ["box2Limit"] = 0,
				},
				["gem1Total"] = s.GachaDraws.GetValueOrDefault(g.id), ["gem1Daily"] = 0, ["gem10Total"] = 0, ["gem10Daily"] = 0,
				["uGem1Total"] = 0, ["uGem1Daily"] = 0, ["itemTotal"] = 0, ["itemDaily"] = 0,
			});
			return new JObject { ["gachas"] = new JArray(list), ["gachaSteps"] = new JArray() };
		}

		private JObject GachaDraw(PlayerState s, JObject p)
		{
			var g = Master.Gachas.FirstOrDefault(e => e.id == I(p, "gachaId"));
			int type = p["drawType"] == null ? Master.DrawGem1 : I(p, "drawType");
			int count = type == Master.DrawGem10 ? 10 : 1;
			// チュートリアルの1回目 (stepCode) と引き直し (reDraw) は10連だけで、ただ
			bool redraw = string.Equals(S(p, "reDraw"), "true", StringComparison.OrdinalIgnoreCase);
			bool tutorial = TutorialGacha(s) && (I(p, "stepCode") == Master.TutorialGachaStep || redraw);
			if (g.id == 0 || tutorial && type != Master.DrawGem10)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			switch (tutorial ? -1 : type)
			{
				case Master.DrawGem1: s.SpendGem(g.gem1); break;
				case Master.DrawGem10: s.SpendGem(g.gem10); break;
				case Master.DrawUnlimited:
					if ((long)s.Player["unlimitedGem"] < Master.GachaUnlimitedGem) throw new ApiError(Codes.UNLIMITED_GEM_IS_SHORT);
					s.Player["unlimitedGem"] = (long)s.Player["unlimitedGem"] - Master.GachaUnlimitedGem;
					break;
				case Master.DrawItem: s.AddItem(Master.GachaItemId, -Master.GachaItemAmount); break;
			}
			s.GachaDraws[g.id] = s.GachaDraws.GetValueOrDefault(g.id) + count;
			// 引き直しは前の回の代わり: その回のキャラを戻す
			if (tutorial && redraw)
			{
				s.Characters.RemoveAll(s.LastDrawn.Contains);
			}
			var added = new List<JObject>();
			s.LastGacha = new JArray();
			for (int i = 0; i < count; i++)
			{
				int chara = g.pool[m_Random.Next(g.pool.Length)];
				added.Add(s.AddCharacter(chara));
				s.LastGacha.Add(new JObject { ["characterId"] = chara, ["itemId"] = -1, ["itemAmount"] = 0 });
			}
			s.LastDrawn = added;
			JObject r = PlayerItems(s);
			r["gachaResults"] = s.LastGacha.DeepClone();
			// 引き直しは全キャラを返す (クライアントは無いキャラを消す)
			r["managedCharacters"] = Arr(tutorial && redraw ? s.Characters : added);
			r["managedNamedTypes"] = Arr(s.NamedTypes);
			return r;
		}

		// 残したチュートリアルのガチャのキャラ (名前ごとに1人) で最初のパーティとフィールドのメンバーを組む。武器はクラスの初期武器 (-1)
		private static JObject TutorialPartySet(PlayerState s, JObject p)
		{
			if (!TutorialGacha(s) || s.LastDrawn.Count == 0)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			var members = s.LastDrawn.GroupBy(c => Master.CharaNamedType[(int)c["characterId"]]).Select(n => n.First()).Take(Master.PartySlotNum).ToList();
			var ids = Enumerable.Range(0, Master.PartySlotNum).Select(k => k < members.Count ? (long)members[k]["managedCharacterId"] : -1L);
			s.BattleParties[0]["managedCharacterIds"] = new JArray(ids);
			s.BattleParties[0]["managedWeaponIds"] = new JArray(Enumerable.Repeat(-1L, Master.PartySlotNum));
			s.FieldParty.Clear();
			for (int i = 0; i < members.Count; i++)
			{
				AddMember(s, new JObject { ["managedCharacterId"] = members[i]["managedCharacterId"], ["characterId"] = members[i]["characterId"], ["roomId"] = 1, ["liveIdx"] = i });
			}
			s.Player["stepCode"] = I(p, "stepCode");
			return new JObject { ["managedBattleParties"] = Arr(s.BattleParties), ["managedFieldPartyMembers"] = Arr(s.FieldParty) };
		}

		private JObject GachaBox(PlayerState s, JObject p)
		{
			var g = Master.Gachas.FirstOrDefault(e => e.id == I(p, "gachaId"));
			int[] pool = g.pool ?? new int[0];
			return new JObject { ["characters"] = new JArray(pool), ["pickups"] = new JArray(pool.Take(1)) };
		}

		// ---- アイテム交換・ミッション ----
		private JObject TradeRecipes(PlayerState s, JObject p)
		{
			return new JObject
			{
				["itemTradeRecipes"] = new JArray(Master.TradeRecipes.Select(t => new JObject
				{
					["id"] = t.id, ["limitedFlag"] = 0, ["dstType"] = t.dstType, ["dstId"] = t.dstId, ["dstAmount"] = t.dstAmount,
					["altType"] = 0, ["altId"] = -1, ["altAmount"] = 0, ["srcType1"] = Master.PresentItem, ["srcId1"] = t.srcItem, ["srcAmount1"] = t.srcAmount,
					["srcType2"] = 0, ["srcId2"] = -1, ["srcAmount2"] = 0, ["startAt"] = DateTime.Today.AddYears(-1), ["endAt"] = DateTime.Today.AddYears(1),
					["limitCount"] = 99, ["resetFlag"] = 0, ["totalTradeCount"] = s.TradeCounts.GetValueOrDefault(t.id), ["monthlyTradeCount"] = s.TradeCounts.GetValueOrDefault(t.id),
				})),
			};
		}

		private JObject Trade(PlayerState s, JObject p)
		{
			var t = Master.TradeRecipes.FirstOrDefault(e => e.id == I(p, "recipeId"));
			if (t.id == 0)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			s.AddItem(t.srcItem, -t.srcAmount);
			s.Give(t.dstType, t.dstId, t.dstAmount);
			s.TradeCounts[t.id] = s.TradeCounts.GetValueOrDefault(t.id) + 1;
			JObject r = PlayerItems(s);
			r["managedWeapons"] = Arr(s.Weapons);
			r["managedCharacters"] = Arr(s.Characters);
			r["managedNamedTypes"] = Arr(s.NamedTypes);
			r["totalTradeCount"] = s.TradeCounts[t.id];
			r["monthlyTradeCount"] = s.TradeCounts[t.id];
			return r;
		}

		private JObject MissionSet(PlayerState s, JObject p)
		{
			foreach (JToken m in A(p, "missionLogs"))
			{
				if (m.Type != JTokenType.Object)
				{
					continue;
				}
				JObject log = PlayerState.Find(s.MissionLogs, "managedMissionId", (long)m["managedMissionId"]);
				log["rate"] = m["rate"];
				log["state"] = m["state"];
			}
			return null;
		}

		// 達成したミッションの報酬はプレゼントに入る
		private JObject MissionComplete(PlayerState s, JObject p)
		{
			JObject log = PlayerState.Find(s.MissionLogs, "managedMissionId", L(p, "managedMissionId"));
			log["state"] = 3;
			foreach (JObject rw in log["reward"])
			{
				int type = Master.MissionRewardPresent[(int)rw["RewardType"]];
				if (type != 0)
				{
					s.AddPresent(type, (int)rw["RewardNo"], (int)rw["RewardNum"], "ミッション報酬", "ミッション達成の報酬です。");
				}
			}
			return new JObject { ["player"] = s.Player.DeepClone(), ["presents"] = Arr(s.Presents) };
		}

		// ---- ルーム ----
		// 1個ずつに展開する。返すのは1個ごとの管理ID
		private static IEnumerable<int> Expand(JObject p, string idKey)
		{
			return Pairs(p, idKey).SelectMany(e => Enumerable.Repeat(e.id, Math.Max(1, e.amount))).ToList();
		}

		private static string AddRoomObjects(PlayerState s, JObject p)
		{
			return string.Join(",", Expand(p, "roomObjectId").Select(id => s.AddRoomObject(id)["managedRoomObjectId"]));
		}

		private JObject RoomObjectBuy(PlayerState s, JObject p)
		{
			// ルームのチュートリアルの間 (そのTipsのどれかが未記録)、クライアントは価格を0と表示する
			s.SpendGold(Master.RoomTutorialTips.All(s.TipIds.Contains) ? Expand(p, "roomObjectId").Sum(id => Master.RoomObjectBuyAmount[id]) : 0);
			return new JObject { ["managedRoomObjectIds"] = AddRoomObjects(s, p), ["managedRoomObjects"] = Arr(s.RoomObjects), ["player"] = s.Player.DeepClone() };
		}

		private JObject RoomObjectSale(PlayerState s, JObject p)
		{
			foreach (long id in Ids(p, "managedRoomObjectId"))
			{
				JObject o = PlayerState.Find(s.RoomObjects, "managedRoomObjectId", id);
				s.RoomObjects.Remove(o);
				s.Gold += Master.RoomObjectSellAmount[(int)o["roomObjectId"]];
			}
			return new JObject { ["managedRoomObjects"] = Arr(s.RoomObjects), ["player"] = s.Player.DeepClone() };
		}

		// managedRoomId が 0 以下なら新しい部屋
		private JObject RoomSet(PlayerState s, JObject p)
		{
			long id = L(p, "managedRoomId");
			JObject room = id > 0 ? PlayerState.Find(s.Rooms, "managedRoomId", id) : null;
			if (room == null)
			{
				room = new JObject { ["managedRoomId"] = s.NewId(), ["active"] = 0 };
				s.Rooms.Add(room);
			}
			room["floorId"] = I(p, "floorId");
			room["groupId"] = I(p, "groupId");
			room["arrangeData"] = A(p, "arrangeData");
			if (s.ActiveRoomId == 0)
			{
				s.ActiveRoomId = (long)room["managedRoomId"];
			}
			return new JObject { ["managedRoomId"] = room["managedRoomId"] };
		}

		// ---- ストア (購入は常に未払い) ----
		private static JArray Products()
		{
			return new JArray(Master.Products.Select(x => new JObject
			{
				["id"] = x.id, ["sku"] = x.sku, ["name"] = x.name, ["description"] = x.name, ["price"] = x.price, ["amount1"] = x.gem, ["amount2"] = 0L,
				["limitNum"] = 0, ["linkId"] = 0, ["uiPriority"] = 0, ["uiType"] = 0, ["purchasedAt"] = DateTime.MinValue,
			}));
		}

		private JObject StorePayload(PlayerState s, JObject p)
		{
			if (!Master.Products.Any(x => x.id == I(p, "id")))
			{
				throw new ApiError(Codes.STORE_ITEM_NOT_FOUND);
			}
			return new JObject { ["payload"] = s.Id + ":" + I(p, "id") + ":" + Guid.NewGuid().ToString("N"), ["monthlyAmount"] = 0L, ["availableBalance"] = 0L };
		}

		// ---- タウン ----
		private static JObject Facility(PlayerState s, JObject p)
		{
			return PlayerState.Find(s.TownFacilities, "managedTownFacilityId", L(p, "managedTownFacilityId"));
		}

		private static string AddFacilities(PlayerState s, JObject p)
		{
			return string.Join(",", Expand(p, "facilityId").Select(id => s.AddTownFacility(id)["managedTownFacilityId"]));
		}

		private JObject FacilityBuyAll(PlayerState s, JObject p)
		{
			var ids = new List<string>();
			// エリアの地面 (エリアのビルドポイントに置くもの) には値段が無く、選んだ施設のレベル1の値段を払う (街のチュートリアルの間はただ)
			// 施設の建っている場所に買うものはエリアの入れ替え (ChangeTownBuildObject): 確認は値段を見せず、ただ
			bool tutorial = !Master.TownTutorialTips.All(s.TipIds.Contains);
			s.SpendGold(A(p, "townFacilityBuyStates").Cast<JObject>().Where(b => !tutorial && ((int)b["buildPointIndex"] & 0x70000000) != 0
				&& !s.TownFacilities.Any(f => (int)f["buildPointIndex"] == (int)b["buildPointIndex"])).Sum(b => FacilityGold((int)b["facilityId"], 1)));
			foreach (JObject b in A(p, "townFacilityBuyStates"))
			{
				JObject f = s.AddTownFacility((int)b["facilityId"]);
				f["buildPointIndex"] = b["buildPointIndex"];
				// 建設中 (開いていない) の施設はレベル0のまま: 建設が終わると level_up が nextLevel を送る
				f["level"] = (int)b["openState"] == 1 ? (int)b["nextLevel"] : (int)b["nextLevel"] - 1;
				f["openState"] = b["openState"];
				f["buildTime"] = b["buildTime"];
				f["actionTime"] = b["actionTime"];
				ids.Add(f["managedTownFacilityId"].ToString());
			}
			return new JObject { ["managedTownFacilityIds"] = string.Join(",", ids), ["player"] = s.Player.DeepClone() };
		}

		private static void SetFacility(PlayerState s, JObject src)
		{
			JObject f = Facility(s, src);
			f["buildPointIndex"] = I(src, "buildPointIndex");
			f["openState"] = I(src, "openState");
			f["buildTime"] = L(src, "buildTime");
		}

		private static void FacilityLevel(PlayerState s, JObject p)
		{
			JObject f = Facility(s, p);
			f["level"] = I(p, "nextLevel");
			f["openState"] = I(p, "openState");
			f["actionTime"] = L(p, "actionTime");
		}

		private JObject FacilityPrepareLevelUp(PlayerState s, JObject p)
		{
			JObject f = Facility(s, p);
			// レベルアップ待ち (OnWait 4) の施設はもう一度レベルアップできない (部屋の建物のボタンは待ちの間も押せる)
			if ((int)f["openState"] == 4)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			s.SpendGold(FacilityGold((int)f["facilityId"], I(p, "nextLevel")));
			f["openState"] = I(p, "openState");
			f["buildTime"] = L(p, "buildTime");
			return PlayerOnly(s);
		}

		private JObject FacilityGemLevelUp(PlayerState s, JObject p)
		{
			s.SpendGem(Master.QuickGem);
			FacilityLevel(s, p);
			return PlayerOnly(s);
		}

		private JObject FacilityItemUp(PlayerState s, JObject p)
		{
			JObject f = Facility(s, p);
			if (!Master.FacilityDrops.TryGetValue(I(p, "itemNo"), out var drop))
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			int amount = drop.num * I(p, "amount");
			switch (drop.category)
			{
				case 1: s.Gold += amount; break;
				case 2: s.AddItem(drop.objectId, amount); break;
			}
			f["actionTime"] = L(p, "actionTime");
			return PlayerItems(s);
		}

		// 施設をそのレベルにする値段 (TownObjLvUpDB)
		private static long FacilityGold(int facilityId, int level)
		{
			if (!Master.FacilityLevelUpList.TryGetValue(facilityId, out int list) || level < 1 || level > Master.FacilityLevelGold[list].Length)
			{
				throw new ApiError(Codes.INVALID_PARAMETERS);
			}
			return Master.FacilityLevelGold[list][level - 1];
		}

		private JObject FacilitySale(PlayerState s, JObject p)
		{
			foreach (long id in Ids(p, "managedTownFacilityId"))
			{
				s.TownFacilities.Remove(PlayerState.Find(s.TownFacilities, "managedTownFacilityId", id));
				s.Gold += Master.FacilitySalePrice;
			}
			return new JObject { ["managedTownFacilities"] = Arr(s.TownFacilities), ["player"] = s.Player.DeepClone() };
		}

		private JObject TownSet(PlayerState s, JObject p)
		{
			long id = L(p, "managedTownId");
			JObject town = id > 0 ? PlayerState.Find(s.Towns, "managedTownId", id) : null;
			if (town == null)
			{
				town = new JObject { ["managedTownId"] = s.NewId() };
				s.Towns.Add(town);
			}
			town["gridData"] = S(p, "gridData");
			return new JObject { ["managedTownId"] = town["managedTownId"] };
		}
	}
}
