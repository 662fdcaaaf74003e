/*
 * Holds a current level and its upper limit as a pair of public fields, both set once by the
 * constructor.
 */
namespace Star.UI.Edit
{
	/// <summary>
	/// 現在のレベルと上限.
	/// </summary>
	public class LevelInformation
	{
		public int m_NowLevel;
		public int m_MaxLevel;

		public LevelInformation(int nowLevel, int maxLevel)
		{
			m_NowLevel = nowLevel;
			m_MaxLevel = maxLevel;
		}
	}
}
