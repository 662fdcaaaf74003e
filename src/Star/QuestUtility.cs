/*
 * Static helpers that decide whether a quest can be started and that summarize event groups.
 * CheckQuestLogAdd tests, in order, a null quest, stamina, the event's key item quantity and then
 * CheckExCondition, and returns the first failing result. CheckExCondition checks the items the
 * player holds, then tests each available member of the chosen battle party against the event's
 * title, named-type, rarity, cost, element and class limits. The two CalcTimeSpan overloads
 * measure how long an event, or the longest event of a group, has left against server time.
 * CheckClearGroup reads the stored clear rank of every quest in a group to grade the group as a
 * whole.
 */
using System.Collections.Generic;
using System;
using Star;

namespace Star
{
	// <summary>
	// クエスト関連のユーティリティクラス.
	// </summary>
	public static class QuestUtility
	{
		/// <summary>
		/// Result of CheckClearGroup: None when some quest in the group has no clear rank, Clear
		/// when every found quest is cleared but at least one ranks below C, and Complete
		/// otherwise.
		/// </summary>
		public enum eGroupClearRank
		{
			None = 0,	// 未クリア.
			Clear,		// クリア.
			Complete,	// 全クリ.
		}

		/// <summary>
		/// 開始予定のEventDataの期間.
		/// </summary>
		public static TimeSpan CalcTimeSpan(QuestManager.EventData eventData)
		{
			// The span is negative once m_EndAt has already passed.
			TimeSpan span = eventData.m_EndAt - GameSystem.Inst.ServerTime;
			return span;
		}

		/// <summary>
		/// 開始予定のEventDataから期間の一番長いものを返す.
		/// </summary>
		public static TimeSpan CalcTimeSpan(QuestManager.EventGroupData groupData)
		{
			// Starting from zero means events that have ended (negative spans) can never win, so
			// an empty or fully ended group yields TimeSpan.Zero. For spans of 2h, -1h and 5h the
			// result is 5h.
			TimeSpan span = TimeSpan.Zero;
			for (int i = 0; i < groupData.m_EventDatas.Count; i++) {
				TimeSpan s = CalcTimeSpan(groupData.m_EventDatas[i]);
				if (s > span) {
					span = s;
				}
			}

			return span;
		}

		// <summary>
		// クエスト消化できるかのチェック. 体力や条件.
		// </summary>
		public static QuestDefine.eQuestLogAddResult CheckQuestLogAdd(QuestManager.QuestData questData, QuestManager.EventData eventData, long partyMngID)
		{
			// A missing quest is reported as a condition error, since there is no separate result
			// code for it.
			if (questData == null)
			{
				return QuestDefine.eQuestLogAddResult.AnyExConditionError;
			}

			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;

			// 体力.
			long staminaValue = userDataMng.UserData.Stamina.GetValue();
			// Stamina is tested before any event rule, so it wins when several checks would fail.
			// For example, a quest costing 10 with 8 stamina returns StaminaIsShort.
			if (questData.m_Param.m_Stamina > staminaValue)
			{
				return QuestDefine.eQuestLogAddResult.StaminaIsShort;
			}

			// With no event data only the stamina rule applies.
			if (eventData != null) {
				// キーアイテム.
				if (eventData.m_ExKeyItemID != -1) {
					int keyItemNum = userDataMng.GetItemNum(eventData.m_ExKeyItemID);
					// Here the key item must be held in at least m_ExKeyItemNum copies; an ID of
					// -1 means the event has no key item.
					if (keyItemNum < eventData.m_ExKeyItemNum) {
						return QuestDefine.eQuestLogAddResult.KeyItemIsShort;
					}
				}

				// 条件.
				bool ret = CheckExCondition(eventData, partyMngID);
				if (!ret) {
					return QuestDefine.eQuestLogAddResult.AnyExConditionError;
				}
			}

			return QuestDefine.eQuestLogAddResult.Success;
		}

