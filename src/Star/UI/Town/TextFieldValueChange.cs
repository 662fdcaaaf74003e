/*
 * Shows a before value and an after value. Each typed overload formats both numbers (plain, with a
 * "+" prefix, with a "%" suffix, or both) and passes their difference to the string Apply, which
 * decorates the after text by the sign of that difference.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
	/// <summary>
	/// 値変更
	/// </summary>
	public class TextFieldValueChange : MonoBehaviour
	{
		[SerializeField]
		private Text m_BeforeValue = null;

		[SerializeField]
		private Text m_AfterValue = null;

		/// <summary>
		/// 整数で適用
		/// </summary>
		/// <param name="before"></param>
		/// <param name="after"></param>
		public void Apply(int before, int after)
		{
			// The difference is after minus before, so 5 to 8 gives 3 and counts as an increase.
			Apply(before.ToString(), after.ToString(), after - before);
		}

		public void ApplyBuff(int before, int after)
		{
			string sbefore = "+" + before.ToString();
			string safter = "+" + after.ToString();

			Apply(sbefore, safter, after - before);
		}

		/// <summary>
		/// 少数で適用
		/// </summary>
		/// <param name="before"></param>
		/// <param name="after"></param>
		public void ApplyPercent(float before, float after)
		{
			// For example, 12.5 and 15 become "12.5%" and "15%", with a difference of 2.5.
			string sbefore = before.ToString() + "%";
			string safter = after.ToString() + "%";

			Apply(sbefore, safter, after - before);
		}

		public void ApplyBuffPercent(float before, float after)
		{
			string sbefore = "+" + before.ToString() + "%";
			string safter = "+" + after.ToString() + "%";

			Apply(sbefore, safter, after - before);
		}

		/// <summary>
		/// 適用
		/// </summary>
		/// <param name="before"></param>
		/// <param name="after"></param>
		/// <param name="sub"></param>
		public void Apply(string before, string after, float sub)
		{
			StringBuilder sbAfter = new StringBuilder();
			sbAfter.Append(after);
			// A positive difference goes to the increase formatter and a negative one to the
			// decrease formatter; zero leaves the after text plain.
			if (sub > 0f)
			{
				UIUtility.GetIncreaseString(sbAfter);
			}
			else if (sub < 0f)
			{
				UIUtility.GetDecreaseString(sbAfter);
			}

			// The before text is shown exactly as given.
			m_BeforeValue.text = before;
			m_AfterValue.text = sbAfter.ToString();
		}
	}
}
