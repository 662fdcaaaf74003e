/*
 * Builds two single-choice cells, one for the sort value and one for ascending or descending
 * order, from the saved sort settings of the calling screen. SetupItems picks the value names by
 * the using type and preselects the stored choices. ApplyItems reads back the chosen index of each
 * cell and stores both in the UI settings.
 */
using Star.UI.Filter;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 並び替え画面. 決定で呼び出し元の処理を実行して閉じる.
	/// </summary>
	public class SortUI : FilterSortUIBase<UISettings.eUsingType_Sort>
	{
		/// <summary>使う画面ごとの並び替えの値の名前 (eSortValue_Chara, eSortValue_Weapon, eSortValue_Support の順)</summary>
		private static readonly eText_CommonDB[][] VALUE_NAMES =
		{
			new[] { eText_CommonDB.SortOrderHp, eText_CommonDB.SortOrderAtk, eText_CommonDB.SortOrderMgc, eText_CommonDB.SortOrderDef, eText_CommonDB.SortOrderMDef, eText_CommonDB.SortOrderSpd, eText_CommonDB.SortOrderCost },
			new[] { eText_CommonDB.SortOrderGetTime, eText_CommonDB.SortOrderLv, eText_CommonDB.SortOrderRare, eText_CommonDB.SortOrderHaveNum, eText_CommonDB.SortOrderCost, eText_CommonDB.SortOrderAtk, eText_CommonDB.SortOrderMgc, eText_CommonDB.SortOrderDef, eText_CommonDB.SortOrderMDef },
			new[] { eText_CommonDB.SortOrderHp, eText_CommonDB.SortOrderAtk, eText_CommonDB.SortOrderMgc, eText_CommonDB.SortOrderDef, eText_CommonDB.SortOrderMDef, eText_CommonDB.SortOrderSpd, eText_CommonDB.SortOrderCost },
		};

		/// <summary>並び順の名前 (m_OrderType 0, 1)</summary>
		private static readonly eText_CommonDB[] ORDER_NAMES = { eText_CommonDB.SortOrderASC, eText_CommonDB.SortOrderDESC };

		[SerializeField]
		private FilterTypeCell m_CellPrefab;

		[SerializeField]
		private RectTransform m_CellParent;

		private UISettings.eUsingType_Sort m_UsingType;
		private FilterTypeCell m_ValueCell;
		private FilterTypeCell m_OrderCell;

		protected override void SetupItems(UISettings.eUsingType_Sort usingType)
		{
			m_UsingType = usingType;
			UISettings settings = SingletonMonoBehaviour<GameSystem>.Inst.UISettings;
			// The using type indexes VALUE_NAMES directly, so its enum order must match the
			// table's rows; for example, type 1 gets the nine weapon names.
			m_ValueCell = CreateCell(VALUE_NAMES[(int)usingType], settings.GetSortParamValue(usingType));
			m_OrderCell = CreateCell(ORDER_NAMES, settings.GetSortParamOrderType(usingType));
		}

		/// <summary>
		/// 一つだけ選ぶ項目を作り, 今の値を選んでおく.
		/// </summary>
		private FilterTypeCell CreateCell(eText_CommonDB[] names, int current)
		{
			string[] texts = new string[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				texts[i] = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(names[i]);
			}
			FilterTypeCell cell = Instantiate(m_CellPrefab, m_CellParent, false);
			cell.Setup(FilterWindow.eCellMode.Filter, eText_CommonDB.CommonSort, texts, false);
			// This preselects the index stored in settings; for example, 1 picks DESC in the order
			// cell.
			cell.Choice(current);
			return cell;
		}

		protected override void ApplyItems()
		{
			// The first set flag gives the chosen index; with no flag set, IndexOf returns -1, and
			// that value is stored.
			int value = System.Array.IndexOf(m_ValueCell.GetFilterFlags(), true);
			int orderType = System.Array.IndexOf(m_OrderCell.GetFilterFlags(), true);
			SingletonMonoBehaviour<GameSystem>.Inst.UISettings.SetSortParam(m_UsingType, value, orderType);
		}
	}
}
