/*
 * Maps a MeigewwwParam to a typed character result, either the whole list or one character,
 * through ResponseCommon.Func.
 */
using UnityEngine;
using System.Collections.Generic;

// Character関連の返り値を管理.
public static class CharacterResponse {	
	// キャラクターの一覧を取得する
	public static CharacterResponseTypes.Getall Getall(	Galvitia.MeigewwwParam param,
															ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
															List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// The defaults, DialogType.None and a null code list, go to Func as they are; this method
		// adds no handling of its own.
		CharacterResponseTypes.Getall characterGetall = ResponseCommon.Func<CharacterResponseTypes.Getall>(param, dialogType, acceptableResultCodes);
		return characterGetall;
	}
	// キャラクター情報を取得する
	public static CharacterResponseTypes.Get Get(Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Returns whatever Func yields for the Get type, without checking it.
		CharacterResponseTypes.Get characterGet = ResponseCommon.Func<CharacterResponseTypes.Get>(param, dialogType, acceptableResultCodes);
		return characterGet;
	}
}
