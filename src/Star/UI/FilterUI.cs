/*
 * Filter screen. For the chosen usage type it creates one cell per category listed in CATEGORIES,
 * loads each cell from the current UISettings flags, and on decide writes every cell back in the
 * same order. Cells and the category row are matched by position, so m_Cells[i] belongs to
 * CATEGORIES[usingType][i]. Button labels are built per category to line up with the flag array
 * indexes.
 */
using System.Collections.Generic;
using Star.UI.Filter;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 絞り込み画面. 決定で呼び出し元の処理を実行して閉じる.
	/// </summary>
	public class FilterUI : FilterSortUIBase<UISettings.eUsingType_Filter>
	{
		/// <summary>使う画面ごとの項目 (eUsingType_Filter順, 読む側と同じ)</summary>
		private static readonly UISettings.eFilterCategory[][] CATEGORIES =
		{
			new[] { UISettings.eFilterCategory.Class, UISettings.eFilterCategory.Rare, UISettings.eFilterCategory.Element, UISettings.eFilterCategory.Title },
			new[] { UISettings.eFilterCategory.Class, UISettings.eFilterCategory.Rare },
			new[] { UISettings.eFilterCategory.Rare },
			new[] { UISettings.eFilterCategory.Class, UISettings.eFilterCategory.Rare, UISettings.eFilterCategory.Element },
			new[] { UISettings.eFilterCategory.TitleSelect },
			new[] { UISettings.eFilterCategory.PresentType, UISettings.eFilterCategory.DeadLine },
			new[] { UISettings.eFilterCategory.Class, UISettings.eFilterCategory.Rare, UISettings.eFilterCategory.Element, UISettings.eFilterCategory.Title, UISettings.eFilterCategory.StatusPriority },
		};

		[SerializeField]
		private FilterTypeCell m_CellPrefab;

		[SerializeField]
		private RectTransform m_CellParent;

		/// <summary>
		/// Kept so ApplyItems writes to the same usage type the cells were built for.
		/// </summary>
		private UISettings.eUsingType_Filter m_UsingType;
		/// <summary>
		/// Filled in SetupItems in category order; a cell's index is its category's position in the
		/// usage type's row.
		/// </summary>
		private List<FilterTypeCell> m_Cells = new List<FilterTypeCell>();

		protected override void SetupItems(UISettings.eUsingType_Filter usingType)
		{
			m_UsingType = usingType;
			UISettings settings = SingletonMonoBehaviour<GameSystem>.Inst.UISettings;
			// The usage type value is the row index into CATEGORIES, so the enum order must match
			// the table; for example, the second usage type gets Class and Rare cells.
			foreach (UISettings.eFilterCategory category in CATEGORIES[(int)usingType])
			{
				FilterTypeCell cell = Instantiate(m_CellPrefab, m_CellParent, false);
				// 称号選択と優先ステータスは一つだけ選ぶ. ほかは「全て」か一つ.
				bool isOne = category == UISettings.eFilterCategory.TitleSelect || category == UISettings.eFilterCategory.StatusPriority;
				// The stored flag array sets how many buttons the cell gets.
				bool[] flags = settings.GetFilterFlags(usingType, category);
				// The button count passed is the flag count, so label i and flag i refer to the
				// same choice.
				cell.Setup(isOne ? FilterWindow.eCellMode.Filter : FilterWindow.eCellMode.FilterSingleSelect, GetTitle(category), GetButtonNames(category, flags.Length), false);
				// The first argument is true only when no flag is set (IndexOf returns -1), for
				// example {false,false,false}; a single true flag makes it false.
				cell.SetForceApply(System.Array.IndexOf(flags, true) < 0, flags);
				m_Cells.Add(cell);
			}
		}

		protected override void ApplyItems()
		{
			UISettings settings = SingletonMonoBehaviour<GameSystem>.Inst.UISettings;
			for (int i = 0; i < m_Cells.Count; i++)
			{
				// Depends on m_Cells and the category row having the same order and length; writes
				// both the all state and the per-button flags for each category.
				settings.SetFilterFlags(m_UsingType, CATEGORIES[(int)m_UsingType][i], m_Cells[i].GetFilterFlagAll(), m_Cells[i].GetFilterFlags());
			}
		}

		/// <summary>
		/// Maps each category to its heading text; categories not listed, DeadLine among them, get
		/// FilterDeadline.
		/// </summary>
		private static eText_CommonDB GetTitle(UISettings.eFilterCategory category)
		{
			switch (category)
			{
				case UISettings.eFilterCategory.Class: return eText_CommonDB.Class;
				case UISettings.eFilterCategory.Rare: return eText_CommonDB.Rare;
				case UISettings.eFilterCategory.Element: return eText_CommonDB.Element;
				case UISettings.eFilterCategory.Title: return eText_CommonDB.ContentTitle;
				case UISettings.eFilterCategory.TitleSelect: return eText_CommonDB.FilterTitleSelectTitle;
				case UISettings.eFilterCategory.StatusPriority: return eText_CommonDB.RecommendStatusPriority;
				case UISettings.eFilterCategory.PresentType: return eText_CommonDB.FilterPresentType;
				default: return eText_CommonDB.FilterDeadline;
			}
		}

		/// <summary>
		/// ボタンの名前. フラグの並び (読む側の添字) と同じ順.
		/// </summary>
		private static string[] GetButtonNames(UISettings.eFilterCategory category, int num)
		{
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			List<string> names = new List<string>();
			switch (category)
			{
				case UISettings.eFilterCategory.Class:
					// Labels come from consecutive text IDs starting at ClassFighter, so those
					// entries must be contiguous and in flag order.
					for (int i = 0; i < num; i++) { names.Add(dbMng.GetTextCommon(eText_CommonDB.ClassFighter + i)); }
					break;
				case UISettings.eFilterCategory.Rare:
					// Rarity i gets i+1 stars, so num 5 gives labels from ★ up to ★★★★★.
					for (int i = 0; i < num; i++) { names.Add(new string('★', i + 1)); }
					break;
				case UISettings.eFilterCategory.Element:
					// Same consecutive text ID pattern, starting at ElementFire.
					for (int i = 0; i < num; i++) { names.Add(dbMng.GetTextCommon(eText_CommonDB.ElementFire + i)); }
					break;
				case UISettings.eFilterCategory.TitleSelect:
					// The random option takes index 0 and the ordered titles follow from index 1,
					// so title flag i+1 is title i.
					names.Add(dbMng.GetTextCommon(eText_CommonDB.FilterRandom));
					// Here and in Title, num is ignored and the label count comes from the title
					// converter, so it has to agree with the stored flag count.
					names.AddRange(new eTitleTypeConverter().Setup().GetOrderTitles());
					break;
				case UISettings.eFilterCategory.Title:
					names.AddRange(new eTitleTypeConverter().Setup().GetOrderTitles());
					break;
				case UISettings.eFilterCategory.StatusPriority:
					// Consecutive text IDs starting at StatusHp.
					for (int i = 0; i < num; i++) { names.Add(dbMng.GetTextCommon(eText_CommonDB.StatusHp + i)); }
					break;
				case UISettings.eFilterCategory.PresentType:
					// Five fixed labels whatever num is; their order is the flag order.
					names.Add(dbMng.GetTextCommon(eText_CommonDB.CommonType_Character));
					names.Add(dbMng.GetTextCommon(eText_CommonDB.CommonType_Weapon));
					names.Add(dbMng.GetTextCommon(eText_CommonDB.CommonType_Item));
					names.Add(dbMng.GetTextCommon(eText_CommonDB.CommonType_Gold));
					names.Add(dbMng.GetTextCommon(eText_CommonDB.CommonEtc));
					break;
				case UISettings.eFilterCategory.DeadLine:
					// Two fixed labels: flag 0 has a deadline, flag 1 has none.
					names.Add(dbMng.GetTextCommon(eText_CommonDB.PresentFilterExistDeadLine));
					names.Add(dbMng.GetTextCommon(eText_CommonDB.PresentFilterNotExistDeadLine));
					break;
			}
			return names.ToArray();
		}
	}
}
