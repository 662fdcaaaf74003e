/*
 * Gives each party and deck operation its own typed accessor over one shared step: each method
 * forwards param, dialogType and acceptableResultCodes unchanged to ResponseCommon.Func and
 * returns its result as is. The type argument, taken from FieldPartyMemberResponseTypes, is the
 * only thing that differs between the methods. The class holds no state, so calls can come in any
 * order. The caller must pick the method whose type matches the request that produced param, since
 * nothing here compares them.
 */
using UnityEngine;

using System.Collections.Generic;

// ResponseCommon.Funcで返された値を各リクエスト用のデータとして返す
public static class FieldPartyMemberResponse {	
	// パーティにメンバーを登録する
	public static FieldPartyMemberResponseTypes.Add Add(Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Single-member add: the result type is FieldPartyMemberResponseTypes.Add, so param should
		// come from the matching single add request.
		FieldPartyMemberResponseTypes.Add fieldAdd = ResponseCommon.Func<FieldPartyMemberResponseTypes.Add>(param, dialogType, acceptableResultCodes);
		return fieldAdd;
	}
	// パーティに複数メンバーを登録する
	public static FieldPartyMemberResponseTypes.AddAll AddAll(	Galvitia.MeigewwwParam param,
																	ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
																	List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Same forwarding as Add; only the result type changes to AddAll for the several-members
		// case.
		FieldPartyMemberResponseTypes.AddAll fieldAddAll = ResponseCommon.Func<FieldPartyMemberResponseTypes.AddAll>(param, dialogType, acceptableResultCodes);
		return fieldAddAll;
	}
	// 現在のパーティを取得する
	public static FieldPartyMemberResponseTypes.Get Get(Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Reads the current party; the default DialogType.None is passed through rather than
		// replaced.
		FieldPartyMemberResponseTypes.Get fieldGet = ResponseCommon.Func<FieldPartyMemberResponseTypes.Get>(param, dialogType, acceptableResultCodes);
		return fieldGet;
	}
	// デッキの内容を全て取得する
	public static FieldPartyMemberResponseTypes.GetAll GetAll(	Galvitia.MeigewwwParam param,
																	ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
																	List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Whole-deck read; a null acceptableResultCodes, the default, reaches Func unchanged.
		FieldPartyMemberResponseTypes.GetAll fieldGetAll = ResponseCommon.Func<FieldPartyMemberResponseTypes.GetAll>(param, dialogType, acceptableResultCodes);
		return fieldGetAll;
	}
	// Indexを直接指定してデッキ情報を変更する
	public static FieldPartyMemberResponseTypes.Set Set(Galvitia.MeigewwwParam param,
														ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
														List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Index-based edit: the index travels inside param, so this method never sees or checks
		// it.
		FieldPartyMemberResponseTypes.Set fieldSet = ResponseCommon.Func<FieldPartyMemberResponseTypes.Set>(param, dialogType, acceptableResultCodes);
		return fieldSet;
	}
	// デッキの内容を全て検索して変更する
	public static FieldPartyMemberResponseTypes.SetAll SetAll(Galvitia.MeigewwwParam param,
																ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
																List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// The search described above is not done here; this method only picks SetAll as the type
		// Func fills.
		FieldPartyMemberResponseTypes.SetAll fieldSetAll = ResponseCommon.Func<FieldPartyMemberResponseTypes.SetAll>(param, dialogType, acceptableResultCodes);
		return fieldSetAll;
	}
	// デッキ情報を削除する
	public static FieldPartyMemberResponseTypes.Remove Remove(	Galvitia.MeigewwwParam param,
																	ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
																	List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Removal result; whatever Func returns, including null, is handed back without checks.
		FieldPartyMemberResponseTypes.Remove fieldRemove = ResponseCommon.Func<FieldPartyMemberResponseTypes.Remove>(param, dialogType, acceptableResultCodes);
		return fieldRemove;
	}
	// デッキの内容を全て検索して削除する
	public static FieldPartyMemberResponseTypes.RemoveAll RemoveAll(Galvitia.MeigewwwParam param,
																		ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
																		List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Counterpart of Remove for the whole-deck search; again only the type argument differs.
		FieldPartyMemberResponseTypes.RemoveAll fieldRemoveAll = ResponseCommon.Func<FieldPartyMemberResponseTypes.RemoveAll>(param, dialogType, acceptableResultCodes);
		return fieldRemoveAll;
	}
	// 指定したIndexのスケジュールを編集する
	public static FieldPartyMemberResponseTypes.Changeschedule Changeschedule(	Galvitia.MeigewwwParam param,
																					ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
																					List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// The target index is carried in param; this wrapper reads nothing from it.
		FieldPartyMemberResponseTypes.Changeschedule fieldChangeschedule = ResponseCommon.Func<FieldPartyMemberResponseTypes.Changeschedule>(param, dialogType, acceptableResultCodes);
		return fieldChangeschedule;
	}
	// 指定したcharacterIdのスケジュールを編集する
	public static FieldPartyMemberResponseTypes.ChangescheduleAll ChangescheduleAll(Galvitia.MeigewwwParam param,
																						ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
																						List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Same as Changeschedule, but typed as ChangescheduleAll for edits keyed by characterId in
		// the request.
		FieldPartyMemberResponseTypes.ChangescheduleAll fieldChangescheduleAll = ResponseCommon.Func<FieldPartyMemberResponseTypes.ChangescheduleAll>(param, dialogType, acceptableResultCodes);
		return fieldChangescheduleAll;
	}
	// 指定した印がついているフィールドデッキに役割を与える。
	public static FieldPartyMemberResponseTypes.Itemup Itemup(	Galvitia.MeigewwwParam param,
																	ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None,
																	List<WWWTypes.ResultCode> acceptableResultCodes = null) {
		// Result typed as Itemup; the marked decks and their roles come from the request, not from
		// this method.
		FieldPartyMemberResponseTypes.Itemup fieldItemup = ResponseCommon.Func<FieldPartyMemberResponseTypes.Itemup>(param, dialogType, acceptableResultCodes);
		return fieldItemup;
	}
}
