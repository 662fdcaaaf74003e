namespace Galvitia
{
	/// <summary>
	/// Common base of the effect rule parameters (EffectRuleParam, EffectRuleArrayParam).
	/// </summary>
	[System.Serializable]
	public class EffectRuleParamBase
	{
	}
}
