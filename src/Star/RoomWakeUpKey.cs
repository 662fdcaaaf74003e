/*
 * A plain value pair giving the weight for one action mode.
 */
namespace Star
{
	/// <summary>
	/// 行動の次に起こす行動とその重み
	/// </summary>
	public struct RoomWakeUpKey
	{
		public float m_Percent;
		public RoomCharaActMode.eMode m_Type;
	}
}
