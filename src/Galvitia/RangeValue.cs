namespace Galvitia
{
	/// <summary>
	/// A value with the range it may vary by.
	/// </summary>
	[System.Serializable]
	public class RangeValue<T>
	{
		public T m_Value;
		public T m_Range;
	}
}
