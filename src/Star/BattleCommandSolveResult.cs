/*
 * Collects the per-target outcome of one command. Each CharaResult keeps damage and recovery hits
 * in order, special-reason flags and a facial ID, while the outer maps record who died and by
 * whom. Readers can take the hits added since their last read, merged into one, while the totals
 * always cover every hit. Clear empties everything so the result can be reused.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// コマンド解決結果. 解決のたびにキャラごとのヒット(負=ダメージ, 正=回復)を積む.
	/// </summary>
	public class BattleCommandSolveResult
	{
		public enum eSpecialReason
		{
			RecoveryValueIsZeroBecauseUnhappy = 0,	// 不幸で回復量が0になった.
			BecameStateAbnormal,					// 状態異常になった.
			RecoverdStateAbnormal,					// 状態異常が治った.
			Num,
		}

		public class HitData
		{
			public int m_Value;
			public bool m_IsCritical;
			// -1=耐性, 0=通常, 1=弱点.
			public int m_registHit_Or_defaultHit_Or_weakHit;

			public HitData(int value, bool isCritical, int registHit_Or_defaultHit_Or_weakHit)
			{
				m_Value = value;
				m_IsCritical = isCritical;
				m_registHit_Or_defaultHit_Or_weakHit = registHit_Or_defaultHit_Or_weakHit;
			}
		}

		public class CharaResult
		{
			private List<HitData> m_DamageHits = new List<HitData>();
			private List<HitData> m_RecoverHits = new List<HitData>();
			// 表示済みのヒット数.
			private int m_ReadDamageNum;
			private int m_ReadRecoverNum;
			private bool[] m_SpecialReasons = new bool[(int)eSpecialReason.Num];
			/// <summary>
			/// -1 until SetAutoFacialID assigns an ID.
			/// </summary>
			private int m_AutoFacialID = -1;

			public void AddDamageHit(HitData hit) { m_DamageHits.Add(hit); }
			public void AddRecoverHit(HitData hit) { m_RecoverHits.Add(hit); }

			public int GetDamageHitDataNum() { return m_DamageHits.Count; }
			public HitData GetDamageHitDataAt(int index) { return m_DamageHits[index]; }
			public int GetRecoverHitDataNum() { return m_RecoverHits.Count; }

			// まだ表示していないヒットを1つにまとめて返す. なければ null.
			public HitData GetDamageHitDataNew()
			{
				// Moves the cursor to the end, so a second call with no new hits returns null.
				HitData hit = Merge(m_DamageHits, m_ReadDamageNum);
				m_ReadDamageNum = m_DamageHits.Count;
				return hit;
			}

			public HitData GetRecoverHitDataNew()
			{
				HitData hit = Merge(m_RecoverHits, m_ReadRecoverNum);
				m_ReadRecoverNum = m_RecoverHits.Count;
				return hit;
			}

			private static HitData Merge(List<HitData> hits, int from)
			{
				if (from >= hits.Count)
				{
					return null;
				}
				// Starts at -1 so the merged value is the highest compatibility among the hits.
				// Hits -100 normal and -50 critical weak merge to -150, critical and weak.
				HitData merged = new HitData(0, false, -1);
				for (int i = from; i < hits.Count; i++)
				{
					merged.m_Value += hits[i].m_Value;
					merged.m_IsCritical |= hits[i].m_IsCritical;
					if (hits[i].m_registHit_Or_defaultHit_Or_weakHit > merged.m_registHit_Or_defaultHit_Or_weakHit)
					{
						merged.m_registHit_Or_defaultHit_Or_weakHit = hits[i].m_registHit_Or_defaultHit_Or_weakHit;
					}
				}
				return merged;
			}

			// ダメージ量(正の値).
			public int GetTotalDamage()
			{
				int total = 0;
				for (int i = 0; i < m_DamageHits.Count; i++)
				{
					// Damage values are negative HP changes, so subtracting them gives a positive
					// total; -100 and -50 give 150.
					total -= m_DamageHits[i].m_Value;
				}
				return total;
			}

			public int GetTotalRecover()
			{
				int total = 0;
				for (int i = 0; i < m_RecoverHits.Count; i++)
				{
					total += m_RecoverHits[i].m_Value;
				}
				return total;
			}

			public void SetIsSpecialReasonFlg(eSpecialReason reason, bool flg) { m_SpecialReasons[(int)reason] = flg; }
			public bool GetIsSpecialReasonFlg(eSpecialReason reason) { return m_SpecialReasons[(int)reason]; }

			public int GetAutoFacialID() { return m_AutoFacialID; }
			public void SetAutoFacialID(int id) { m_AutoFacialID = id; }
		}

		/// <summary>
		/// Keyed by character handler, with one CharaResult per target for the whole command until
		/// Clear.
		/// </summary>
		public Dictionary<CharacterHandler, CharaResult> m_CharaResults = new Dictionary<CharacterHandler, CharaResult>();
		// このコマンドで倒れたキャラ. value は倒したキャラ.
		public Dictionary<CharacterHandler, CharacterHandler> m_CharaDiedWithThisCommand = new Dictionary<CharacterHandler, CharacterHandler>();
		// カードを生成したか.
		public bool m_IsCreatedCard;

		/// <summary>
		/// Creates the entry on first access, so even a lookup makes m_CharaResults non-empty.
		/// </summary>
		public CharaResult GetOrAddCharaResult(CharacterHandler charaHndl)
		{
			CharaResult result;
			if (!m_CharaResults.TryGetValue(charaHndl, out result))
			{
				result = new CharaResult();
				m_CharaResults.Add(charaHndl, result);
			}
			return result;
		}

		/// <summary>
		/// Read cursors and flags live inside the CharaResult objects, which are dropped here
		/// rather than reset.
		/// </summary>
		public void Clear()
		{
			m_CharaResults.Clear();
			m_CharaDiedWithThisCommand.Clear();
			m_IsCreatedCard = false;
		}

		public int GetTotalDamageHitNum()
		{
			int num = 0;
			foreach (CharaResult result in m_CharaResults.Values)
			{
				num += result.GetDamageHitDataNum();
			}
			return num;
		}

		public int GetTotalRecoverHitNum()
		{
			int num = 0;
			foreach (CharaResult result in m_CharaResults.Values)
			{
				num += result.GetRecoverHitDataNum();
			}
			return num;
		}

		/// <summary>
		/// Adds up the positive damage totals of all targets.
		/// </summary>
		public int GetTotalDamageHitValue()
		{
			int total = 0;
			foreach (CharaResult result in m_CharaResults.Values)
			{
				total += result.GetTotalDamage();
			}
			return total;
		}

		public int GetTotalRecoverHitValue()
		{
			int total = 0;
			foreach (CharaResult result in m_CharaResults.Values)
			{
				total += result.GetTotalRecover();
			}
			return total;
		}
	}
}
