/*
 * Fills name, level and description for one skill, reading them from the PL or the WPN skill table
 * chosen by category.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
	/// <summary>
	/// スキル1つの名前, レベル, 説明.
	/// </summary>
	public class SkillDetail : MonoBehaviour
	{
		public enum eSkillCategory
		{
			PL,
			WPN,
		}

		[SerializeField]
		private Text m_SkillName;

		[SerializeField]
		private Text m_SkillLv;

		[SerializeField]
		private Text m_SkillDetail;

		/// <summary>
		/// skillIDが-1なら空欄. lvが0ならレベルを出さない.
		/// </summary>
		public void Apply(eSkillCategory category, int skillID, int lv)
		{
			// An ID of -1 clears all three texts and skips the database lookup.
			if (skillID == -1)
			{
				m_SkillName.text = null;
				m_SkillLv.text = null;
				m_SkillDetail.text = null;
				return;
			}

			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			// Any category other than PL reads the WPN table.
			SkillListDB_Param param = (category == eSkillCategory.PL ? dbMng.SkillListDB_PL : dbMng.SkillListDB_WPN).GetParam(skillID);
			m_SkillName.text = param.m_SkillName;
			// Negative levels are hidden as well as 0; level 5 shows "Lv.5".
			m_SkillLv.text = lv > 0 ? "Lv." + lv : null;
			m_SkillDetail.text = param.m_SkillDetail;
		}
	}
}
