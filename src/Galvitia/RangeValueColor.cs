namespace Galvitia
{
	/// <summary>
	/// A color with the range it may vary by.
	/// </summary>
	[System.Serializable]
	public struct RangeValueColor
	{
		public RGBA m_Value;
		public RGBA m_Range;
	}
}
