namespace Star.UI.Edit
{
	/// <summary>
	/// 強化, 限界突破, 進化の画面で使うキャラ情報パネル.
	/// </summary>
	public class CharacterEditSceneCharacterInformationPanel : BeforeAfterCharacterInformationPanel
	{
	}
}
