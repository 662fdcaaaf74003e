/*
 * Drives a build-progress gauge for one building. The constructor borrows a gauge object from the
 * builder, places it at the parent and sets its draw order. Each PartsUpdate recomputes the
 * finished fraction from the saved build data and scales the gauge on X. After SetComplete or
 * SetTerm clears the active flag, the next PartsUpdate returns the gauge to the builder and
 * reports false.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 建築中の進み具合をゲージで見せる. SetCompleteかSetTermで片付ける
	/// </summary>
	public class TownPartsBuildGauge : ITownPartsAction
	{
		private TownBuilder m_Builder;
		private GameObject m_Gauge;
		/// <summary>
		/// Identifies the save record that progress is read from.
		/// </summary>
		private long m_ManageID;
		/// <summary>
		/// Finished fraction, from 0 to 1.
		/// </summary>
		private float m_Rate;

		/// <summary>finitup:町を開いた時の再開 freset:建て直しで0から</summary>
		public TownPartsBuildGauge(TownBuilder pbuilder, Transform parent, long fmanageid, int flayer, byte ftimekey, bool finitup, bool freset)
		{
			m_Builder = pbuilder;
			m_ManageID = fmanageid;
			m_Active = true;
			m_Gauge = m_Builder.GetMakerGauge();
			m_Gauge.transform.position = parent.position;
			m_Gauge.SetActive(true);
			TownUtility.SetRenderLayer(m_Gauge, flayer);
			// freset gives 0 only until the first active PartsUpdate replaces it with the computed
			// rate.
			m_Rate = freset ? 0.0f : CalcRate();
		}

		private float CalcRate()
		{
			UserTownData.BuildObjectData data = UserTownUtil.GetTownBuildData(m_ManageID);
			if (data == null)
			{
				// A missing record counts as finished.
				return 1.0f;
			}
			long total = UserTownUtil.GetBuildUpTime(data.m_ObjID, data.m_Lv);
			if (total <= 0)
			{
				// A build time of zero or less also counts as finished, and this check keeps the
				// division below from dividing by zero.
				return 1.0f;
			}
			// For example, a total of 600 s with 150 s remaining gives 1 - 0.25 = 0.75. Clamp01
			// keeps out-of-range remaining times between 0 and 1.
			return Mathf.Clamp01(1.0f - (float)UserTownUtil.GetRemainingTime(m_ManageID) / total);
		}

		/// <summary>建築完了</summary>
		public void SetComplete()
		{
			m_Rate = 1.0f;
			m_Active = false;
		}

		/// <summary>建物が消えたので中断</summary>
		public void SetTerm()
		{
			m_Active = false;
		}

		public override bool PartsUpdate()
		{
			if (m_Active)
			{
				m_Rate = CalcRate();
				// Only X is scaled, so the gauge's pivot decides which side it grows from.
				m_Gauge.transform.localScale = new Vector3(m_Rate, 1.0f, 1.0f);
			}
			else
			{
				// Returning false after this tells the caller the part is done.
				PartsCancel();
			}
			return m_Active;
		}

		public override void PartsCancel()
		{
			// The null guard lets both the update path and an outside cancel call this, while the
			// gauge is released only once.
			if (m_Gauge != null)
			{
				m_Gauge.SetActive(false);
				m_Builder.ReleaseMakerGauge(m_Gauge);
				m_Gauge = null;
			}
		}
	}
}
