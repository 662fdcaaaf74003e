/*
 * Fills a character status panel from the user's saved data for one managed character ID. Apply
 * looks up the character and then its named data, logging an error and stopping if either is
 * missing. It then computes the character's stats through EditUtility and writes cost, experience,
 * limit break, stats, friendship, skills and the weapon area in turn. The stat calculation is
 * given no weapon data.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Star;
using Star.UI;
using Star.UI.Edit;
using Star.UI.Global;
using Galvitia;

namespace Star
{
    namespace UI
    {
        namespace Edit
        {
            public class CharaDetailStatus : MonoBehaviour
            {
                [SerializeField]
                private ExpGauge m_ExpGauge;

                [SerializeField]
                private LimitBreakIcon m_LBIcon;

                [SerializeField]
                private Text m_Cost;

                [SerializeField]
                private StatusDisplay m_Status;

                [SerializeField]
                private Text m_FriendShipLv;

                [SerializeField]
                private SkillDetail m_UniqueSkill;

                [SerializeField]
                private SkillDetail[] m_SkillDetails;

                [SerializeField]
                private WeaponIcon m_WeaponIcon;

                [SerializeField]
                private Text m_WeaponName;

                [SerializeField]
                private SkillDetail m_WeaponSkill;

                public void Apply(long charaMngID)
                {
                    UserCharacterData userCharacterData = GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID);
                    if( userCharacterData == null )
                    {
                        Debug.LogError("Invalid CharaMngID");
                        return;
                    }

                    // Named data is looked up by the character's NamedType, not by its management
                    // ID, and friendship is read from it.
                    UserNamedData userNamedData = GameSystem.Inst.UserDataMng.GetUserNamedData(userCharacterData.Param.NamedType);
                    if (userNamedData == null)
                    {
                        Debug.LogError("Invalid NamedType");
                        return;
                    }

                    UserWeaponData userWeaponData = null;
                    // Passes no weapon to CalcCharaParam, whose result supplies the HP, Atk, Mgc,
                    // Def, MDef and Spd values shown below in that order.
                    EditUtility.OutputCharaParam param = EditUtility.CalcCharaParam(userCharacterData, userNamedData, userWeaponData);

                    DatabaseManager dbMng = GameSystem.Inst.DbMng;

                    // 装備武器情報
                    StringBuilder buf = new StringBuilder();

                    // キャラクタコスト.
                    buf.Length = 0;
                    // The cost text is the common-DB cost label, a colon and the cost number, so a
                    // cost of 12 reads as the label followed by :12.
                    buf.Append( dbMng.GetTextCommon( eText_CommonDB.CharaCost ) );
                    buf.Append( ":" );
                    buf.Append( userCharacterData.Param.Cost.ToString() );

                    m_Cost.text = buf.ToString();

                    // 経験値
                    m_ExpGauge.Setup();
                    // Setup runs before SetExpData. The gauge gets the level, the exp gained
                    // within the current level, the max level and the exp needed for the next
                    // level.
                    m_ExpGauge.SetExpData(userCharacterData.Param.Lv,
                        EditUtility.GetCharaNowExp(userCharacterData.Param.Lv, userCharacterData.Param.Exp),
                        userCharacterData.Param.MaxLv,
                        EditUtility.GetCharaNextMaxExp(userCharacterData.Param.Lv)
                        );

                    // リミットブレイク回数

                    m_LBIcon.SetValue(userCharacterData.Param.LimitBreak);

                    // パラメータ
                    m_Status.Apply(new int[] { param.Hp, param.Atk, param.Mgc, param.Def, param.MDef, param.Spd }, null);
                    // Friendship is read from the named data, so every character sharing a
                    // NamedType shows the same value.
                    m_FriendShipLv.text = userNamedData.FriendShip.ToString();

                    // スキル情報
                    m_UniqueSkill.Apply(SkillDetail.eSkillCategory.PL, userCharacterData.Param.UniqueSkillLearnData.SkillID, userCharacterData.Param.UniqueSkillLearnData.SkillLv);

                    // Slot i shows ClassSkillLearnDatas[i], so the character needs at least as
                    // many class skill entries as there are slots, or the index throws.
                    for (int i = 0; i < m_SkillDetails.Length; ++i)
                    {
                        m_SkillDetails[i].Apply(SkillDetail.eSkillCategory.PL, userCharacterData.Param.ClassSkillLearnDatas[i].SkillID, userCharacterData.Param.ClassSkillLearnDatas[i].SkillLv);
                    }

                    // Weapon details are shown only when weapon data exists and EditUtility does
                    // not report it as the default weapon.
                    if( userWeaponData != null && !EditUtility.CheckDefaultWeapon(userWeaponData.MngID) )
                    {
                        buf.Length = 0;

                        // Builds the weapon label as the name, a space, the common Lv text and the
                        // level, with no separator before the level.
                        buf.Append(WeaponListDB_Ext.GetParam(dbMng.WeaponListDB, userWeaponData.Param.WeaponID).m_WeaponName);
                        buf.Append(" ");
                        buf.Append(dbMng.GetTextCommon(eText_CommonDB.Lv));
                        buf.Append(userWeaponData.Param.Lv);
                        m_WeaponName.text = buf.ToString();

                        // The icon uses the weapon ID, and the weapon skill below uses the learned
                        // skill ID with level 0.
                        m_WeaponIcon.Apply(userWeaponData.Param.WeaponID);

                        // 装備武器のスキル名
                        m_WeaponSkill.Apply( SkillDetail.eSkillCategory.WPN, userWeaponData.Param.SkillLearnData.SkillID, 0 );
                    }
                    else
                    {
                        // Without a weapon to show, the name gets the fixed no-equipment label,
                        // and -1 goes to the icon and, below, to the weapon skill ID.
                        m_WeaponName.text = "装備なし";
                        m_WeaponIcon.Apply( -1 );

                        // 装備武器のスキル名
                        m_WeaponSkill.Apply(SkillDetail.eSkillCategory.WPN, -1, 0);
                    }
                }
            }
        }
    }
}
