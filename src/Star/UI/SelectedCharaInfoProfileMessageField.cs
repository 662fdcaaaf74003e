namespace Star.UI
{
	/// <summary>
	/// キャラ詳細のプロフィール文の欄.
	/// </summary>
	public class SelectedCharaInfoProfileMessageField : SelectedCharaInfoHaveTitleTextField
	{
	}
}
