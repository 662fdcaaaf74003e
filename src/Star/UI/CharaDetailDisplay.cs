/*
 * Fills a character detail panel from the character list database entry for one ID, setting the
 * icon, name, cost, six initial stats and the skill slots. The status view receives the stats in
 * the order HP, attack, magic, defense, magic defense, speed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// Character detail display.
	/// </summary>
	public class CharaDetailDisplay : MonoBehaviour
	{
		[SerializeField] private CharaIconWithFrame	m_CharaIconWithFrame = null;
		[SerializeField] private Text				m_NameText = null;
		[SerializeField] private Text				m_CostText = null;
		[SerializeField] private CharaStatus		m_StatusDisplay = null;
		[SerializeField] private SkillInfo[]		m_SkillInfos = null;

		public void Apply(int charaID)
		{
			CharacterListDB_Param param = CharacterListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB, charaID);

			m_CharaIconWithFrame.ApplyCharaID(charaID);
			m_NameText.text = param.m_Name;
			m_CostText.text = param.m_Cost.ToString();

			int[] r = new int[]
			{
				param.m_InitHp, param.m_InitAtk, param.m_InitMgc, param.m_InitDef, param.m_InitMDef, param.m_InitSpd,
			};
			m_StatusDisplay.Apply(r);

			// Slot 0 shows the character skill, and each later slot i shows m_ClassSkillIDs[i-1].
			// With 3 slots, m_ClassSkillIDs therefore needs at least 2 entries. Every slot is
			// shown at level 1 with the character's element and skill level cap.
			for(int i = 0; i < m_SkillInfos.Length; i++)
			{
				if(i == 0)
				{
					m_SkillInfos[i].Apply(SkillIcon.eSkillDBType.Player, param.m_CharaSkillID, (eElementType)param.m_Element, 1, param.m_SkillLimitLv);
				}
				else
				{
					m_SkillInfos[i].Apply(SkillIcon.eSkillDBType.Player, param.m_ClassSkillIDs[i-1], (eElementType)param.m_Element, 1, param.m_SkillLimitLv);
				}
			}
		}
	}
}
