/*
 * Gacha cut-in kinds; every title member equals 0, so only Max differs.
 */
namespace Star
{
	/// <summary>
	/// ガチャカットインの種類.
	/// </summary>
	public enum eGachaCutInListDB
	{
		作品なし = 0,
		ひだまりスケッチ = 0,
		ゆゆ式 = 0,
		がっこうぐらし = 0,
		Aチャンネル = 0,
		きんモザ = 0,
		NewGame = 0,
		ステラのまほう = 0,
		うらら迷路帖 = 0,

		Max = 1,
	}
}
