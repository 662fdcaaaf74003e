/*
 * Turns a MeigewwwParam into the information list result via ResponseCommon.Func, passing the
 * dialog type and accepted codes through unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

// Information系のAPIレスポンスを管理.
public static class InformationResponse {
	// インフォメーションの一覧を取得.
	public static InformationResponseTypes.Getall Getall(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		InformationResponseTypes.Getall responseData = ResponseCommon.Func<InformationResponseTypes.Getall>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
}
