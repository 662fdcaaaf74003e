/*
 * Writes four weapon stats into text arrays indexed by eStatus. When bonus values are given, each
 * bonus text shows the total of value plus bonus, highlighted by UIUtility.GetIncreaseString when
 * the bonus is positive. Without bonuses, the bonus texts are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace Star.UI
{
	///<summary>
	/// 武器ステータス
	/// </summary>
	public class WeaponStatus : MonoBehaviour 
	{
		/// <summary>表示するステータスのタイプ</summary>
		public enum eStatus
		{
			/// <summary>
			/// This order sets the index into values, addValues and both text arrays, which need at
			/// least Num entries.
			/// </summary>
			Atk = 0,
			Mgc,
			Def,
			MDef,
			Num
		}

		/// <summary>値表記テキスト</summary>
		[SerializeField] Text[] m_ValueText;
		/// <summary>増加分表記テキスト</summary>
		[SerializeField] Text[] m_AddValueText;

		/// <summary>
		/// Apply
		/// </summary>
		/// <param name="values">ステータスの値.</param>
		/// <param name="addValues">増加分</param>
		public void Apply(int[] values, int[] addValues = null)
		{
			StringBuilder builder = new StringBuilder();

			for(int i=0;i<(int)eStatus.Num;++i)
			{
				if(m_ValueText[i] != null)
				{
					m_ValueText[i].text = values[i].ToString();
				}
			}

			if(addValues != null)
			{
				for(int i=0;i<(int)eStatus.Num;++i)
				{
					if(m_AddValueText[i] != null)
					{
						builder.Length = 0; // わかりにくいけど、空にしている
						// Base 100 with bonus 20 gives "120", passed through the increase
						// highlight; a bonus of -5 gives a plain "95".
						builder.Append(values[i] + addValues[i]);
						if(addValues[i] > 0)
						{
							builder = UIUtility.GetIncreaseString(builder);
						}
						m_AddValueText[i].text = builder.ToString();
						m_AddValueText[i].gameObject.SetActive(true);
					}
				}
			}
			else if(m_AddValueText != null && m_AddValueText.Length > 0)
			{
				// addValueがない時非表示
				for(int i=0;i<(int)eStatus.Num;++i)
				{
					if(m_AddValueText[i] != null)
					{
						// Hidden bonus texts are shown again by a later call with bonus values.
						m_AddValueText[i].gameObject.SetActive(false);
					}
				}
			}
			
		}
		
	}
}
