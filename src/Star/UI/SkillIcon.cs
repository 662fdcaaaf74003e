/*
 * Draws a skill icon whose sprite and tint come from the skill master data. Apply looks up the
 * skill in the table chosen by eSkillDBType and shows a fixed sprite for skills with a unique
 * voice cue sheet. Otherwise it picks a sprite by skill type and tints it through the color group.
 * GetSkillElement reads the skill's content data to list the elements of its first attack entry,
 * and Apply uses the first of those to tint attack icons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// スキルアイコン
	/// </summary>
	public class SkillIcon : MonoBehaviour
	{
		/// <summary>
		/// This selects which skill tables are read; a value outside these five falls back to new,
		/// empty parameter objects.
		/// </summary>
		public enum eSkillDBType
		{
			Player = 0,
			Enemy,
			Master,
			Weapon,
			Card,
		}

		[SerializeField]
		private Image m_SkillIcon;

		[SerializeField]
		private Sprite m_UniqueSprite;

		[SerializeField]
		private Sprite m_AtkSprite;

		[SerializeField]
		private Sprite m_MgcSprite;

		[SerializeField]
		private Sprite m_RecoverSprite;

		[SerializeField]
		private Sprite m_BuffSprite;

		[SerializeField]
		private Sprite m_DebuffSprite;
		
		[SerializeField]
		private ColorGroup m_ColorGroup;

		/// <summary>
		/// When set, skills that are not attacks are tinted black instead of white.
		/// </summary>
		public bool DefaultBlack
		{
			get; set;
		}
		public void Apply(SkillIcon.eSkillDBType skillDBType, int skillID, eElementType ownerElement)
		{
			m_SkillIcon.gameObject.SetActive(true);
			
			SkillListDB_Param skillList;
			switch (skillDBType)
			{
				case eSkillDBType.Player:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_PL, skillID);
					break;
				case eSkillDBType.Enemy:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_EN, skillID);
					break;
				case eSkillDBType.Master:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_MST, skillID);
					break;
				case eSkillDBType.Weapon:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_WPN, skillID);
					break;
				case eSkillDBType.Card:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_CARD, skillID);
					break;
				default:
					skillList = new SkillListDB_Param();
					break;
			}

			// Skills with a unique voice cue sheet get the unique sprite, and the color group is
			// left as it was.
			if(!String.IsNullOrEmpty(skillList.m_UniqueSkillVoiceCueSheet))
			{
				m_SkillIcon.sprite = m_UniqueSprite;
			}
			else
			{
				Color iconColor = Color.white;
				if (DefaultBlack)
				{
					iconColor = Color.black;
				}

				// Skill types not listed here keep the sprite set by an earlier call but still
				// receive the base white or black tint.
				switch ((eSkillType)skillList.m_SkillType)
				{
					case eSkillType.Attack_atk:
						m_SkillIcon.sprite = m_AtkSprite;
						// Indexing [0] always works because GetSkillElement never returns an empty
						// list; an attack with several elements is tinted by its first listed
						// element.
						iconColor = UIUtility.GetIconColor(GetSkillElement(skillID, skillDBType, ownerElement)[0]);
						break;
					case eSkillType.Attack_mgc:
						m_SkillIcon.sprite = m_MgcSprite;
						iconColor = UIUtility.GetIconColor(GetSkillElement(skillID, skillDBType, ownerElement)[0]);
						break;
					case eSkillType.Recovery:
						m_SkillIcon.sprite = m_RecoverSprite;
						break;
					case eSkillType.AssistBuff:
						m_SkillIcon.sprite = m_BuffSprite;
						break;
					case eSkillType.AssistDeBuff:
						m_SkillIcon.sprite = m_DebuffSprite;
						break;
				}
				m_ColorGroup.ChangeColor(iconColor, ColorGroup.eColorBlendMode.Mul, 1);
			}
		}

		/// <summary>
		/// Returns the elements of a skill. The list is never empty: it falls back to the owner's
		/// element or to None when nothing else applies.
		/// </summary>
		public static List<eElementType> GetSkillElement(int skillID, eSkillDBType skillDBType, eElementType ownerType)
		{
			List<eElementType> retElementArray = new List<eElementType>();
			SkillListDB_Param skillList;
			SkillContentListDB_Param skillContentList;
			switch (skillDBType)
			{
				case eSkillDBType.Player:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_PL, skillID);
					skillContentList = SkillContentListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillContentListDB_PL, skillID);
					break;
				case eSkillDBType.Enemy:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_EN, skillID);
					skillContentList = SkillContentListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillContentListDB_EN, skillID);
					break;
				case eSkillDBType.Master:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_MST, skillID);
					skillContentList = SkillContentListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillContentListDB_MST, skillID);
					break;
				case eSkillDBType.Weapon:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_WPN, skillID);
					skillContentList = SkillContentListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillContentListDB_WPN, skillID);
					break;
				case eSkillDBType.Card:
					skillList = SkillListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillListDB_CARD, skillID);
					skillContentList = SkillContentListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillContentListDB_CARD, skillID);
					break;
				default:
					skillList = new SkillListDB_Param();
					skillContentList = new SkillContentListDB_Param();
					break;
			}

			// Only the four attack types below are scanned; every other skill type ends with None.
			switch ((eSkillType)skillList.m_SkillType)
			{
				case eSkillType.NormalAttack_atk:
				case eSkillType.NormalAttack_mgc:
				case eSkillType.Attack_atk:
				case eSkillType.Attack_mgc:
					for (int i = 0; i < skillContentList.m_Datas.Length; i++)
					{
						if (skillContentList.m_Datas[i].m_Type == (int)eSkillContentType.Attack)
						{
							// This walks element values from Fire while their integer stays below
							// 6. The flag for each element is read at index 2 plus its value, so
							// an element with value 3 is read from m_Args[5].
							for (eElementType j = eElementType.Fire; (int)j < 6; j++)
							{
								if (skillContentList.m_Datas[i].m_Args[2 + (int)j] != 0)
								{
									retElementArray.Add(j);
								}
							}

							// An attack entry with no nonzero element argument takes the owner's
							// element instead.
							if (retElementArray.Count <= 0)
							{
								retElementArray.Add(ownerType);
							}
							// The scan stops at the first Attack entry, so later attack entries
							// never add elements.
							break;
						}
					}
					break;
			}

			// This is reached with an empty list for skills that are not attacks, and for attack
			// skills with no Attack content entry.
			if (retElementArray.Count <= 0)
			{
				retElementArray.Add(eElementType.None);
			}

			return retElementArray;
		}
	}
}
