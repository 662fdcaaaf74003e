/*
 * Fills a skill info panel. Apply looks up the skill's name and detail in the player, master or
 * weapon skill list chosen by the DB type, and passes the same arguments to the cloned SkillIcon.
 * It also sets optional level text and remaining-experience text, while a skill ID of -1 switches
 * to the empty layout instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// スキル情報
	/// </summary>
	public class SkillInfo : MonoBehaviour
	{

		[SerializeField]
		private Text m_NameText = null;

		[SerializeField]
		private PrefabCloner m_SkillIconCloner = null;

		[SerializeField]
		private Sprite[] m_IconSprites = null;

		[SerializeField]
		private Text m_DetailText = null;

		[SerializeField]
		private Text m_LvText = null;

		[SerializeField]
		private Text m_ExpRemainText = null;

		[SerializeField]
		private GameObject m_Exist = null;

		[SerializeField]
		private GameObject m_NoExist = null;

		public enum eSkillIconSprite
		{
			Unique,
			Atk,
			Mgc,
			Recover,
			Buff,
			Debuff,
		}

		public void Apply(SkillIcon.eSkillDBType skillDBType, int skillID, eElementType ownerElement, int lv = -1, int maxlv = 1, long remainExp = -1)
		{
			// -1 marks no skill; the rest of the panel is left untouched.
			if (skillID == -1)
			{
				ApplyEmpty();
				return;
			}

			// Exist and NoExist are optional and toggled only when assigned.
			if (m_Exist)
			{
				m_Exist.SetActive(true);
			}
			if (m_NoExist)
			{
				m_NoExist.SetActive(false);
			}

			m_SkillIconCloner.gameObject.SetActive(true);
			m_DetailText.gameObject.SetActive(true);

			SkillListDB_Param param;
			switch (skillDBType)
			{
				case SkillIcon.eSkillDBType.Player:
					param = GameSystem.Inst.DbMng.SkillListDB_PL.GetParam(skillID);
					break;
				case SkillIcon.eSkillDBType.Master:
					param = GameSystem.Inst.DbMng.SkillListDB_MST.GetParam(skillID);
					break;
				case SkillIcon.eSkillDBType.Weapon:
					param = GameSystem.Inst.DbMng.SkillListDB_WPN.GetParam(skillID);
					break;
				default:
					// Unknown DB types get a blank parameter so the text assignments below still
					// run.
					param = new SkillListDB_Param();
					break;
			}

			m_NameText.text = param.m_SkillName;
			m_DetailText.text = param.m_SkillDetail;
			m_SkillIconCloner.GetInst<SkillIcon>().Apply(skillDBType, skillID, ownerElement);

			// A level of 0 or less (default -1) clears the text; otherwise UIUtility formats it
			// together with maxlv.
			if (lv > 0)
			{
				m_LvText.text = UIUtility.SkillLvValueToString(lv, maxlv);
			}
			else
			{
				m_LvText.text = null;
			}

			// Remaining experience shows only when positive; the default -1 hides it.
			if (remainExp > 0)
			{
				m_ExpRemainText.gameObject.SetActive(true);
				m_ExpRemainText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.SkillLvUpRemain, remainExp);
			}
			else
			{
				m_ExpRemainText.gameObject.SetActive(false);
			}
		}

		public void ApplyEmpty()
		{
			// Only the two optional state objects are swapped; the texts and icon keep their last
			// values.
			if (m_Exist)
			{
				m_Exist.SetActive(false);
			}
			if (m_NoExist)
			{
				m_NoExist.SetActive(true);
			}

		}
	}
}
