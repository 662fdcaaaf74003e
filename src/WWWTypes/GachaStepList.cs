namespace WWWTypes
{
	/// <summary>
	/// ステップアップガチャと現在の段
	/// </summary>
	public class GachaStepList
	{
		public GachaStep gachaStep;
		public int step;
	}
}
