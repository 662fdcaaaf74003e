namespace Star
{
	/// <summary>
	/// 所持マスターオーブ1個 (WWWTypes.PlayerMasterOrb から).
	/// </summary>
	public class UserMasterOrbData
	{
		public long MngID;
		public int OrbID;
		public int Lv;
		public long Exp;
		public bool IsEquip;
	}
}
