namespace Star
{
	/// <summary>
	/// Index into ADVDefine.CHARA_POSITION: five slots, then the six slots between them.
	/// </summary>
	public enum eADVStandPosition
	{
		Five_1,
		Five_2,
		Five_3,
		Five_4,
		Five_5,
		Six_1,
		Six_2,
		Six_3,
		Six_4,
		Six_5,
		Six_6,
	}
}
