/*
 * Data-only master orb with level, long experience and an integer equipment field.
 */
namespace WWWTypes
{
	/// <summary>
	/// 所持マスターオーブ
	/// </summary>
	public class PlayerMasterOrb
	{
		public long managedMasterOrbId;
		public int masterOrbId;
		public int level;
		public long exp;
		public int equipment;
	}
}
