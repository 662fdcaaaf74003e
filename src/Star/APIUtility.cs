/*
 * Static helpers for error dialogs on the shared message window, sign-up and title-return checks,
 * and copying server player data into local user data. Array copies follow two rules. Characters
 * and named types are matched by ID, then updated or added, and never removed. Items, weapons,
 * orbs, battle parties and supports are cleared and rebuilt. A null array always leaves the local
 * data as it was.
 */
using System;
using System.Collections.Generic;
using Galvitia;
using UnityEngine;
using WWWTypes;

namespace Star
{
	/// <summary>
	/// API の応答をユーザデータに写す処理と、通信エラーのダイアログ.
	/// 街・部屋・フィールドの写しは APIUtility.FieldTownRoom.cs.
	/// </summary>
	public static partial class APIUtility
	{
		//==================================================
		// ダイアログ.
		//==================================================

		private static UI.CommonMessageWindow GetMsgWindow()
		{
			// Every dialog below opens this one shared window.
			return SingletonMonoBehaviour<GameSystem>.Inst.CmnMsgWindow;
		}

		/// <summary>
		/// Shorthand that uses the default error title; onClick may be left null.
		/// </summary>
		public static void ShowErrorWindowOk(string message, Action onClick = null)
		{
			ShowErrorWindowOk("エラー", message, onClick);
		}

		public static void ShowErrorWindowOk(string title, string message, Action onClick)
		{
			// The button index is ignored, and a null onClick does nothing.
			GetMsgWindow().Open(UI.CommonMessageWindow.eType.OK, title, message, null, (btn) =>
			{
				if (onClick != null)
				{
					onClick();
				}
			});
		}

		// OK を押しても閉じない (押すたびに onClick を呼んで開き直す).
		public static void ShowErrorWindowOk_NoClose(string title, string message, Action onClick)
		{
			// On each press, onClick runs first, then the same dialog opens again with the same
			// arguments.
			GetMsgWindow().Open(UI.CommonMessageWindow.eType.OK, title, message, null, (btn) =>
			{
				if (onClick != null)
				{
					onClick();
				}
				ShowErrorWindowOk_NoClose(title, message, onClick);
			});
		}

		// 閉じるだけ.
		public static void ShowErrorWindowNone(string message)
		{
			// With no callback, pressing OK triggers nothing else.
			GetMsgWindow().Open(UI.CommonMessageWindow.eType.OK, "エラー", message, null, null);
		}

		// OK でタイトルへ戻る.
		public static void ShowErrorWindowTitle(MeigewwwParam wwwParam, string message)
		{
			ShowErrorWindowTitle(wwwParam, "通信エラー", message);
		}

		public static void ShowErrorWindowTitle(MeigewwwParam wwwParam, string title, string message)
		{
			// Any button press forces a return to the title, skipping the async scene transition.
			GetMsgWindow().Open(UI.CommonMessageWindow.eType.OK, title, message, null, (btn) => ReturnTitle(true));
		}

		// はいで同じ要求を送り直す. いいえでタイトルへ戻る.
		public static void ShowErrorWindowRetry(MeigewwwParam wwwParam, string message = null)
		{
			UI.CommonMessageWindow window = GetMsgWindow();
			// The labels are changed before Open so that this dialog shows them.
			window.ChangeYesButtonText("リトライ");
			window.ChangeNoButtonText("タイトルへ");
			// A null message falls back to the default failure text.
			window.Open(UI.CommonMessageWindow.eType.YES_NO, "通信エラー", message ?? "通信に失敗しました。", null, (btn) =>
			{
				if (btn == (int)UI.CommonMessageWindow.eButton.YES)
				{
					// Yes shows the connecting icon and queues the same request object again; any
					// other button forces a return to the title.
					SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
					NetworkQueueManager.Request(wwwParam);
				}
				else
				{
					ReturnTitle(true);
				}
			});
		}

		//==================================================
		// その他.
		//==================================================

		// 審査中の版: 審査用のサーバとアセットを使う.
		public static void ApplyingOn(string applyUrl, string applys3Url)
		{
			// Overwrites the static server and asset URLs for the rest of the process.
			ProjDepend.SERVER_URL = applyUrl;
			AssetServerSettings.assetServerURL = applys3Url;
		}

		public static void OpenStore()
		{
		}

		// 端末にアカウントが無い.
		public static bool IsNeedSignup()
		{
			// A missing UUID or a missing access token each count as needing sign-up.
			return string.IsNullOrEmpty(AccessSaveData.Inst.UUID) || string.IsNullOrEmpty(AccessSaveData.Inst.AccessToken);
		}

		public static string GenerateUUID()
		{
			// A new random GUID string in the default 36-character hyphenated form.
			return Guid.NewGuid().ToString();
		}

		// "1,2,3" の形.
		public static string ArrayToStr<T>(T[] array)
		{
			// Joins each element's ToString, so { 1, 2, 3 } gives "1,2,3" and an empty array gives
			// an empty string.
			return string.Join(",", array);
		}

