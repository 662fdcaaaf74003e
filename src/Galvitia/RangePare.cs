namespace Galvitia
{
	/// <summary>
	/// A minimum and maximum pair of one value type.
	/// </summary>
	[System.Serializable]
	public class RangePare<T>
	{
		public T m_Min;
		public T m_Max;

		public RangePare()
		{
		}

		public RangePare(T min, T max)
		{
			m_Min = min;
			m_Max = max;
		}

		public RangePare(RangePare<T> v)
		{
			m_Min = v.m_Min;
			m_Max = v.m_Max;
		}
	}
}
