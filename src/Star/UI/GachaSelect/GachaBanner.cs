/*
 * Shows one gacha banner in the infinite scroll. Apply sets the banner sprite and, when the data's
 * step maximum is above zero, shows the current and maximum step numbers. The sprite can reach the
 * data only after the banner bundle loads, so Update keeps copying it in while the image is still
 * empty.
 */
using UnityEngine;
using Star.UI;
using UnityEngine.UI;
namespace Star.UI.GachaSelect
{
	public class GachaBanner : InfiniteScrollItem 
	{
        //=================================================================
        // 変数
        //=================================================================
        [SerializeField]
		private Image m_Image;

		[SerializeField]
		private GameObject m_StepObj;

		[SerializeField]
		private ImageNumbers m_CurrentNum;

		[SerializeField]
		private ImageNumbers m_MaxNum;

		//==============================================
		// protected関数
		//==============================================
		public override void Setup()
		{
		}

		/// <summary>
		/// While the image is empty, this checks each frame whether a sprite has since been set on
		/// the data. Once the image has a sprite, it does nothing.
		/// </summary>
		void Update()
		{
			if (m_Data != null && m_Image.sprite == null)
			{
				GachaBannerItemData data = (GachaBannerItemData)m_Data;

				if (data.m_Sprite != null)
				{
					m_Image.sprite = data.m_Sprite;
				}
			}
		}

		public override void Apply(InfiniteScrollItemData data)
		{
			base.Apply(data);
			m_Image.sprite = null;

			GachaBannerItemData bannerData = (GachaBannerItemData)m_Data;
			if (bannerData.m_Sprite != null)
			{
				m_Image.sprite = bannerData.m_Sprite;
			}

			if (bannerData.m_MaxStep > 0)
			{
				if (!m_StepObj.activeSelf)
				{
					m_StepObj.SetActive(true);
				}

				m_CurrentNum.SetValue(bannerData.m_CurrentStep);
				m_MaxNum.SetValue(bannerData.m_MaxStep);
			}
			else
			{
				if (m_StepObj.activeSelf)
				{
					m_StepObj.SetActive(false);
				}
			}
		}

		public override void Destroy()
		{
			base.Destroy();

			m_Image.sprite = null;
		}
	}
}
