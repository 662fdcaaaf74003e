/*
 * Fills one row of a skill list: ApplyData reads the row's CharaDetailSkillItemData, looks its
 * skill ID up in the player skill table through SkillListDB_Ext, and writes the skill name, a
 * level-out-of-max text and the detail text into the row's Text fields.
 */
using Star;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    namespace UI
    {
        namespace Edit
        {
            public class CharaDetailSkillItem : ScrollItemIcon
            {
                [SerializeField]
                private Image m_Image;

                [SerializeField]
                private Text m_SkillNameTextObj;

                [SerializeField]
                private Text m_SkillLevelTextObj;

                [SerializeField]
                private Text m_DetailTextObj;

                protected override void ApplyData()
                {
                    StringBuilder buf = new StringBuilder();

                    // m_Data must hold a CharaDetailSkillItemData, or the cast throws.
                    CharaDetailSkillItemData d = (CharaDetailSkillItemData)m_Data;

                    int skillID = ((CharaDetailSkillItemData)m_Data).m_SkillID;
                    SkillListDB_Param skillListDBParam = SkillListDB_Ext.GetParam(GameSystem.Inst.DbMng.SkillListDB_PL, skillID);

                    // スキル情報
                    m_SkillNameTextObj.text = skillListDBParam.m_SkillName;
                    // Builds the level text as Lv.<level>/<max>, so m_Level 3 and m_MaxLevel 10
                    // give Lv.3/10.
                    buf.Length = 0;
                    buf.Append( "Lv." );
                    buf.Append( d.m_Level );
                    buf.Append( "/" );
                    buf.Append( d.m_MaxLevel );
                    m_SkillLevelTextObj.text = buf.ToString();
                    m_DetailTextObj.text = skillListDBParam.m_SkillDetail;
                }
            }


            public class CharaDetailSkillItemData : ScrollItemData
            {
                /// <summary>
                /// -1 is the value before a skill is assigned, and ApplyData passes it to the
                /// lookup unchanged.
                /// </summary>
                public int m_SkillID = -1;

                public int m_Level = 0;
                public int m_MaxLevel = 0;
            }
        }
    }
}
