/*
 * Turns a request's MeigewwwParam into typed results for the health check and the version lookup.
 * Both methods pass their three arguments unchanged to ResponseCommon.Func and differ only in the
 * type argument.
 */
using UnityEngine;
using System.Collections.Generic;

// AppResponse関連の返り値を管理.
public static class AppResponse {
	// 生存確認.
	public static AppResponseTypes.Health Health(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		AppResponseTypes.Health responseData = ResponseCommon.Func<AppResponseTypes.Health>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
	// appのバージョン取得API.
	public static AppResponseTypes.Versionget Versionget(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Picking the wrapper that matches the request is up to the caller; nothing here checks
		// that param came from the version request.
		AppResponseTypes.Versionget responseData = ResponseCommon.Func<AppResponseTypes.Versionget>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
}
