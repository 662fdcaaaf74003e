/*
 * Yields typed results for item trading, the recipe list of needed items and the result of a
 * trade, each through ResponseCommon.Func with unchanged arguments.
 */
using UnityEngine;
using System.Collections.Generic;

// アイテム交換関連
public static class ItemTradeResponse {
	// 必要アイテム一覧を取得する
	public static ItemTradeResponseTypes.Getrecipe Getrecipe(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		ItemTradeResponseTypes.Getrecipe itemTradeGetrecipe = ResponseCommon.Func<ItemTradeResponseTypes.Getrecipe>(param, dialogType, acceptableResultCodes);
		return itemTradeGetrecipe;
	}
	// 指定したItemTradeのIdを使ってアイテムを交換し、交換したアイテムを返す
	public static ItemTradeResponseTypes.Trade Trade(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// The trade id travels in param; this method only chooses the Trade type for Func.
		ItemTradeResponseTypes.Trade itemTradeTrade = ResponseCommon.Func<ItemTradeResponseTypes.Trade>(param, dialogType, acceptableResultCodes);
		return itemTradeTrade;
	}
}
