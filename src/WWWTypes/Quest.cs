/*
 * Data-only quest definition. Its wave, ADV and CPU settings are separate numbered fields rather
 * than arrays, with up to five wave IDs and three ADV IDs. Reward amounts are long while stamina
 * and most counts are int, itemDropAdd is a float, and itemDropCharacters is the only array.
 */
namespace WWWTypes
{
	/// <summary>
	/// クエスト
	/// </summary>
	public class Quest
	{
		public int id;
		public string name;
		public int bgId;
		public string bgmCue;
		public string lastBgmCue;
		public int isHideElement;
		public int warn;
		public int stamina;
		public long rewardMoney;
		public long rewardUserExp;
		public long rewardMasterOrbExp;
		public long rewardCharacterExp;
		public long rewardFriendshipExp;
		public int retryLimit;
		public int loserBattle;
		public int waveId1;
		public int waveId2;
		public int waveId3;
		public int waveId4;
		public int waveId5;
		public int advOnly;
		public int advId1;
		public int advId2;
		public int advId3;
		public int cpuId;
		public int cpuLevel;
		public int cpuLimitBreak;
		public int cpuSkillLevel;
		public int cpuWeaponId;
		public int cpuWeaponLevel;
		public int[] itemDropCharacters;
		public float itemDropAdd;
		public int storeReview;
	}
}
