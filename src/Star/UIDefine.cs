/*
 * Shared UI constants: sort orders indexed by eSortOrderTypeID, a multiply color for unavailable
 * items, and the display order of elements that UIUtility uses for its index conversions.
 */
using UnityEngine;

// PartyEditPartyCharaPanelCharacterInformation.cs が using で名指す.
namespace UIDefines
{
}

namespace Star
{
	public static class UIDefine
	{
		/// <summary>
		/// SORT_ORDER の添字. Inherited は親の FixSortOrder に従う印で、添字にはならない.
		/// </summary>
		public enum eSortOrderTypeID
		{
			BackGround_Low,
			BackGround_OverlayUI0,
			UI,
			BackGround_OverlayUI1,
			BackGround_OverlayUI2,
			Inherited,
		}

		/// <summary>
		/// For example, UI is index 2 and gives order 10, and BackGround_OverlayUI2 gives 200.
		/// </summary>
		public static readonly int[] SORT_ORDER = { 0, 5, 10, 100, 200 };

		// 実行できない項目に乗算する色.
		public static readonly Color CANT_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

		// 画面に並べる属性の順.
		public static readonly eElementType[] ELEMENT_SORT =
		{
			eElementType.Fire,
			eElementType.Water,
			eElementType.Earth,
			eElementType.Wind,
			eElementType.Moon,
			eElementType.Sun,
		};
	}
}