		// 進行中の処理を捨ててタイトルへ戻る.
		public static void ReturnTitle(bool isForce = false)
		{
			GameSystem gameSystem = SingletonMonoBehaviour<GameSystem>.Inst;
			// Every manager is reset before any scene change is requested.
			gameSystem.LoginManager.ForceResetOnReturnTitle();
			gameSystem.QuestMng.ForceResetOnReturnTitle();
			gameSystem.StoreMng.ForceResetOnReturnTitle();
			gameSystem.MissionMng.ForceResetOnReturnTitle();
			gameSystem.MovieMng.ForceResetOnReturnTitle();
			// isForce uses the immediate forced title transition; otherwise the normal async
			// transition is requested.
			if (isForce)
			{
				SceneLoader.Inst.ForceTransitTitleScene();
			}
			else
			{
				SceneLoader.Inst.TransitSceneAsync(SceneDefine.eSceneID.Title);
			}
		}

		//==================================================
		// ユーザデータ.
		//==================================================

		public static void wwwToUserData(Player src, UserData dest)
		{
			// A field-by-field copy; dest is not cleared, so any field not listed keeps its old
			// value.
			dest.ID = src.id;
			dest.Name = src.name;
			dest.Comment = src.comment;
			dest.MyCode = src.myCode;
			dest.Lv = src.level;
			dest.Exp = src.exp;
			dest.Gold = src.gold;
			dest.UnlimitedGem = src.unlimitedGem;
			dest.LimitedGem = src.limitedGem;
			dest.KRRPoint.SetPoint(src.dorrivik);
			// For stamina, the maximum is set before the current value, and the recovery time
			// maximum is set before the remaining seconds.
			dest.Stamina.SetValueMax(src.staminaMax);
			dest.Stamina.SetValue(src.stamina, false);
			dest.Stamina.SetRemainSecMax(src.recastTimeMax);
			dest.Stamina.SetRemainSec(src.recastTime);
			// スタミナが変わるたびに満タン通知を入れ直す
			SingletonMonoBehaviour<GameSystem>.Inst?.NotificationCtrl.LocalPush_StaminaFull();
			dest.WeaponLimit = src.weaponLimit;
			dest.WeaponLimitCount = src.weaponLimitCount;
			dest.FacilityLimit = src.facilityLimit;
			dest.FacilityLimitCount = src.facilityLimitCount;
			dest.RoomObjectLimit = src.roomObjectLimit;
			dest.RoomObjectLimitCount = src.roomObjectLimitCount;
			dest.SupportLimit = src.supportLimit;
			dest.PartyCost = src.partyCost;
			dest.Age = (eAgeType)src.age;
			dest.LoginDays = src.loginDays;
			dest.ContinuousDays = src.continuousDays;
		}

		// 来た分を更新・追加する (ガチャは増えた分だけ来る。引き直しで戻したキャラは Gacha が消す).
		public static void wwwToUserData(PlayerCharacter[] src, List<UserCharacterData> dest)
		{
			if (src == null)
			{
				return;
			}
			for (int i = 0; i < src.Length; i++)
			{
				// Matched by manage ID; characters absent from src stay in dest.
				UserCharacterData data = dest.Find(d => d.MngID == src[i].managedCharacterId);
				if (data == null)
				{
					data = new UserCharacterData();
					dest.Add(data);
				}
				wwwToUserData(src[i], data);
			}
		}

		public static void wwwToUserData(PlayerCharacter src, UserCharacterData dest)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			CharacterListDB_Param p = dbMng.CharaListDB.GetParam(src.characterId);
			dest.MngID = src.managedCharacterId;
			// A shown value of 0 marks the character new; any other value clears the mark.
			dest.IsNew = src.shown == 0;
			CharacterUtility.SetupCharacterParam(dest.Param, src.managedCharacterId, src.characterId, src.level, src.levelLimit, src.exp, src.levelBreak);
			// The unique skill reads server slot 1, and its max level comes from its skill exp
			// table.
			dest.Param.UniqueSkillLearnData = new SkillLearnData(p.m_CharaSkillID, src.skillLevel1, dbMng.SkillExpDB.GetMaxLv(p.m_CharaSkillExpTableID), src.skillExp1, p.m_CharaSkillExpTableID, false);
			int[] classSkillLvs = { src.skillLevel2, src.skillLevel3 };
			long[] classSkillExps = { src.skillExp2, src.skillExp3 };
			// A new list is made each time, so earlier class skill data is dropped.
			dest.Param.ClassSkillLearnDatas = new List<SkillLearnData>();
			// Pairs master class skill IDs with server slots 2 and 3 up to the shorter length: one
			// master class skill reads only slot 2, and three read only slots 2 and 3.
			for (int i = 0; i < p.m_ClassSkillIDs.Length && i < classSkillLvs.Length; i++)
			{
				dest.Param.ClassSkillLearnDatas.Add(new SkillLearnData(p.m_ClassSkillIDs[i], classSkillLvs[i], dbMng.SkillExpDB.GetMaxLv(p.m_ClassSkillExpTableIDs[i]), classSkillExps[i], p.m_ClassSkillExpTableIDs[i], false));
			}
		}

