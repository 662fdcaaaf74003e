/*
 * Passes Setup, Destroy and apply calls on to an array of info slots, picking a slot by its
 * position in the serialized array.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// 同じ種類の情報欄のまとまり.
	/// </summary>
	public class SelectedCharaInfoDetailInfoGroupBase : MonoBehaviour
	{
		/// <summary>
		/// SelectedCharaInfoDetailInfoList のグループの並び.
		/// </summary>
		public enum eSkillInfoGroupType
		{
			UniquieSkill,
			GeneralSkill,
			Weapon,
			ScheduleDropState,
		}

		[SerializeField]
		private SelectedCharaInfoDetailInfoBase[] m_Infos;

		public void Setup()
		{
			for (int i = 0; i < m_Infos.Length; i++)
			{
				m_Infos[i].Setup();
			}
		}

		public void Destroy()
		{
			for (int i = 0; i < m_Infos.Length; i++)
			{
				m_Infos[i].Destroy();
			}
		}

		/// <summary>
		/// index番目の欄に出す. 欄がなければ何もしない.
		/// </summary>
		public void ApplySkill(int index, SelectedCharaInfoDetailInfoBase.ApplyArgumentBase argument)
		{
			// With three slots, indexes 0 to 2 are applied and index 3 or higher is ignored.
			if (index < m_Infos.Length)
			{
				m_Infos[index].Apply(argument);
			}
		}
	}
}
