/*
 * Wraps the friend feature's server replies: proposing, accepting, refusing, cancelling, ending,
 * searching and listing. Each method hands param, dialogType and acceptableResultCodes straight to
 * ResponseCommon.Func with its own FriendResponseTypes type and returns that result unchanged. The
 * one rule a caller must keep is to call the method that matches the request behind param.
 */
using UnityEngine;

using System.Collections.Generic;


/// <summary>
/// Static and without fields, so the wrappers share no state and may be called in any order.
/// </summary>
public static class FriendResponse {
    // フレンド申請
    public static FriendResponseTypes.Propose Propose(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Proposal result; dialogType defaults to None unless the caller passes another value.
		FriendResponseTypes.Propose responseData = ResponseCommon.Func<FriendResponseTypes.Propose>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
    // フレンド許諾
    public static FriendResponseTypes.Accept Accept(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Acceptance result, typed as FriendResponseTypes.Accept.
		FriendResponseTypes.Accept responseData = ResponseCommon.Func<FriendResponseTypes.Accept>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
    // フレンド拒否
    public static FriendResponseTypes.Refuse Refuse(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Refusal uses the same forwarding with the Refuse type.
		FriendResponseTypes.Refuse responseData = ResponseCommon.Func<FriendResponseTypes.Refuse>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
    // フレンド申請取り消し
    public static FriendResponseTypes.Cancel Cancel(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Withdrawing a pending proposal; Func's result is returned without inspection.
		FriendResponseTypes.Cancel responseData = ResponseCommon.Func<FriendResponseTypes.Cancel>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
    // フレンド解消
    public static FriendResponseTypes.Terminate Terminate(	Galvitia.MeigewwwParam param,
															ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
															List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Ending a friendship; a null code list is forwarded as given.
		FriendResponseTypes.Terminate responseData = ResponseCommon.Func<FriendResponseTypes.Terminate>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
    // フレンド検索
    public static FriendResponseTypes.Search Search(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Search result; the search terms travel in param and are not read here.
		FriendResponseTypes.Search responseData = ResponseCommon.Func<FriendResponseTypes.Search>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
    // フレンド一覧取得
    public static FriendResponseTypes.GetAll GetAll(	Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Friend list result, typed as GetAll.
		FriendResponseTypes.GetAll responseData = ResponseCommon.Func<FriendResponseTypes.GetAll>(param, dialogType, acceptableResultCodes);
		return responseData;
	}
}
