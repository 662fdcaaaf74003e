/*
 * Gives typed results for the gacha endpoints: the full gacha list, a normal draw, a step-up draw
 * and the box contents. Each method forwards its three arguments unchanged to ResponseCommon.Func
 * and differs only in the GachaResponseTypes type it asks for.
 */
using UnityEngine;
using System.Collections.Generic;

// Gacha関連の返り値を管理.
public static class GachaResponse {
	// すべてのガチャ情報を取得.
	public static GachaResponseTypes.GetAll GetAll(	Galvitia.MeigewwwParam param,
															ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
															List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// All gacha info, returned exactly as Func produced it.
		GachaResponseTypes.GetAll gachaGetAll = ResponseCommon.Func<GachaResponseTypes.GetAll>(param, dialogType, acceptableResultCodes);
		return gachaGetAll;
	}
	// 指定ガチャ実行.
	public static GachaResponseTypes.Draw Draw(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Draw result; the chosen gacha is identified inside param, not by this method.
		GachaResponseTypes.Draw gachaDraw = ResponseCommon.Func<GachaResponseTypes.Draw>(param, dialogType, acceptableResultCodes);
		return gachaDraw;
	}
	// ステップアップガチャ宝箱ガチャ実行.
	public static GachaResponseTypes.Stepdraw Stepdraw(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// The step-up draw result is typed separately as Stepdraw, apart from Draw, though the
		// forwarding is the same.
		GachaResponseTypes.Stepdraw gachaStepdraw = ResponseCommon.Func<GachaResponseTypes.Stepdraw>(param, dialogType, acceptableResultCodes);
		return gachaStepdraw;
	}
	// GetBoxの返り値を取得.
	public static GachaResponseTypes.GetBox GetBox(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Box result, typed as GetBox.
		GachaResponseTypes.GetBox gachaGetbox = ResponseCommon.Func<GachaResponseTypes.GetBox>(param, dialogType, acceptableResultCodes);
		return gachaGetbox;
	}
}