		// 名前種別も減らないので更新・追加.
		public static void wwwToUserData(PlayerNamedType[] src, List<UserNamedData> dest)
		{
			if (src == null)
			{
				return;
			}
			for (int i = 0; i < src.Length; i++)
			{
				// Matched by named type value and added when absent.
				UserNamedData data = dest.Find(d => (int)d.NamedType == src[i].namedType);
				if (data == null)
				{
					data = new UserNamedData();
					dest.Add(data);
				}
				wwwToUserData(src[i], data);
			}
		}

		public static void wwwToUserData(PlayerNamedType src, UserNamedData dest)
		{
			dest.MngID = src.managedNamedTypeId;
			dest.NamedType = (eCharaNamedType)src.namedType;
			dest.FriendShip = src.level;
			dest.FriendShipExp = src.exp;
		}

		public static void wwwToUserData(PlayerItemSummary[] src, List<UserItemData> dest)
		{
			if (src == null)
			{
				return;
			}
			// Items are replaced wholesale, so an item absent from src disappears.
			dest.Clear();
			for (int i = 0; i < src.Length; i++)
			{
				UserItemData data = new UserItemData();
				wwwToUserData(src[i], data);
				dest.Add(data);
			}
		}

		public static void wwwToUserData(PlayerItemSummary src, UserItemData dest)
		{
			dest.ItemID = src.id;
			dest.ItemNum = src.amount;
		}

		public static void wwwToUserData(PlayerWeapon[] src, List<UserWeaponData> dest)
		{
			if (src == null)
			{
				return;
			}
			// Weapons are replaced wholesale, like items.
			dest.Clear();
			for (int i = 0; i < src.Length; i++)
			{
				UserWeaponData data = new UserWeaponData();
				wwwToUserData(src[i], data);
				dest.Add(data);
			}
		}

		public static void wwwToUserData(PlayerWeapon src, UserWeaponData dest)
		{
			dest.MngID = src.managedWeaponId;
			CharacterUtility.SetupWeaponParam(dest.Param, src.managedWeaponId, src.weaponId, src.level, src.exp, src.skillLevel, src.skillExp);
		}

		public static void wwwToUserData(PlayerMasterOrb[] src, List<UserMasterOrbData> dest)
		{
			if (src == null)
			{
				return;
			}
			// Orbs are replaced wholesale, like items.
			dest.Clear();
			for (int i = 0; i < src.Length; i++)
			{
				UserMasterOrbData data = new UserMasterOrbData();
				wwwToUserData(src[i], data);
				dest.Add(data);
			}
		}

		public static void wwwToUserData(PlayerMasterOrb src, UserMasterOrbData dest)
		{
			dest.MngID = src.managedMasterOrbId;
			dest.OrbID = src.masterOrbId;
			dest.Lv = src.level;
			dest.Exp = src.exp;
			// Only the value 1 counts as equipped.
			dest.IsEquip = src.equipment == 1;
		}

		public static void wwwToUserData(PlayerBattleParty[] src, List<UserBattlePartyData> dest)
		{
			if (src == null)
			{
				return;
			}
			dest.Clear();
			for (int i = 0; i < src.Length; i++)
			{
				UserBattlePartyData data = new UserBattlePartyData();
				data.MngID = src[i].managedBattlePartyId;
				data.PartyName = src[i].name;
				CopyIDs(src[i].managedCharacterIds, data.CharaMngIDs);
				CopyIDs(src[i].managedWeaponIds, data.WeaponMngIDs);
				dest.Add(data);
			}
		}

		private static void CopyIDs(long[] src, long[] dest)
		{
			// Copies up to the shorter length: five server IDs into a three-slot array keep the
			// first three, a two-ID src leaves slot 3 at its starting value, and a null src copies
			// nothing.
			for (int i = 0; src != null && i < src.Length && i < dest.Length; i++)
			{
				dest[i] = src[i];
			}
		}

		public static void wwwToUserData(PlayerSupport[] src, List<UserSupportPartyData> dest)
		{
			if (src == null)
			{
				return;
			}
			dest.Clear();
			for (int i = 0; i < src.Length; i++)
			{
				UserSupportPartyData data = new UserSupportPartyData();
				data.MngID = src[i].managedSupportId;
				data.PartyName = src[i].name;
				// Only the value 1 marks the support party active.
				data.IsActive = src[i].active == 1;
				// A null ID array adds nothing.
				data.CharaMngIDs.AddRange(src[i].managedCharacterIds ?? new long[0]);
				data.WeaponMngIDs.AddRange(src[i].managedWeaponIds ?? new long[0]);
				dest.Add(data);
			}
		}
	}
}
