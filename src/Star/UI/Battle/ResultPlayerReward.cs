/*
 * Result panel for rank and for user and orb experience. Prepare clears the labels, and the
 * setters fill the text and pass data to the gauges. Open starts the gauge animations, playing the
 * orb gauge only after SetWeaponExpData. Tap skips any running gauges before it will close the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// リザルト: プレイヤー報酬(ランク・ユーザー経験値・マスターオーブ経験値).
	// 1回目のタップでゲージ演出を飛ばし、2回目で閉じる.
	public class ResultPlayerReward : UIGroup
	{
		[SerializeField]
		private Text m_RankText = null;
		[SerializeField]
		private Text m_UserExpText = null;
		[SerializeField]
		private ExpGaugeWrapper m_UserExpGauge = null;
		[SerializeField]
		private Text m_OrbExpText = null;
		[SerializeField]
		private ExpGaugeWrapper m_OrbExpGauge = null;

		/// <summary>
		/// Set by SetWeaponExpData and cleared by Prepare and SetWeaponExpDataEmpty; every orb
		/// gauge call checks it first.
		/// </summary>
		private bool m_IsOrbAvailable;

		public void Prepare()
		{
			m_RankText.text = string.Empty;
			m_UserExpText.text = string.Empty;
			m_OrbExpText.text = string.Empty;
			m_IsOrbAvailable = false;
		}

		public void SetRank(QuestDefine.eClearRank rank, int continueCount, int deadCount)
		{
			// One star per rank value; for example, a rank whose value is 3 shows three stars.
			m_RankText.text = new string('★', (int)rank) + "  continue:" + continueCount + "  dead:" + deadCount;
		}

		public void SetExpData(long rewardExp, int beforeLv, long beforeExp, int afterLv, long afterExp, int maxLv, long[] nextExps)
		{
			m_UserExpText.text = "Lv " + beforeLv + " -> " + afterLv + "  EXP +" + rewardExp;
			m_UserExpGauge.SetExpData(rewardExp, beforeLv, beforeExp, afterLv, afterExp, maxLv, nextExps);
		}

		public void SetWeaponExpData(long rewardExp, int beforeLv, long beforeExp, int afterLv, long afterExp, int maxLv, long[] nextExps)
		{
			m_OrbExpText.text = "Lv " + beforeLv + " -> " + afterLv + "  EXP +" + rewardExp;
			m_OrbExpGauge.SetExpData(rewardExp, beforeLv, beforeExp, afterLv, afterExp, maxLv, nextExps);
			m_IsOrbAvailable = true;
		}

		public void SetWeaponExpDataEmpty(long rewardExp)
		{
			m_OrbExpText.text = "EXP +" + rewardExp;
			// Only the text is set; the orb gauge gets no data and will not play.
			m_IsOrbAvailable = false;
		}

		public override void Open()
		{
			base.Open();
			// The gauges start here, so the exp setters must run before Open.
			m_UserExpGauge.PlayExpGauge();
			if (m_IsOrbAvailable)
			{
				m_OrbExpGauge.PlayExpGauge();
			}
		}

		public void Tap()
		{
			// A gauge still running on either side counts, and both are skipped together, so one
			// tap finishes both animations.
			if (m_UserExpGauge.IsPlayingExpGauge() || (m_IsOrbAvailable && m_OrbExpGauge.IsPlayingExpGauge()))
			{
				m_UserExpGauge.SkipExpGaugePlaying();
				if (m_IsOrbAvailable)
				{
					m_OrbExpGauge.SkipExpGaugePlaying();
				}
				// Returns so that the same tap does not also close the panel.
				return;
			}
			Close();
		}
	}
}
