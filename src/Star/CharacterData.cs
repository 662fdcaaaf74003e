/*
 * Exposes a character's stats, experience, friendship and skills through one abstract surface, so
 * callers need not know where the data is stored. The base class fixes a type tag at construction.
 * It derives title, current experience, skill levels and level-only stats from its own abstract
 * getters through GameSystem databases and EditUtility. The generic layer stores the wrapped
 * object. The user layer reads every getter from a UserCharacterData's Param, except friendship,
 * which it looks up in the user's named data by the character's named type. The user layer also
 * returns the stored stats directly instead of recomputing them from level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	public abstract class CharacterDataWrapperBase
	{
		/// <summary>
		/// Set only by the constructor and read back through GetCharacterDataType; nothing shown
		/// changes it.
		/// </summary>
		protected eCharacterDataType m_CharacterDataType;


		/*-----------------------------------*/
		//	abstract
		/*-----------------------------------*/
		public abstract long GetMngId();
		public abstract int GetCharaId();
		public abstract eCharaNamedType GetCharaNamedType();
		public abstract eClassType GetClassType();
		public abstract eElementType GetElementType();
		public abstract eRare GetRarity();
		public abstract int GetCost();
		public abstract int GetLv();
		public abstract int GetMaxLv();
		public abstract long GetExp();
		public abstract int GetLimitBreak();
		public abstract int GetFriendship();
		public abstract int GetFriendshipMax();
		public abstract long GetFriendshipExp();
		public abstract SkillLearnData GetUniqueSkillLearnData();
		public abstract List<SkillLearnData> GetClassSkillLearnDatas();



		protected CharacterDataWrapperBase(eCharacterDataType characterDataType)
		{
			m_CharacterDataType = characterDataType;
		}

		public eCharacterDataType GetCharacterDataType()
		{
			return m_CharacterDataType;
		}

		public virtual eTitleType GetCharaTitleType()
		{
			return SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB.GetTitleType(GetCharaNamedType());
		}

		public virtual long GetNowExp()
		{
			return EditUtility.GetCharaNowExp(GetLv(), GetExp());
		}

		public virtual long GetNowMaxExp()
		{
			return EditUtility.GetCharaNextMaxExp(GetLv());
		}

		public virtual int GetUniqueSkillLv()
		{
			// A character with no unique skill learn data reports level 1 and max level 1, through
			// the null fallbacks in GetSkillLevel and GetSkillMaxLevel.
			return GetSkillLevel(GetUniqueSkillLearnData());
		}
		public virtual int GetUniqueSkillMaxLv()
		{
			return GetSkillMaxLevel(GetUniqueSkillLearnData());
		}

		public virtual int GetClassSkillsCount()
		{
			var datas = GetClassSkillLearnDatas();
			// A missing list counts as zero skills, while GetClassSkillLevels returns null for the
			// same case.
			if (datas == null)
			{
				return 0;
			}
			return datas.Count;
		}
		public SkillLearnData GetClassSkillLearnData(int index)
		{
			var datas = GetClassSkillLearnDatas();
			// Any index outside the list, or a null list, yields null; GetClassSkillLevel turns
			// that into level 1, so with two skills index 2 reports level 1 rather than throwing.
			if (datas == null || index < 0 || datas.Count <= index)
			{
				return null;
			}

			return datas[index];
		}

		public virtual int[] GetClassSkillLevels()
		{
			var datas = GetClassSkillLearnDatas();
			if (datas == null)
			{
				return null;
			}

			// One entry per learn data in list order, each null entry becoming 1.
			var levels = new int[datas.Count];
			for (int i = 0; i < datas.Count; ++i)
			{
				levels[i] = GetSkillLevel(datas[i]);
			}

			return levels;
		}

		public virtual int GetClassSkillLevel(int index)
		{
			return GetSkillLevel(GetClassSkillLearnData(index));
		}
		protected int GetSkillLevel(SkillLearnData sld)
		{
			if (sld == null)
			{
				return 1;
			}
			return sld.SkillLv;
		}
		protected int GetSkillMaxLevel(SkillLearnData sld)
		{
			if (sld == null)
			{
				return 1;
			}
			return sld.SkillMaxLv;
		}

		public virtual EditUtility.OutputCharaParam GetCharaParamLvOnly()
		{
			// Each LvOnly getter below calls this afresh and keeps one field, so reading all seven
			// stats computes the parameter set seven times.
			return EditUtility.CalcCharaParamLevelOnly(GetCharaId(), GetLv());
		}

		public virtual int GetHpLvOnly()
		{
			return GetCharaParamLvOnly().Hp;
		}

		public virtual int GetAtkLvOnly()
		{
			return GetCharaParamLvOnly().Atk;
		}

		public virtual int GetDefLvOnly()
		{
			return GetCharaParamLvOnly().Def;
		}

		public virtual int GetMDefLvOnly()
		{
			return GetCharaParamLvOnly().MDef;
		}

		public virtual int GetMgcLvOnly()
		{
			return GetCharaParamLvOnly().Mgc;
		}

		public virtual int GetSpdLvOnly()
		{
			return GetCharaParamLvOnly().Spd;
		}

		public virtual int GetLuckLvOnly()
		{
			return GetCharaParamLvOnly().Luck;
		}
		public void Assert()
		{
		}
	}

	/// <summary>
	/// 生成時にデータを入れる事を想定したラッパー
	/// </summary>
	/// <typeparam name="DataType">data のジェネリック型</typeparam>
	public abstract class CharacterDataWrapperBaseExGen<DataType> : CharacterDataWrapperBase
	{
		protected DataType data;

		protected CharacterDataWrapperBaseExGen(eCharacterDataType characterDataType, DataType in_data) : base(characterDataType)
		{
			data = in_data;
		}

		public DataType GetData()
		{
			return data;
		}
	}


	/// <summary>
	/// Every getter dereferences data and data.Param without a check, so the wrapped object must be
	/// non-null.
	/// </summary>
	public abstract class UserCharacterDataWrapperBase : CharacterDataWrapperBaseExGen<UserCharacterData>
	{
		public UserCharacterDataWrapperBase(eCharacterDataType characterDataType, UserCharacterData in_data) : base(characterDataType, in_data) { }
		
		public override long GetMngId()
		{
			return data.MngID;
		}
		public override int GetCharaId()
		{
			return data.Param.CharaID;
		}
		public override eCharaNamedType GetCharaNamedType()
		{
			return data.Param.NamedType;
		}
		public override eClassType GetClassType()
		{
			return data.Param.ClassType;
		}
		public override eElementType GetElementType()
		{
			return data.Param.ElementType;
		}
		public override eRare GetRarity()
		{
			return data.Param.RareType;
		}
		public override int GetCost()
		{
			return data.Param.Cost;
		}
		public override int GetLv()
		{
			return data.Param.Lv;
		}
		public override int GetMaxLv()
		{
			return data.Param.MaxLv;
		}
		public override long GetExp()
		{
			return data.Param.Exp;
		}
		public override int GetLimitBreak()
		{
			return data.Param.LimitBreak;
		}

		public override int GetFriendship()
		{
			// Each friendship getter fetches the named data from the GameSystem singleton on every
			// call, keyed by GetCharaNamedType.
			return GetUserNamedData().FriendShip;
		}

		public override int GetFriendshipMax()
		{
			return GetUserNamedData().FriendShipMax;
		}

		public override long GetFriendshipExp()
		{
			return GetUserNamedData().FriendShipExp;
		}
		public override SkillLearnData GetUniqueSkillLearnData()
		{
			return data.Param.UniqueSkillLearnData;
		}

		public override List<SkillLearnData> GetClassSkillLearnDatas()
		{
			return data.Param.ClassSkillLearnDatas;
		}

		/// <summary>
		/// レベルに依存した値を返す
		/// 
		/// キャラクターデータでは常に引数なしの値を返す。
		/// </summary>
		public override int GetHpLvOnly()
		{
			// Returns the value already held in Param instead of calling GetCharaParamLvOnly, so
			// these seven overrides never run the base class's level-only calculation.
			return data.Param.Hp;
		}
		public override int GetAtkLvOnly()
		{
			return data.Param.Atk;
		}
		public override int GetDefLvOnly()
		{
			return data.Param.Def;
		}
		public override int GetMDefLvOnly()
		{
			return data.Param.MDef;
		}
		public override int GetMgcLvOnly()
		{
			return data.Param.Mgc;
		}
		public override int GetSpdLvOnly()
		{
			return data.Param.Spd;
		}
		public override int GetLuckLvOnly()
		{
			return data.Param.Luck;
		}

		public UserNamedData GetUserNamedData()
		{
			return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserNamedData(GetCharaNamedType());
		}

	}
	
	public class UserCharacterDataWrapper : UserCharacterDataWrapperBase
	{
		/// <summary>
		/// Fixes the type tag to UserCharacterData, so callers of this wrapper cannot choose
		/// another.
		/// </summary>
		public UserCharacterDataWrapper(UserCharacterData in_data) : base(eCharacterDataType.UserCharacterData, in_data) { }
	}
}
