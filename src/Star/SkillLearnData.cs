/*
 * Plain holder for one learned skill. It keeps the level, level cap, total use count and
 * experience table ID, all set once through the constructor.
 */
namespace Star
{
	/// <summary>
	/// 習得しているスキル1つのレベルと経験値.
	/// </summary>
	public class SkillLearnData
	{
		public int SkillID;
		public int SkillLv;
		public int SkillMaxLv;
		public long TotalUseNum;
		public sbyte ExpTableID;
		public bool IsConfusionSkillID;

		public SkillLearnData(int skillID, int skillLv, int skillMaxLv, long totalUseNum, sbyte expTableID, bool isConfusionSkillID)
		{
			SkillID = skillID;
			SkillLv = skillLv;
			SkillMaxLv = skillMaxLv;
			TotalUseNum = totalUseNum;
			ExpTableID = expTableID;
			IsConfusionSkillID = isConfusionSkillID;
		}
	}
}