		// <summary>
		// 条件チェック.
		// </summary>
		public static bool CheckExCondition(QuestManager.EventData eventData, long partyMngID)
		{
			// Unlike CheckQuestLogAdd, which skips the event rules for null, this method treats
			// null as failure.
			if (eventData == null) {
				return false;
			}

			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;

			// キーアイテムチェック.
			if (eventData.m_ExKeyItemID != -1) {
				int keyItemNum = userDataMng.GetItemNum(eventData.m_ExKeyItemID);
				if (keyItemNum <= 0) {
					return false;
				}
			}

			// 残数付きキーアイテムチェック.
			if (eventData.m_ExItemIDs != null) {
				for (int i = 0; i < eventData.m_ExItemIDs.Length; i++) {
					int num = userDataMng.GetItemNum(eventData.m_ExItemIDs[i]);
					if (num <= 0) {
						return false;
					}
				}
			}

			UserBattlePartyData partyData = userDataMng.GetUserBattlePartyData(partyMngID);
			// A party ID that resolves to nothing fails the whole check.
			if (partyData == null) {
				return false;
			}

			// Only available members are tested. Each per-member loop below requires every member
			// to match, so a party with no members passes all of them.
			List<long> memberMngIDs = partyData.GetAvailableMemberMngIDs();
			List<UserCharacterData> userCharaDatas = userDataMng.GetUserCharaDatas(memberMngIDs);

			// 称号属性チェック.
			if (eventData.m_ExTitleType != eTitleType.None) {
				for (int i = 0; i < userCharaDatas.Count; i++) {
					// The member's named type is mapped to a title type through NamedListDB before
					// it is compared.
					eTitleType titleType = GameSystem.Inst.DbMng.NamedListDB.GetTitleType(userCharaDatas[i].Param.NamedType);
					if (titleType != eventData.m_ExTitleType) {
						return false;
					}
				}
			}
			// 称号チェック.
			if (eventData.m_ExNamedType != eCharaNamedType.None) {
				for (int i = 0; i < userCharaDatas.Count; i++) {
					if (userCharaDatas[i].Param.NamedType != eventData.m_ExNamedType) {
						return false;
					}
				}
			}
			// レアリティチェック.
			if (eventData.m_ExRare != eRare.None) {
				for (int i = 0; i < userCharaDatas.Count; i++) {
					if (userCharaDatas[i].Param.RareType != eventData.m_ExRare) {
						return false;
					}
				}
			}
			// スターターギフト用.
			if (eventData.m_ExCost > 0) {
				// A positive m_ExCost is an upper limit on the party's total cost. For example, a
				// limit of 30 with a party total of 32 fails; a value of 0 or less disables the
				// check.
				int cost = EditUtility.CalcPartyTotalCost(partyData.MngID);
				if (cost > eventData.m_ExCost) {
					return false;
				}
			}
			// 属性.
			if (eventData.m_ExElements != null) {
				// m_ExElements is a flag array indexed by element enum value, and a member passes
				// if its own element's flag is true. For example, {false, true, false} admits only
				// members whose ElementType is (eElementType)1. Element values beyond the array
				// length never match.
				for (int i = 0; i < userCharaDatas.Count; i++) {
					bool hit = false;
					for (int j = 0; j < eventData.m_ExElements.Length; j++) {
						if (eventData.m_ExElements[j] == false) {
							continue;
						}

						if (userCharaDatas[i].Param.ElementType == (eElementType)j) {
							hit = true;
						}
					}
					if (hit == false) {
						return false;
					}
				}
			}
			// クラス.
			if (eventData.m_ExClasses != null) {
				// Same flag-array rule as the element check, applied to class values.
				for (int i = 0; i < userCharaDatas.Count; i++) {
					bool hit = false;
					for (int j = 0; j < eventData.m_ExClasses.Length; j++) {
						if (eventData.m_ExClasses[j] == false) {
							continue;
						}

						if (userCharaDatas[i].Param.ClassType == (eClassType)j) {
							hit = true;
						}
					}
					if (hit == false) {
						return false;
					}
				}
			}

			return true;
		}

		// <summary>
		// クエストグループのクリアランクを確認.
		// </summary>
		public static eGroupClearRank CheckClearGroup(QuestManager.EventGroupData groupData)
		{
			// The grade starts at Complete and can only be lowered.
			eGroupClearRank ret = eGroupClearRank.Complete;
			for (int i = 0; i < groupData.m_EventDatas.Count; i++) {
				QuestManager.QuestData questData = GameSystem.Inst.QuestMng.GetQuestData(groupData.m_EventDatas[i].m_QuestID);
				// Quests that QuestMng cannot find are skipped, so an empty group grades as
				// Complete.
				if (questData != null) {
					if (questData.m_ClearRank == QuestDefine.eClearRank.None) {
						// A single uncleared quest ends the scan at once, even if earlier quests
						// had lowered the grade to Clear.
						return eGroupClearRank.None;
					}

					// A rank below C lowers the grade to Clear, but the loop keeps going so that a
					// later uncleared quest can still return None.
					if (questData.m_ClearRank < QuestDefine.eClearRank.C) {
						ret = eGroupClearRank.Clear;
					}
				}
			}
			return ret;
		}
	}
}
