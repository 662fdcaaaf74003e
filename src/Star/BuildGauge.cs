/*
 * Drives a fill-image progress gauge for construction and a completion image that appears once
 * progress reaches 1. Apply stores the value, sets the fill at once and marks the gauge dirty.
 * Update then shows or hides the completion image from the stored value each frame, starting only
 * after the first Apply.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		namespace Town
		{
            // 建築ゲージ
			public class BuildGauge : MonoBehaviour
			{
#region パラメータ
				[SerializeField]
				private Image m_Gauge;

				[SerializeField]
				private Image  m_CompleteImage;
#endregion パラメータ

#region 内部変数
				private float m_Value;
				/// <summary>
				/// Set by Apply and never cleared, so the completion image stays hidden as Start
				/// left it until the first Apply, and Update re-checks it every frame after that.
				/// </summary>
				private bool m_IsDirty = false;

				void Start()
                {
                    if (m_CompleteImage != null) { 
                        m_CompleteImage.gameObject.SetActive(false);
                    }
                }
		

				void Update()
                {
                    if (m_CompleteImage != null && m_IsDirty)
                    {
                        if (m_Value >= 1.0f)
                        {
                            m_CompleteImage.gameObject.SetActive(true);
                        }
                        else
                        {
                            m_CompleteImage.gameObject.SetActive(false);
                        }
                    }
                }
#endregion 内部変数

#region パブリック
				//----------------------------------------
				// ゲージ反映.
				//----------------------------------------
				public void Apply(float value)
				{
					m_Value = value;

					if(m_Gauge)
					{
						m_Gauge.fillAmount = m_Value; 
					}
                    m_IsDirty = true;
                }

				//----------------------------------------
				// 表示状態設定
				//----------------------------------------
				public void SetActive(bool flg)
				{
					this.gameObject.SetActive(flg);
				}

#endregion パブリック
			}
		}
	}
}
