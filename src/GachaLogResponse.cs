/*
 * Converts a MeigewwwParam into the latest gacha list result by passing it, with the dialog and
 * result-code options, to ResponseCommon.Func.
 */
using UnityEngine;
using System.Collections.Generic;

// GachaLog関連の返り値を管理.
public static class GachaLogResponse {
	// 直近ガチャリストを取得
	public static GachaLogResponseTypes.GetLatest GetLatest(Galvitia.MeigewwwParam param,
													ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
													List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		GachaLogResponseTypes.GetLatest gachaLogGetLatest = ResponseCommon.Func<GachaLogResponseTypes.GetLatest>(param, dialogType, acceptableResultCodes);
		return gachaLogGetLatest;
	}
}
