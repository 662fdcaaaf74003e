/*
 * Shows the selected skill's description and hides its body when the text is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// 選択中の技の説明. 空文字で隠す.
	public class BattleDescription : MonoBehaviour
	{
		[SerializeField]
		private Text m_Text = null;
		[SerializeField]
		private GameObject m_Body = null;

		public void SetText(string text)
		{
			m_Text.text = text;
			// The text is assigned either way, so an empty string also clears the old description.
			m_Body.SetActive(!string.IsNullOrEmpty(text));
		}
	}
}
