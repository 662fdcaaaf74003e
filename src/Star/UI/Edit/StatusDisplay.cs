/*
 * Writes six character stats into text fields, each zero-padded to four digits. It can also show a
 * "+N" bonus beside each stat whose bonus is positive. Bonus fields are hidden for non-positive
 * bonuses and when no bonus array is given.
 */
using System.Text ;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	// ステータス表示用
	public class StatusDisplay : MonoBehaviour
	{
		public enum eStatus
		{
			Hp,
			Atk,
			Mgc,
			Def,
			MDef,
			Spd,

			/// <summary>
			/// Count of stats and bound of every loop here; both arrays and both text arrays need
			/// at least this many entries.
			/// </summary>
			Num,
		}

		private const int	DIGIT_MAX = 4 ;

		[SerializeField]
		private Text[] m_ValueText = null;

		[SerializeField]
		private Text[] m_AddValueText = null;

		public void Apply(int[] values, int[] addValues=null)
		{
			// "D4" pads to four digits: 75 becomes "0075", and 12345 stays "12345", since wider
			// values are not cut.
			string	format = "D" + DIGIT_MAX ;

			StringBuilder	_builder = new StringBuilder();

			for (int i = 0; i < (int)eStatus.Num; ++i)
			{
				m_ValueText[i].text = values[i].ToString(format);
			}

			if (addValues != null)
			{
				for (int i = 0; i < (int)eStatus.Num; ++i)
				{
					if (addValues[i] > 0)
					{
						m_AddValueText[i].gameObject.SetActive(true);

						// One builder is reused and cleared for each stat: a bonus of 30 gives
						// "+30".
						_builder.Length = 0 ;
						_builder.Append( "+" ) ;
						_builder.Append( addValues[ i ] ) ;

						m_AddValueText[i].text = _builder.ToString();
					}
					else
					{
						m_AddValueText[i].gameObject.SetActive(false);
					}
				}
			}
			else
			{
				for (int i = 0; i < (int)eStatus.Num; ++i)
				{
					m_AddValueText[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
