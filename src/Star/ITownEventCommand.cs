/*
 * Base command with a request type and an enable flag; the default CalcRequest does nothing and
 * returns false.
 */
namespace Star
{
	/// <summary>
	/// 町のビルダーに積むコマンドの基底. m_EnableがfalseになるとTownEventQue.Flushで外れる
	/// </summary>
	public class ITownEventCommand
	{
		public eTownRequest m_Type;
		public bool m_Enable;

		public virtual bool CalcRequest(TownBuilder pbuilder)
		{
			return false;
		}
	}
}
