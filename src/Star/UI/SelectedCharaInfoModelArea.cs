namespace Star.UI
{
	/// <summary>
	/// キャラ詳細の3Dモデル表示. モデルの表示は描画だけなので状態遷移は基底のまま.
	/// </summary>
	public class SelectedCharaInfoModelArea : SelectedCharaInfoCharacterViewBase
	{
	}
}
