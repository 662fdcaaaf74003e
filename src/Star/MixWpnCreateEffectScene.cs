namespace Star
{
	/// <summary>
	/// 武器作成の合成演出.
	/// </summary>
	public class MixWpnCreateEffectScene : MixWpnEffectSceneBase
	{
	}
}
