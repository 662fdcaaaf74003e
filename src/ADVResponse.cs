/*
 * Turns a request's MeigewwwParam into the typed result for adding unread ADV entries, by handing
 * it to ResponseCommon.Func with the ADVResponseTypes.Add type.
 */
using UnityEngine;
using System.Collections.Generic;
// ADV系のAPIレスポンスを管理.
public static class ADVResponse {
	// 未読のADVの追加
	public static ADVResponseTypes.Add Add(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		ADVResponseTypes.Add responseData = ResponseCommon.Func<ADVResponseTypes.Add>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
}
