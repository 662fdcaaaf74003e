/*
 * Answers CharacterDataWrapperBase queries for a support character. Per-instance values come
 * straight from the wrapped data, while name type, class, element, rarity, cost, skill limits and
 * weapon details are looked up in the master tables on every call. Weapon getters check for an
 * equipped weapon first and return fixed defaults otherwise.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// UserSupportData を CharacterDataWrapperBase として見せる. 能力は表から引く.
	/// </summary>
	public class UserSupportDataWrapper : CharacterDataWrapperBaseExGen<UserSupportData>
	{
		public UserSupportDataWrapper(UserSupportData in_data) : base(eCharacterDataType.UserSupportData, in_data) { }

		private CharacterListDB_Param GetCharaListParam()
		{
			// Looked up fresh on each call. Nothing is cached, so several getters repeat the same
			// lookup.
			return SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(data.CharaID);
		}

		private bool IsEquipWeapon()
		{
			// -1 is the UserSupportData default, so an unset weapon counts as none.
			return data.WeaponID != -1;
		}

		private WeaponListDB_Param GetWeaponListParam()
		{
			return SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(data.WeaponID);
		}

		public override long GetMngId()
		{
			return data.MngID;
		}
		public override int GetCharaId()
		{
			return data.CharaID;
		}
		public override eCharaNamedType GetCharaNamedType()
		{
			return (eCharaNamedType)GetCharaListParam().m_NamedType;
		}
		public override eClassType GetClassType()
		{
			return (eClassType)GetCharaListParam().m_Class;
		}
		public override eElementType GetElementType()
		{
			return (eElementType)GetCharaListParam().m_Element;
		}
		public override eRare GetRarity()
		{
			return (eRare)GetCharaListParam().m_Rare;
		}
		public override int GetCost()
		{
			return GetCharaListParam().m_Cost;
		}
		public override int GetLv()
		{
			return data.Lv;
		}
		public override int GetMaxLv()
		{
			return data.MaxLv;
		}
		public override long GetExp()
		{
			return data.Exp;
		}
		public override int GetLimitBreak()
		{
			return data.LimitBreak;
		}
		public override int GetFriendship()
		{
			return data.FriendShip;
		}
		public override int GetFriendshipMax()
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			// Same chain as UserNamedData.FriendShipMax, starting from the name type found through
			// the character list.
			return dbMng.NamedFriendshipExpDB.GetFriendShipMax(dbMng.NamedListDB.GetParam(GetCharaNamedType()).m_FriendshipTableID);
		}
		public override long GetFriendshipExp()
		{
			// The support data carries no friendship experience, so this is always 0.
			return 0;
		}
		public override SkillLearnData GetUniqueSkillLearnData()
		{
			CharacterListDB_Param p = GetCharaListParam();
			// The skill level comes from the support data, and the maximum comes from the skill's
			// experience table.
			return new SkillLearnData(p.m_CharaSkillID, data.UniqueSkillLv, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillExpDB.GetMaxLv(p.m_CharaSkillExpTableID), 0, p.m_CharaSkillExpTableID, true);
		}
		public override List<SkillLearnData> GetClassSkillLearnDatas()
		{
			CharacterListDB_Param p = GetCharaListParam();
			List<SkillLearnData> list = new List<SkillLearnData>();
			for (int i = 0; i < p.m_ClassSkillIDs.Length; i++)
			{
				// Levels missing from ClassSkillLvs default to 1: three class skills with [4, 2]
				// give 4, 2, 1.
				int lv = (data.ClassSkillLvs != null && i < data.ClassSkillLvs.Length) ? data.ClassSkillLvs[i] : 1;
				// m_ClassSkillExpTableIDs is indexed with the same i, so it needs at least as many
				// entries as m_ClassSkillIDs.
				list.Add(new SkillLearnData(p.m_ClassSkillIDs[i], lv, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillExpDB.GetMaxLv(p.m_ClassSkillExpTableIDs[i]), 0, p.m_ClassSkillExpTableIDs[i], true));
			}
			return list;
		}

		// 武器. 未装備なら -1 (レベル系は1).
		public int GetWeaponId()
		{
			// This and GetWeaponIdNaked both return the raw ID, -1 included.
			return data.WeaponID;
		}
		public int GetWeaponIdNaked()
		{
			return data.WeaponID;
		}
		public int GetWeaponLv()
		{
			// When no weapon is equipped, these getters return 1 or -1 without touching
			// WeaponListDB, so no lookup with ID -1 ever happens.
			return IsEquipWeapon() ? data.WeaponLv : 1;
		}
		public int GetWeaponMaxLv()
		{
			return IsEquipWeapon() ? GetWeaponListParam().m_LimitLv : 1;
		}
		public long GetWeaponExp()
		{
			return 0;
		}
		public int GetWeaponSkillID()
		{
			return IsEquipWeapon() ? GetWeaponListParam().m_SkillID : -1;
		}
		public int GetWeaponSkillLv()
		{
			return IsEquipWeapon() ? data.WeaponSkillLv : 1;
		}
		public int GetWeaponSkillMaxLv()
		{
			return IsEquipWeapon() ? SingletonMonoBehaviour<GameSystem>.Inst.DbMng.SkillExpDB.GetMaxLv(GetWeaponListParam().m_SkillExpTableID) : 1;
		}
		public sbyte GetWeaponSkillExpTableID()
		{
			return IsEquipWeapon() ? GetWeaponListParam().m_SkillExpTableID : (sbyte)-1;
		}
	}
}
