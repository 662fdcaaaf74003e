/*
 * Gives typed master orb results, the full list or one entry, through ResponseCommon.Func with the
 * arguments passed on unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

// マスタオーブ情報系のAPI
public static class MasterOrbResponse {
	// マスタオーブ一覧を取得する
	public static MasterOrbResponseTypes.Getall Getall(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		MasterOrbResponseTypes.Getall masterOrbGetall = ResponseCommon.Func<MasterOrbResponseTypes.Getall>(param, dialogType, acceptableResultCodes);
		return masterOrbGetall;
	}
	/// <summary>
	/// Single-entry result typed as MasterOrbResponseTypes.Get; the entry to fetch is set in param,
	/// not here.
	/// </summary>
	public static MasterOrbResponseTypes.Get Get(
		Galvitia.MeigewwwParam param,
		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		MasterOrbResponseTypes.Get masterOrbGetall = ResponseCommon.Func<MasterOrbResponseTypes.Get>(param, dialogType, acceptableResultCodes);
		return masterOrbGetall;
	}


}
