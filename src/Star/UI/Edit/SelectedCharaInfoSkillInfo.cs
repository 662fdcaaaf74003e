/*
 * Unpacks a skill argument and passes it to a SkillInfo display, splitting the LevelInformation
 * into current and max level.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// スキル1つの欄.
	/// </summary>
	public class SelectedCharaInfoSkillInfo : SelectedCharaInfoDetailInfoBase
	{
		public class ApplyArgument : ApplyArgumentBase
		{
			public SkillIcon.eSkillDBType m_SkillDBType;
			public int m_SkillID;
			public eElementType m_OwnerElement;
			public LevelInformation m_Level;
			public long m_NeedRemainExp;

			public ApplyArgument(SkillIcon.eSkillDBType skillDBType, int skillID, eElementType ownerElement, LevelInformation level, long needRemainExp)
			{
				m_SkillDBType = skillDBType;
				m_SkillID = skillID;
				m_OwnerElement = ownerElement;
				m_Level = level;
				m_NeedRemainExp = needRemainExp;
			}
		}

		[SerializeField]
		private SkillInfo m_SkillInfo;

		public override void Apply(ApplyArgumentBase argument)
		{
			// A direct cast, so the argument must be this class's ApplyArgument or an
			// InvalidCastException is thrown.
			ApplyArgument arg = (ApplyArgument)argument;
			// m_Level must be set, since both of its fields are read; level 3 of 10 with 150 exp
			// remaining is passed on as 3, 10, 150.
			m_SkillInfo.Apply(arg.m_SkillDBType, arg.m_SkillID, arg.m_OwnerElement, arg.m_Level.m_NowLevel, arg.m_Level.m_MaxLevel, arg.m_NeedRemainExp);
		}
	}
}
