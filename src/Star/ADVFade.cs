/*
 * Fades a UI Image between colors over time. Set applies a color at once and stops any fade. Fade
 * takes the current color as the start and the given color as the end. Update then interpolates
 * between the two each frame until the elapsed time reaches the duration.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		namespace ADV
		{
			public class ADVFade : MonoBehaviour
			{
				[SerializeField]
				private Image m_Image = null;

				private Color m_NowColor  = Color.black;
				private Color m_StartColor = Color.black;
				private Color m_EndColor  = Color.black;

				private bool  m_IsFade    = false;
				public bool   IsFade { get { return m_IsFade; } }

				private float m_Duration = 0.0f;
				private float m_Time     = 0.0f;

				/// <summary>
				/// 設定.
				/// </summary>
				/// <param name="rgba">色</param>
				public void Set(Color rgba)
				{
					m_NowColor = rgba;
					
					m_Duration  = 0.0f;
					m_IsFade    = false;

					m_Image.color = m_NowColor;
				}

				/// <summary>
				/// フェード.
				/// </summary>
				/// <param name="rgba">色</param>
				/// <param name="time">時間</param>
				public void Fade(Color rgba, float time)
				{
					// A zero or negative time would divide by zero in Update, so it falls back to
					// an immediate Set.
					if(time <= 0.0f)
					{
						Set(rgba);
						return;
					}

					// スタートの値をセット
					m_StartColor  = m_NowColor;
					m_EndColor    = rgba;

					m_Duration = time;
					m_Time     = 0.0f;
					
					m_IsFade   = true;
				}

				// Update is called once per frame
				void Update ()
				{
					if(m_IsFade == true)
					{
						m_Time += Time.deltaTime;
						if(m_Time > m_Duration)
						{
							// Clamping to the duration makes the last Lerp land exactly on the end
							// color.
							m_Time   = m_Duration;
							m_IsFade = false;
						}
						m_NowColor = Color.Lerp(m_StartColor, m_EndColor,(float)( m_Time / m_Duration));
						m_Image.color = m_NowColor;
					}
				}
			}
		}
	}
}
