/*
 * Non, System and Area are 0 to 2; 3 and 4 are unnamed before HitBuf.
 */
namespace Star
{
	public enum eTownOption
	{
		Non = 0,
		System,
		Area,
		// ヒットモデルは建築ポイントの接続種別(5:バッファ 6:コンテンツ)をそのまま使う
		HitBuf = 5,
		HitContent,
	}
}
