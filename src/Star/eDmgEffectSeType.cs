namespace Star
{
	// 被弾SEの種類.
	public enum eDmgEffectSeType
	{
		None = -1,
		Slash = 0,	// 斬撃.
		Blow,		// 打撃.
		Magic,		// 魔法.
		Bite,		// 牙.
		Claw,		// 爪.
	}
}
