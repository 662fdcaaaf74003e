/*
 * Result text for party experience and friendship. The shared totals go to one label, and each
 * slot builds its own line in m_Lines. Every setter rebuilds both labels through Apply, which
 * lists only slots that have a line. For each slot, SetCharaData must come first, because the exp
 * and friendship setters append to its line.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// リザルト: パーティキャラの経験値・親密度. タップで閉じる.
	public class ResultCharaReward : UIGroup
	{
		private const int SLOT_NUM = UserBattlePartyData.PARTY_MEMBER_NUM;

		[SerializeField]
		private Text m_RewardText = null;
		// 各スロットの結果を1行ずつ.
		[SerializeField]
		private Text m_CharaText = null;
		// バトルキャラを並べて見せる位置.
		[SerializeField]
		private RectTransform m_CharaPosition = null;

		private long m_RewardExp;
		private long m_RewardFriendshipExp;
		/// <summary>
		/// One line per party slot, where null means the slot is not listed; slot arguments must be
		/// between 0 and SLOT_NUM - 1.
		/// </summary>
		private string[] m_Lines = new string[SLOT_NUM];

		public void Setup()
		{
			for (int i = 0; i < m_Lines.Length; i++)
			{
				m_Lines[i] = null;
			}
			Apply();
		}

		public void SetRewardExp(long exp)
		{
			m_RewardExp = exp;
			Apply();
		}

		public void SetRewardFriendshipExp(long exp)
		{
			m_RewardFriendshipExp = exp;
			Apply();
		}

		public void SetCharaData(int slot, int limitBreak)
		{
			// Starts the slot's line and replaces any older text; for example, limit break 2 gives
			// "LB2".
			m_Lines[slot] = "LB" + limitBreak;
			Apply();
		}

		public void SetCharaExpData(int slot, long addExp, int beforeLv, long beforeNowExp, int afterLv, long afterNowExp, int maxLv, long[] nextExps)
		{
			// Appends to the line; if the line is still null, concatenation treats it as empty.
			// For example: "LB2  Lv 10 -> 12/40  EXP +300".
			m_Lines[slot] += "  Lv " + beforeLv + " -> " + afterLv + "/" + maxLv + "  EXP +" + addExp;
			Apply();
		}

		public void SetCharaFriendshipData(int slot, int beforeFriendship, long beforeExp, int afterFriendship, long afterExp, sbyte expTableID)
		{
			// The gain shown is afterExp minus beforeExp; for example, going from 120 to 150 shows
			// (+30).
			m_Lines[slot] += "  Friendship " + beforeFriendship + " -> " + afterFriendship + " (+" + (afterExp - beforeExp) + ")";
			Apply();
		}

		public Vector2 GetCharaPosition()
		{
			// Converts the local position to a Vector2, dropping Z.
			return m_CharaPosition.localPosition;
		}

		public void Tap()
		{
			Close();
		}

		private void Apply()
		{
			m_RewardText.text = "EXP +" + m_RewardExp + "  Friendship +" + m_RewardFriendshipExp;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < m_Lines.Length; i++)
			{
				if (m_Lines[i] != null)
				{
					// Slot numbers are 1-based positions, so a slot that is not listed leaves a
					// gap in the numbering.
					sb.Append(i + 1).Append(": ").Append(m_Lines[i]).Append('\n');
				}
			}
			m_CharaText.text = sb.ToString();
		}
	}
}
