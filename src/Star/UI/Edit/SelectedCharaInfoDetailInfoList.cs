/*
 * Sends information to groups by casting the group type enum to an array index, so the serialized
 * groups must follow eSkillInfoGroupType order: UniquieSkill 0, GeneralSkill 1, Weapon 2,
 * ScheduleDropState 3.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// キャラ詳細のスキル, 武器などの情報欄. グループは eSkillInfoGroupType の順に並べる.
	/// </summary>
	public class SelectedCharaInfoDetailInfoList : MonoBehaviour
	{
		[SerializeField]
		private SelectedCharaInfoDetailInfoGroupBase[] m_Groups;

		public void Setup()
		{
			for (int i = 0; i < m_Groups.Length; i++)
			{
				m_Groups[i].Setup();
			}
		}

		public void Destroy()
		{
			for (int i = 0; i < m_Groups.Length; i++)
			{
				m_Groups[i].Destroy();
			}
		}

		public void ApplySkill(SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType groupType, int index, SelectedCharaInfoDetailInfoBase.ApplyArgumentBase argument)
		{
			// Group types past the end of the array are ignored; with only two groups serialized,
			// Weapon (2) and ScheduleDropState (3) do nothing.
			if ((int)groupType < m_Groups.Length)
			{
				m_Groups[(int)groupType].ApplySkill(index, argument);
			}
		}

		public void SetDetailInfoGroupActive(SelectedCharaInfoDetailInfoGroupBase.eSkillInfoGroupType groupType, bool active)
		{
			if ((int)groupType < m_Groups.Length)
			{
				// Shows or hides the whole group object, not the single slots inside it.
				m_Groups[(int)groupType].gameObject.SetActive(active);
			}
		}
	}
}
