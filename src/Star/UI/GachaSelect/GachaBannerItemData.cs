/*
 * Holds the data for one banner in the gacha scroll: the banner ID, step counters and first
 * ten-pull flag. The sprite starts null and is filled in later through SetSprite.
 */
using UnityEngine;

namespace Star.UI.GachaSelect
{
	public class GachaBannerItemData : InfiniteScrollItemData
	{
		//==============================================
		// 変数
		//==============================================
		public Sprite m_Sprite = null;
		public string m_GachaBannerID;
		public int m_CurrentStep;
		public int m_MaxStep;
		public bool m_IsFirstBanner;

		/// <summary>
		/// The default of -1 for both step values keeps the step counter hidden, because the banner
		/// shows it only when the maximum is above zero.
		/// </summary>
		public GachaBannerItemData(string gachaBannerID, int currentStep = -1, int maxStep = -1, bool isFirstBanner = false)
		{
			m_GachaBannerID = gachaBannerID;
			m_Sprite = null;
			m_CurrentStep = currentStep;
			m_MaxStep = maxStep;
			m_IsFirstBanner = isFirstBanner;
		}

		public void SetSprite(Sprite sprite)
		{
			m_Sprite = sprite;
		}

		public void Destroy()
		{
			m_Sprite = null;
		}
	}
}
