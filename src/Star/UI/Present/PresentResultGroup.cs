/*
 * Opens the present result group and shows, as one text, the text PresentMng gives for each
 * received present.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Present
{
	// クラス定義
	public class PresentResultGroup : UIGroup
	{
		// 結果
		[SerializeField]
		private Text m_ResultText = null;

		/// <summary>
		/// 開く
		/// </summary>
		public void Open(List<PresentManager.PresentData> list)
		{
			base.Open();

			//報酬名称
			m_ResultText.text = this.GetResultString(list);

		}

		private string GetResultString(List<PresentManager.PresentData> list)
		{
			// Each entry is followed by a newline, so two presents give two lines plus a trailing
			// newline, and an empty list gives an empty string.
			StringBuilder nameStr = new StringBuilder();
			for (int i = 0; i < list.Count; ++i)
			{
				nameStr.Append(SingletonMonoBehaviour<GameSystem>.Inst.PresentMng.GetPresentText(list[i]));
				nameStr.Append("\n");
			}
			return nameStr.ToString();
		}

	}
}
