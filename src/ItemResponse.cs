/*
 * Gives typed item results, the full list or a single item, by forwarding each call to
 * ResponseCommon.Func with the matching ItemResponseTypes type.
 */
using UnityEngine;
using System.Collections.Generic;

// アイテム情報系のAPI
public static class ItemResponse {
	// アイテム一覧を取得する
	public static ItemResponseTypes.Getall Getall(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		ItemResponseTypes.Getall itemGetall = ResponseCommon.Func<ItemResponseTypes.Getall>(param, dialogType, acceptableResultCodes);
		return itemGetall;
	}
	/// <summary>
	/// Single-item result; which item is fetched is set in param, and this method reads none of it.
	/// </summary>
	public static ItemResponseTypes.Get Get(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		ItemResponseTypes.Get itemGetall = ResponseCommon.Func<ItemResponseTypes.Get>(param, dialogType, acceptableResultCodes);
		return itemGetall;
	}


}
