namespace Star
{
	/// <summary>
	/// 武器強化の合成演出.
	/// </summary>
	public class MixWpnUpgradeEffectScene : MixWpnEffectSceneBase
	{
	}
}
