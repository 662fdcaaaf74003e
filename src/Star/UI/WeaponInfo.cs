/*
 * Fills a weapon detail panel from the weapon list DB row for a weapon id. Each of the other three
 * Apply overloads first calls Apply(int) to lay down base values: level 1 of the limit level,
 * initial stats, and the skill at level 1. It then overwrites level, exp gauge, skill and stats
 * with owned, supporter or character values. SetCharaCost must run before Apply for the
 * "chara+weapon" cost row to show. ApplyEmpty and ApplyNoEquip switch the m_Exist/m_NoExist
 * objects back to the empty layout.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Star.UI;

/// <summary>
/// WeaponInfo
/// </summary>
namespace Star.UI
{
	/// <summary>
	/// WeaponInfo
	/// </summary>
	public class WeaponInfo : MonoBehaviour
	{
		///<summary>名前</summary>
		[SerializeField] Text m_NameText;
		///<summary>武器アイコンの生成</summary>
		[SerializeField] PrefabCloner m_WeaponIconCloner;
		[SerializeField, Tooltip("直接WeaponIconを配置する場合")] WeaponIcon m_WeaponIcon;
		///<summary>Lv表記</summary>
		[SerializeField] Text m_LvText;
		///<summary>クラスアイコン</summary>
		[SerializeField] ClassIcon m_ClassIcon;
		///<summary>装備クラス表記</summary>
		[SerializeField, Tooltip("～専用ぶき")] Text m_ClassText;
		///<summary>コスト</summary>
		[SerializeField] Text m_CostText;
		///<summary>総コスト</summary>
		[SerializeField] GameObject m_TotalCost;
		///<summary>総コストテキスト</summary>
		[SerializeField] Text m_TotalCostText;
		///<summary>レアリティ</summary>
		[SerializeField] RareStar m_Rare;
		///<summary>経験値ぐらう</summary>
		[SerializeField] ExpGauge m_ExpGauge;

		///<summary>攻撃力</summary>
		[SerializeField] Text m_AtkText;
		///<summary>魔法力</summary>
		[SerializeField] Text m_MgcText;
		///<summary>防御力</summary>
		[SerializeField] Text m_DefText;
		///<summary>魔防</summary>
		[SerializeField] Text m_MDefText;

		///<summary>スキルをセットするためのアタッチ元</summary>
		[SerializeField] PrefabCloner m_SkillInfoPrefabClone;

		///<summary>スキル情報</summary>
		private SkillInfo m_SkillInfo;
		
		/// <summary>
		/// m_Exist and m_NoExist are swapped by Apply(int) and ApplyEmpty; m_NoSkillExist is shown
		/// when the weapon has no skill or none is equipped.
		/// </summary>
		[SerializeField] GameObject m_Exist;
		[SerializeField] GameObject m_NoExist;
		[SerializeField] GameObject m_NoSkillExist;


		///<summary>キャラコスト</summary>
		private int m_CharaCost = -1;


		/// <summary>
		/// Apply reads the stored value but never resets it, so it stays for every later Apply
		/// until changed; a negative value hides the total cost row.
		/// </summary>
		public void SetCharaCost(int cost)
		{
			m_CharaCost = cost;
		}


		/// <summary>
		/// 通常のぶき情報を更新
		/// </summary>
		public void Apply(int weaponID)
		{
			// The activeSelf checks skip SetActive when the object is already in the wanted state;
			// this restores the "exists" layout after an earlier ApplyEmpty.
			if(m_Exist != null && m_Exist.activeSelf == false)
			{
				m_Exist.SetActive(true);
			}
			if(m_NoExist != null && m_NoExist.activeSelf == true)
			{
				m_NoExist.SetActive(false);
			}

			// Every base value below comes from this single DB row.
			WeaponListDB_Param dbParam = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, weaponID);

			// 名前
			m_NameText.text = dbParam.m_WeaponName;

			// クラスアイコン
			if(m_ClassIcon != null)
			{
				m_ClassIcon.Apply((eClassType)dbParam.m_ClassType);
			}
			// クラス
			if(m_ClassText != null)
			{
				// The class name is picked by offsetting from ClassFighter by the class type, e.g.
				// type 2 gives ClassFighter+2, and the result is passed into the WeaponEquipClass
				// text.
				m_ClassText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.WeaponEquipClass, GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.ClassFighter + dbParam.m_ClassType));
			}
			
			// Lv
			if(m_LvText != null)
			{
				// Base level text is level 1 against the DB limit level, e.g. 1 of 20; the
				// overloads replace it when they have a real level.
				m_LvText.text = UIUtility.WeaponLvValueToString(1, dbParam.m_LimitLv, 0, 0);
			}

			if(m_CostText != null)
			{
				m_CostText.text = dbParam.m_Cost.ToString();
			}

			if(m_TotalCost != null)
			{
				// The text shows both costs side by side, not their sum: chara cost 12 and weapon
				// cost 5 give "12+5".
				if(m_CharaCost >= 0)
				{
					m_TotalCost.SetActive(true);
					
					var builder = new StringBuilder();
					builder.Append(m_CharaCost);
					builder.Append("+");
					builder.Append(dbParam.m_Cost);
					m_TotalCostText.text = builder.ToString();
				}
				else
				{
					m_TotalCost.SetActive(false);
				}
			}
			
			// レアリティ
			if(m_Rare != null)
			{
				m_Rare.Apply((eRare)dbParam.m_Rare);
			}

			// アイコン
			if(m_WeaponIconCloner != null)
			{
				// The mode is set before Apply so the icon is drawn in that mode.
				m_WeaponIconCloner.GetInst<WeaponIconWithFrame>().SetMode(WeaponIconWithFrame.eMode.NakedBGOnly);
				m_WeaponIconCloner.GetInst<WeaponIconWithFrame>().Apply(weaponID);
			}
			if(m_WeaponIcon != null)
			{
				m_WeaponIcon.Apply(weaponID);
			}

			// スキル情報
			m_SkillInfo = m_SkillInfoPrefabClone.GetInst<SkillInfo>();
			// A skill ID of -1 or lower means the weapon has no skill; otherwise the skill is
			// shown at level 1 with the max level taken from its skill exp table.
			if(-1 < dbParam.m_SkillID)
			{
				m_SkillInfo.gameObject.SetActive(true);
				m_SkillInfo.Apply(SkillIcon.eSkillDBType.Weapon,
										dbParam.m_SkillID,
										eElementType.None,
										1, 
										SkillExpDB_Ext.GetMaxLv(GameSystem.Inst.DbMng.SkillExpDB, dbParam.m_SkillExpTableID),
										-1
										);

				
				if(m_NoSkillExist != null)
				{
					m_NoSkillExist.SetActive(false);
				}
			}
			else
			{
				if(m_NoSkillExist != null)
				{
					m_NoSkillExist.SetActive(true);
				}
				// スキルがない場合は空用のスキルをセットしておく
				m_SkillInfo.gameObject.SetActive(true);
				// Unlike ApplyNoEquip, the skill info stays active here and shows empty content.
				m_SkillInfo.ApplyEmpty();
			}

			// 武器ステータス
			// 武器なしのときは非表示に
			if(m_AtkText != null)
			{
				// PadLeft(6) right-aligns within six characters, e.g. 123 becomes "   123". The
				// four texts are set together, gated only by m_AtkText.
				m_AtkText.text = dbParam.m_InitAtk.ToString().PadLeft(6);
				m_MgcText.text = dbParam.m_InitMgc.ToString().PadLeft(6);
				m_DefText.text = dbParam.m_InitDef.ToString().PadLeft(6);
				m_MDefText.text = dbParam.m_InitMDef.ToString().PadLeft(6);
			}
		}

		/// <summary>
		/// 強化ぶきの情報を通用更新
		/// <para>プレゼントボックスでも使用可能</para>
		/// </summary>
		public void Apply(UserWeaponData weaponData)
		{
			// The base pass runs first; if Lv is 0 or less, the base "1 of limit" level text
			// stays.
			Apply(weaponData.Param.WeaponID);

			// Lv
			if(weaponData.Param.Lv > 0)
			{
				m_LvText.text = UIUtility.WeaponLvValueToString(weaponData.Param.Lv, weaponData.Param.MaxLv, 0, 0);
				if(m_ExpGauge != null)
				{
					// The gauge gets the level, the exp gained within that level from EditUtility,
					// the owned max level and the next-level requirement from the weapon's exp
					// table.
					sbyte expTableID = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, weaponData.Param.WeaponID).m_ExpTableID;
					m_ExpGauge.SetExpData(weaponData.Param.Lv, 
											EditUtility.GetWeaponNowExp(weaponData.Param.WeaponID,
																		weaponData.Param.Lv,
																		weaponData.Param.Exp),
											weaponData.Param.MaxLv, 
											WeaponExpDB_Ext.GetNextExp(GameSystem.Inst.DbMng.WeaponExpDB, weaponData.Param.Lv, expTableID)
											);
				}
			}

			// スキル
			WeaponParam param = weaponData.Param;
			m_SkillInfo = m_SkillInfoPrefabClone.GetInst<SkillInfo>();
			// The skill uses the owned learn data; remaining exp is derived from skill level,
			// total use count and exp table.
			m_SkillInfo.Apply(SkillIcon.eSkillDBType.Weapon, param.SkillLearnData.SkillID, eElementType.None, param.SkillLearnData.SkillLv, param.SkillLearnData.SkillMaxLv, EditUtility.GetSkillNowRemainExp(param.SkillLearnData.SkillLv, param.SkillLearnData.TotalUseNum, param.SkillLearnData.ExpTableID));

			if(m_AtkText != null)
			{
				// Owned stats replace the initial DB stats written by the base pass.
				m_AtkText.text = weaponData.Param.Atk.ToString().PadLeft(6);
				m_MgcText.text = weaponData.Param.Mgc.ToString().PadLeft(6);
				m_DefText.text = weaponData.Param.Def.ToString().PadLeft(6);
				m_MDefText.text = weaponData.Param.MDef.ToString().PadLeft(6);
			}
		}

		/// <summary>
		/// サポーター情報から更新
		/// </summary>
		public void Apply(UserSupportData userSupportData)
		{
			Apply(userSupportData.WeaponID);

			WeaponListDB_Param dbParam = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, userSupportData.WeaponID);

			// BookMarkからの挙動を参考に
			int lv = userSupportData.WeaponLv;
			// The supporter level is shown against the DB limit level, not an owned max level.
			if(m_LvText != null && lv > 0)
			{
				var builder = new StringBuilder();
				builder.Append(lv.ToString());
				builder.Append(" / ");
				builder.Append(dbParam.m_LimitLv.ToString());
				m_LvText.text = UIUtility.WeaponLvValueToString(lv, dbParam.m_LimitLv, 0, 0);

				if(m_ExpGauge != null)
				{
					sbyte expTableID = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, userSupportData.WeaponID).m_ExpTableID;
					// Exp is passed as 0, so the gauge shows the start of the supporter's level.
					m_ExpGauge.SetExpData(lv, 
											0,
											dbParam.m_LimitLv, 
											WeaponExpDB_Ext.GetNextExp(GameSystem.Inst.DbMng.WeaponExpDB, lv, expTableID)
											);
				}
			}

			// スキル
			WeaponListDB_Param weaponParam = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, userSupportData.WeaponID);
			int skillID = weaponParam.m_SkillID;
			sbyte skillExpTableID = weaponParam.m_SkillExpTableID;
			// The max skill level comes from the weapon's skill exp table; remaining exp below is
			// computed with a use count of 0.
			int maxLv = SkillExpDB_Ext.GetMaxLv(GameSystem.Inst.DbMng.SkillExpDB, skillExpTableID);
			
			m_SkillInfo = m_SkillInfoPrefabClone.GetInst<SkillInfo>();
			m_SkillInfo.Apply(SkillIcon.eSkillDBType.Weapon, skillID, eElementType.None, userSupportData.WeaponSkillLv, maxLv, EditUtility.GetSkillNowRemainExp(userSupportData.WeaponSkillLv, 0, skillExpTableID));

			if(m_AtkText != null)
			{
				// Each stat is derived by CalcParamCorrectLv from the DB initial and max values
				// over the level range 1 to limit, at the supporter level.
				int atkValue = EditUtility.CalcParamCorrectLv(dbParam.m_InitAtk,
															dbParam.m_MaxAtk,
															1,
															dbParam.m_LimitLv,
															lv);
				m_AtkText.text = atkValue.ToString().PadLeft(6);

				int mgcValue = EditUtility.CalcParamCorrectLv(dbParam.m_InitMgc,
															dbParam.m_MaxMgc,
															1,
															dbParam.m_LimitLv,
															lv);
				m_MgcText.text = mgcValue.ToString().PadLeft(6);

				int defValue = EditUtility.CalcParamCorrectLv(dbParam.m_InitDef,
															dbParam.m_MaxDef,
															1,
															dbParam.m_LimitLv,
															lv);
				m_DefText.text = defValue.ToString().PadLeft(6);

				int mDefValue = EditUtility.CalcParamCorrectLv(dbParam.m_InitMDef,
															dbParam.m_MaxMDef,
															1,
															dbParam.m_LimitLv,
															lv);
				m_MDefText.text = mDefValue.ToString().PadLeft(6);
			}
		}

		/// <summary>
		/// キャラクターのぶき情報を適用
		/// </summary>
		public void Apply(EquipWeaponCharacterDataController cdc)
		{
			// Here the level text is built directly as "lv / max", e.g. "15 / 40", instead of
			// through UIUtility.
			Apply(cdc.GetWeaponId());

			// Lv
			if(cdc.GetWeaponLv() > 0)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(cdc.GetWeaponLv().ToString());
				sb.Append(" / ");
				sb.Append(cdc.GetWeaponMaxLv().ToString());
				m_LvText.text = sb.ToString();
				// 経験値ゲージ
				if(m_ExpGauge != null)
				{
					sbyte expTableID = WeaponListDB_Ext.GetParam(GameSystem.Inst.DbMng.WeaponListDB, cdc.GetWeaponId()).m_ExpTableID;
					m_ExpGauge.SetExpData(cdc.GetWeaponLv(), 
											cdc.GetWeaponExp(), 
											cdc.GetWeaponMaxLv(), 
											WeaponExpDB_Ext.GetNextExp(GameSystem.Inst.DbMng.WeaponExpDB, cdc.GetWeaponLv(), expTableID)
											); 
				}
			}
			
			// スキル情報
			m_SkillInfo = m_SkillInfoPrefabClone.GetInst<SkillInfo>();
			// Remaining skill exp is computed with a use count of 0 from the controller's skill
			// level and exp table.
			m_SkillInfo.Apply(SkillIcon.eSkillDBType.Weapon, cdc.GetWeaponSkillID(), eElementType.None,
			cdc.GetWeaponSkillLv(), cdc.GetWeaponSkillMaxLv(), EditUtility.GetSkillNowRemainExp(cdc.GetWeaponSkillLv(), 0, cdc.GetWeaponSkillExpTableID()));

			// 武器ステータス
			// 武器なしのときは非表示に
			if(m_AtkText != null)
			{
				// Stats come from the controller's weapon parameters rather than the DB initial
				// values.
				m_AtkText.text = cdc.GetWeaponParam().Atk.ToString().PadLeft(6);
				m_MgcText.text = cdc.GetWeaponParam().Mgc.ToString().PadLeft(6);
				m_DefText.text = cdc.GetWeaponParam().Def.ToString().PadLeft(6);
				m_MDefText.text = cdc.GetWeaponParam().MDef.ToString().PadLeft(6);
			}
		}



		/// <summary>
		/// 空で更新
		/// </summary>
		public void ApplyEmpty()
		{
			// Only the container objects switch; texts, icons and skill info keep whatever the
			// last Apply wrote.
			if(m_Exist != null && m_Exist.activeSelf == true)
			{
				m_Exist.SetActive(false);
			}
			if(m_NoExist != null && m_NoExist.activeSelf == false)
			{
				m_NoExist.SetActive(true);
			}
		}

		/// <summary>
		/// ぶきをつけていないときの更新
		/// <para>スキル情報と武器アイコンを非表示に</para>
		/// </summary>
		public void ApplyNoEquip()
		{
			// ApplyNoEquip goes further than ApplyEmpty: it passes id -1 to the icons for an empty
			// icon, hides the skill info and shows m_NoSkillExist.
			ApplyEmpty();
			// アイコン
			if(m_WeaponIconCloner != null)
			{
				m_WeaponIconCloner.GetInst<WeaponIconWithFrame>().SetMode(WeaponIconWithFrame.eMode.NakedBGOnly);
				m_WeaponIconCloner.GetInst<WeaponIconWithFrame>().Apply(-1);
			}

			if(m_WeaponIcon != null)
			{
				m_WeaponIcon.Apply(-1);
			}

			// スキル情報
			m_SkillInfo = m_SkillInfoPrefabClone.GetInst<SkillInfo>();
			m_SkillInfo.gameObject.SetActive(false);
			if(m_NoSkillExist != null)
			{
				m_NoSkillExist.SetActive(true);
			}

		}

	}
}
