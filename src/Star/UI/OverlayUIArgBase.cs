namespace Star.UI
{
	/// <summary>
	/// Overlay画面に渡す引数の基底
	/// </summary>
	public class OverlayUIArgBase
	{
	}
}
