/*
 * Fills one label per eStatus entry (Hp through Spd) from an array in eStatus order. It can also
 * fill a second row with each stat plus a bonus. A positive bonus tints the total green and a
 * negative one red; a zero bonus leaves it uncolored. Without a bonus array, the second row is
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace Star.UI
{
	public class CharaStatus : MonoBehaviour 
	{
		[SerializeField]
		private Text[] m_ValueText;
		[SerializeField]
		[Tooltip("デザイン次第で消す")]
		private Text[] m_AddValueText;
		
		public enum eStatus
		{
			Hp = 0,
			Atk,
			Mgc,
			Def,
			MDef,
			Spd,
			Num,
		}

		public void Apply(int[] values,int[] addValues = null)
		{
			StringBuilder statusSbuilder = new StringBuilder();
			// ステータス
			for (int j = 0; j < (int)eStatus.Num; j++)
			{
				if(m_ValueText[j] != null)
				{
					m_ValueText[j].text = values[j].ToString();
				}
				
			}

			if (addValues != null)
			{
				for (int j = 0; j < (int)eStatus.Num; j++)
				{
					if (m_AddValueText[j] != null)
					{
						m_AddValueText[j].gameObject.SetActive(true);
						// The builder is reused for every stat, so it is cleared first.
						statusSbuilder.Length = 0;
						if(addValues[j] > 0)
						{
							statusSbuilder.Append(@"<color=#00c882>"); // 00c882
						}
						else if(addValues[j] < 0)
						{
							statusSbuilder.Append(@"<color=#ff4141>"); // ff4141
						}
						// Example: value 120 with bonus -15 shows 105 in red.
						statusSbuilder.Append(values[j] + addValues[j]);

						if(addValues[j] != 0)
						{
							statusSbuilder.Append(@"</color>");
						}
						m_AddValueText[j].text = statusSbuilder.ToString();
					}
				}
			}
			else
			{
				if (m_AddValueText != null && m_AddValueText.Length > 0)
				{
					for (int j = 0; j < (int)eStatus.Num; j++)
					{
						if (m_AddValueText[j] != null)
						{
							m_AddValueText[j].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
}
