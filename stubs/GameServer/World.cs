// Every player known to the stand-in server, and the friend links between them.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class World
	{
		public readonly Dictionary<long, PlayerState> Players = new Dictionary<long, PlayerState>();
		// managedFriendId, 申請した側, 申請された側, 0=申請中 1=フレンド
		public readonly List<(long id, long from, long to, int state)> Friends = new List<(long, long, long, int)>();
		private long m_NextPlayerId = 1;
		private long m_NextFriendId = 1;

		public PlayerState ByUuid(string uuid)
		{
			return Players.Values.FirstOrDefault(p => p.Uuid == uuid);
		}

		public PlayerState BySession(string sessionId)
		{
			return sessionId == null ? null : Players.Values.FirstOrDefault(p => p.SessionId == sessionId);
		}

		public PlayerState ByCode(string myCode)
		{
			return Players.Values.FirstOrDefault(p => string.Equals((string)p.Player["myCode"], myCode, StringComparison.OrdinalIgnoreCase));
		}

		public long NewFriendId()
		{
			return m_NextFriendId++;
		}

		public PlayerState Create(string uuid, int platform, string name)
		{
			long id = m_NextPlayerId++;
			var s = new PlayerState { Id = id, Uuid = uuid, AccessToken = Guid.NewGuid().ToString("N") };
			s.Player = new JObject
			{
				["id"] = id, ["name"] = name, ["comment"] = "", ["myCode"] = (1000000000 + id * 7919 % 9000000000).ToString(), ["level"] = 1, ["exp"] = 0L,
				["gold"] = Master.StartGold, ["unlimitedGem"] = 0L, ["limitedGem"] = Master.StartLimitedGem, ["dorrivik"] = 0L,
				["stamina"] = Master.StartStamina, ["staminaMax"] = Master.StaminaMax, ["staminaUpdatedAt"] = DateTime.Now,
				["recastTime"] = Master.StaminaRecastSec, ["recastTimeMax"] = Master.StaminaRecastSec,
				["weaponLimit"] = Master.WeaponLimit, ["weaponLimitCount"] = 0, ["facilityLimit"] = Master.FacilityLimit, ["facilityLimitCount"] = 0,
				["roomObjectLimit"] = Master.RoomObjectLimit, ["roomObjectLimitCount"] = 0, ["supportLimit"] = Master.SupportLimit,
				["partyCost"] = Master.PartyCost, ["age"] = 0, ["loginCount"] = 0, ["loginDays"] = 0, ["continuousDays"] = 0,
				["lastLoginAt"] = DateTime.Now, ["stepCode"] = 0,
			};
			foreach (var (chara, weapon) in Master.StartCharacters)
			{
				s.AddCharacter(chara);
				s.AddWeapon(weapon);
			}
			foreach (var (item, amount) in Master.StartItems)
			{
				s.AddItem(item, amount);
			}
			s.AddMasterOrb(Master.StartMasterOrb);
			var chars = s.Characters.Select(c => (long)c["managedCharacterId"]).ToList();
			var weapons = s.Weapons.Select(w => (long)w["managedWeaponId"]).ToList();
			for (int i = 0; i < Master.BattlePartyNum; i++)
			{
				long[] members = Enumerable.Range(0, Master.PartySlotNum).Select(k => i == 0 && k < chars.Count ? chars[k] : -1L).ToArray();
				long[] equips = Enumerable.Range(0, Master.PartySlotNum).Select(k => i == 0 && k < weapons.Count ? weapons[k] : -1L).ToArray();
				s.BattleParties.Add(new JObject
				{
					["managedBattlePartyId"] = s.NewId(), ["name"] = "パーティ" + (i + 1),
					["managedCharacterIds"] = new JArray(members), ["managedWeaponIds"] = new JArray(equips),
				});
			}
			for (int i = 0; i < Master.SupportLimit; i++)
			{
				s.Supports.Add(new JObject
				{
					["managedSupportId"] = s.NewId(), ["name"] = "サポート" + (i + 1), ["active"] = i == 0 ? 1 : 0,
					["managedCharacterIds"] = new JArray(Enumerable.Range(0, Master.SupportSlotNum).Select(k => i == 0 && k == 0 ? chars[0] : -1L)),
					["managedWeaponIds"] = new JArray(Enumerable.Range(0, Master.SupportSlotNum).Select(k => i == 0 && k == 0 ? weapons[0] : -1L)),
				});
			}
			foreach (var m in Master.Missions)
			{
				s.MissionLogs.Add(new JObject
				{
					["managedMissionId"] = s.NewId(), ["missionID"] = m.id, ["subCode"] = 0L, ["state"] = 0, ["rate"] = 0, ["rateMax"] = m.rateMax,
					["limitTime"] = DateTime.Now.AddYears(1),
					["reward"] = new JArray(new JObject { ["RewardType"] = m.rewardType, ["RewardNo"] = m.rewardNo, ["RewardNum"] = m.rewardNum }),
				});
			}
			// 登録記念のプレゼント
			s.AddPresent(Master.PresentGold, 0, 3000, "登録記念", "ご登録ありがとうございます。");
			s.AddPresent(Master.PresentLimitedGem, 0, 100, "登録記念", "ご登録ありがとうございます。");
			s.AddPresent(Master.PresentMasterOrb, Master.SignupMasterOrb, 1, "登録記念", "ご登録ありがとうございます。");
			Players[id] = s;
			return s;
		}
	}
}
