namespace Galvitia
{
	/// <summary>
	/// A color with the range it may vary by. A struct, since ParticleUnit overlays it with the
	/// other particle kinds' value fields.
	/// </summary>
	[System.Serializable]
	public struct RangeValueColor
	{
		public RGBA m_Value;
		public RGBA m_Range;
	}
}
