/*
 * Gives typed results for missions: the list in progress, setting one, completing one and
 * refreshing the list with its progress. Each method passes param, dialogType and
 * acceptableResultCodes unchanged to ResponseCommon.Func and returns what it gives, so the class
 * keeps no state between calls.
 */
using UnityEngine;
using System.Collections.Generic;

// MISSION系
public static class MISSIONResponse {
	// 進行中ミッション一覧取得
	public static MISSIONResponseTypes.GetAll GetAll(	Galvitia.MeigewwwParam param,
															ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
															List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// In-progress list, typed as GetAll.
		MISSIONResponseTypes.GetAll missionGetAll = ResponseCommon.Func<MISSIONResponseTypes.GetAll>(param, dialogType, acceptableResultCodes);
		return missionGetAll;
	}
	// 進行中ミッションセット
	public static MISSIONResponseTypes.Set Set(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Result of setting a mission in progress; the mission is named in param.
		MISSIONResponseTypes.Set missionSet = ResponseCommon.Func<MISSIONResponseTypes.Set>(param, dialogType, acceptableResultCodes);
		return missionSet;
	}
	// ミッションコンプリート
	public static MISSIONResponseTypes.Complete Complete(	Galvitia.MeigewwwParam param,
															ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
															List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Completion result; Func's return, null or not, goes back as is.
		MISSIONResponseTypes.Complete missionComplete = ResponseCommon.Func<MISSIONResponseTypes.Complete>(param, dialogType, acceptableResultCodes);
		return missionComplete;
	}
	// ミッション一覧・達成状況取得/再構築.
	public static MISSIONResponseTypes.Refresh Refresh(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Refresh covers both fetching and rebuilding; this wrapper does not choose between them
		// and only requests the Refresh type.
		MISSIONResponseTypes.Refresh missionRefresh = ResponseCommon.Func<MISSIONResponseTypes.Refresh>(param, dialogType, acceptableResultCodes);
		return missionRefresh;
	}
}
