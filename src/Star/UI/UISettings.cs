/*
 * Filter and sort settings for list screens, stored in LocalSaveData lists. Each filter or sort
 * user type indexes one list entry. A filter category holds one flag per choice, and having no
 * flags set means "all". Setup must run first: it pads the saved lists to the enum Num counts and
 * then works on those same list objects, so every change goes into saveData.
 */
using System.Collections.Generic;

namespace Star.UI
{
	/// <summary>
	/// 一覧画面の絞り込みと並び替えの設定 (LocalSaveDataに保存される)
	/// </summary>
	public class UISettings
	{
		public enum eUsingType_Filter
		{
			CharaListView,
			WeaponList,
			WeaponEquip,
			SupportSelect,
			SupportTitle,
			Present,
			Recommend,
			Num,
		}

		public enum eUsingType_Sort
		{
			CharaListView,
			WeaponList,
			SupportSelect,
			Num,
		}

		public enum eFilterCategory
		{
			Class,
			Rare,
			Element,
			Title,
			TitleSelect,
			StatusPriority,
			PresentType,
			DeadLine,
			Num,
		}

		public enum eFilterFlag_PresentType
		{
			Chara,
			Weapon,
			Item,
			Gold,
			Etc,
			Num,
		}

		public enum eFilterFlag_PresentDeadLine
		{
			ExistDeadLine,
			NoDeadLine,
			Num,
		}

		public enum eSortValue_Chara
		{
			Hp,
			Atk,
			Mgc,
			Def,
			MDef,
			Spd,
			Cost,
		}

		public enum eSortValue_Support
		{
			HP,
			Atk,
			Mgc,
			Def,
			MDef,
			Spd,
			Cost,
		}

		public enum eSortValue_Weapon
		{
			Get,
			Level,
			Rare,
			HaveNum,
			Cost,
			Atk,
			Mgc,
			Def,
			MDef,
		}

		/// <summary>優先ステータスの数 (HP,攻撃,魔法,防御,魔防,素早さ)</summary>
		private const int STATUS_PRIORITY_NUM = 6;

		private List<LocalSaveData.UIFilterParam> m_FilterParams;
		private List<LocalSaveData.UISortParam> m_SortParams;

		/// <summary>保存データの設定を使う (無ければ作る)</summary>
		public void Setup(LocalSaveData saveData)
		{
			// A missing list is created here, so saveData is changed in place.
			if (saveData.UIFilterParams == null)
			{
				saveData.UIFilterParams = new List<LocalSaveData.UIFilterParam>();
			}
			// Padding lets every usingType index a save that has fewer entries; longer lists are
			// left as they are.
			while (saveData.UIFilterParams.Count < (int)eUsingType_Filter.Num)
			{
				saveData.UIFilterParams.Add(new LocalSaveData.UIFilterParam());
			}
			if (saveData.UISortParams == null)
			{
				saveData.UISortParams = new List<LocalSaveData.UISortParam>();
			}
			while (saveData.UISortParams.Count < (int)eUsingType_Sort.Num)
			{
				saveData.UISortParams.Add(new LocalSaveData.UISortParam());
			}
			m_FilterParams = saveData.UIFilterParams;
			m_SortParams = saveData.UISortParams;
		}

		private static int GetFlagNum(eFilterCategory category)
		{
			switch (category)
			{
				case eFilterCategory.Class: return (int)eClassType.MAX;
				case eFilterCategory.Rare: return (int)eRare.Num;
				case eFilterCategory.Element: return (int)eElementType.MAX;
				// The Title count comes from the converter, and TitleSelect has one slot more;
				// unlisted categories have 0 flags.
				case eFilterCategory.Title: return new eTitleTypeConverter().Setup().HowManyTitles();
				case eFilterCategory.TitleSelect: return new eTitleTypeConverter().Setup().HowManyTitles() + 1;
				case eFilterCategory.StatusPriority: return STATUS_PRIORITY_NUM;
				case eFilterCategory.PresentType: return (int)eFilterFlag_PresentType.Num;
				case eFilterCategory.DeadLine: return (int)eFilterFlag_PresentDeadLine.Num;
			}
			return 0;
		}

		/// <summary>カテゴリ内にひとつもフラグが無ければ「全て」が選ばれている</summary>
		private bool IsAll(eUsingType_Filter usingType, eFilterCategory category)
		{
			// For example, Rare with no stored flag returns true, so GetFilterFlagsWithAll gives
			// all true values and GetFilterFlags gives all false values.
			int num = GetFlagNum(category);
			for (int i = 0; i < num; i++)
			{
				if (m_FilterParams[(int)usingType].HasFlag((int)category, i))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>フラグが立っているか (「全て」なら常にtrue)</summary>
		public bool GetFilterFlagWithAll(eUsingType_Filter usingType, eFilterCategory category, int index)
		{
			// In the all case this returns true without looking at index.
			return IsAll(usingType, category) || m_FilterParams[(int)usingType].HasFlag((int)category, index);
		}

		/// <summary>カテゴリの全フラグ (「全て」なら全てtrue)</summary>
		public bool[] GetFilterFlagsWithAll(eUsingType_Filter usingType, eFilterCategory category)
		{
			bool[] flags = new bool[GetFlagNum(category)];
			bool isAll = IsAll(usingType, category);
			for (int i = 0; i < flags.Length; i++)
			{
				flags[i] = isAll || m_FilterParams[(int)usingType].HasFlag((int)category, i);
			}
			return flags;
		}

		/// <summary>保存されているフラグ (「全て」ならひとつも立っていない)</summary>
		public bool[] GetFilterFlags(eUsingType_Filter usingType, eFilterCategory category)
		{
			bool[] flags = new bool[GetFlagNum(category)];
			for (int i = 0; i < flags.Length; i++)
			{
				flags[i] = m_FilterParams[(int)usingType].HasFlag((int)category, i);
			}
			return flags;
		}

		/// <summary>カテゴリのフラグを置き換える (「全て」ならひとつも立てない)</summary>
		public void SetFilterFlags(eUsingType_Filter usingType, eFilterCategory category, bool isAll, bool[] flags)
		{
			for (int i = 0; i < GetFlagNum(category); i++)
			{
				// When isAll is true, flags is never read and may be null; otherwise it needs at
				// least GetFlagNum entries. Saving with isAll false and every flag false also
				// reads back as all.
				m_FilterParams[(int)usingType].SetFlag((int)category, i, !isAll && flags[i]);
			}
		}

		public void SetSortParam(eUsingType_Sort usingType, int value, int orderType)
		{
			// Values are stored as ushort, so value and orderType must fit 0..65535; -1 reads back
			// as 65535.
			m_SortParams[(int)usingType].m_Value = (ushort)value;
			m_SortParams[(int)usingType].m_OrderType = (ushort)orderType;
		}

		public int GetSortParamValue(eUsingType_Sort usingType)
		{
			return m_SortParams[(int)usingType].m_Value;
		}

		/// <summary>並び順の種類</summary>
		public int GetSortParamOrderType(eUsingType_Sort usingType)
		{
			return m_SortParams[(int)usingType].m_OrderType;
		}
	}
}
