/*
 * Shows one skill slot of a master orb. Apply writes the skill name from the skill master data and
 * sets the not-learned marker; when the skill is not learned, it also writes the level requirement
 * text. Display turns the whole slot on or off through its parent object.
 */
using UnityEngine;
using Galvitia;
using UnityEngine.UI;

namespace Star.UI.Edit
{
    /// <summary>
    /// オーブスキル.(オーブのセット時に呼ばれるので参照変更必要)
    /// </summary>
    public class OrbSkillIcon : MonoBehaviour
    {
        [SerializeField]
        private Text m_SkillName = null;
        [SerializeField]
        private GameObject m_SkillNotLearned = null;

        [SerializeField]
        private Text        m_LearnLvText = null;
        [SerializeField]
        private Text        m_DetailText = null;
        

        [SerializeField, Tooltip("描画全体を切るための親.")]
        private GameObject  m_DisplayParent = null;

        /// <summary>
        /// オーブスキルを渡すのが速いので毎回読み込み直す.
        /// </summary>
        /// <param name="skillID"></param>
        /// <param name="learned"></param>
        /// <param name="learnLv"></param>
        public void Apply(int skillID, bool learned, int learnLv = 0)
        {
            // Skill data is fetched from the master table on each call instead of being cached.
            SkillListDB_Param skillParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_MST.GetParam(skillID);

            m_SkillName.text = skillParam.m_SkillName;
            m_SkillNotLearned.SetActive(!learned);
            // The requirement text is rewritten only for an unlearned skill. For a learned skill
            // it keeps its previous text, and only the marker is hidden.
            if (!learned)
            {
                m_LearnLvText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.MasterEquipSkillLimit, learnLv);
            }


            skillParam = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_MST.GetParam(skillID);
            // The detail text is optional in the prefab; a slot without one shows only the name
            // and learn state.
            if (m_DetailText != null)
            {
                m_DetailText.text = skillParam.m_SkillDetail;
            }
        }

        public void Display(bool active)
        {
            // Switches the parent object rather than this component's own object, so a hidden slot
            // can still receive Apply calls.
            m_DisplayParent.SetActive(active);
        }

    }

}
