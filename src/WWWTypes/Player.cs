/*
 * Data-only player record. Currencies, experience and stamina are long, while limits and login
 * counters are int. Each limit is paired with a matching count field. staminaUpdatedAt and
 * lastLoginAt are DateTime, and nothing here computes or checks values.
 */
using System;

namespace WWWTypes
{
	/// <summary>
	/// プレイヤー情報
	/// </summary>
	public class Player
	{
		public long id;
		public string name;
		public string comment;
		public string myCode;
		public int level;
		public long exp;
		public long gold;
		public long unlimitedGem;
		public long limitedGem;
		public long dorrivik;
		public long stamina;
		public long staminaMax;
		public DateTime staminaUpdatedAt;
		public int recastTime;
		public int recastTimeMax;
		public int weaponLimit;
		public int weaponLimitCount;
		public int facilityLimit;
		public int facilityLimitCount;
		public int roomObjectLimit;
		public int roomObjectLimitCount;
		public int supportLimit;
		public int partyCost;
		public int age;
		public int loginCount;
		public int loginDays;
		public int continuousDays;
		public DateTime lastLoginAt;
		public int stepCode;
	}
}
