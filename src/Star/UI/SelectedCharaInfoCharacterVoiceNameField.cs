/*
 * Sets the voice actor name as this titled field's text through the base SetText.
 */
namespace Star.UI
{
	/// <summary>
	/// キャラ詳細の声優名の欄.
	/// </summary>
	public class SelectedCharaInfoCharacterVoiceNameField : SelectedCharaInfoHaveTitleTextField
	{
		public void SetCharacterVoiceName(string voiceName)
		{
			SetText(voiceName);
		}
	}
}
