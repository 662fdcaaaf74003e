/*
 * Wraps each town facility endpoint in a static method that forwards its request parameter,
 * error-dialog type and tolerated result codes to ResponseCommon.Func. The generic type argument
 * chooses the TownFacilityResponseTypes class the result is returned as. Every method body is that
 * one call, so how errors, nulls and dialogs are handled is decided inside Func and is the same
 * for all of them. The class has no fields, so calls share no state and, as far as this code goes,
 * can be made in any order. By default dialogType is None and acceptableResultCodes is null.
 */
using System.Collections.Generic;
using WWWTypes;

/// <summary>
/// TownFacility
///レスポンス処理
/// </summary>
public static class TownFacilityResponse{
	/// <summary>
	///　Add
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Add Add(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Func's result is returned without a cast, so the type argument has to match the declared
		// return type, TownFacilityResponseTypes.Add.
		return ResponseCommon.Func<TownFacilityResponseTypes.Add>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Buyall
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Buyall Buyall(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Only the type argument differs from Add, and the three parameters are forwarded
		// unchanged and in the same order.
		return ResponseCommon.Func<TownFacilityResponseTypes.Buyall>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Buildpointset
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Buildpointset Buildpointset(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// No validation happens here, so a null param or list reaches Func exactly as the caller
		// gave it.
		return ResponseCommon.Func<TownFacilityResponseTypes.Buildpointset>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Buildpointsetall
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Buildpointsetall Buildpointsetall(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// This call differs from Buildpointset only in its type argument, so the two share the
		// same forwarding and differ just in how the result is typed.
		return ResponseCommon.Func<TownFacilityResponseTypes.Buildpointsetall>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Buildpointremove
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Buildpointremove Buildpointremove(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Nothing runs after the call, so whatever Func returns, including null, reaches the
		// caller unchanged.
		return ResponseCommon.Func<TownFacilityResponseTypes.Buildpointremove>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Preparelevelup
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Preparelevelup Preparelevelup(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Preparelevelup and Levelup are separate calls, and this code itself enforces no order
		// between them.
		return ResponseCommon.Func<TownFacilityResponseTypes.Preparelevelup>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Levelup
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Levelup Levelup(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The result is typed as TownFacilityResponseTypes.Levelup, and since the wrapper keeps no
		// state, calling it again just repeats the forwarding.
		return ResponseCommon.Func<TownFacilityResponseTypes.Levelup>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Gemlevelup
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Gemlevelup Gemlevelup(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// This has the same shape as Levelup, with Gemlevelup as the type argument, and a caller
		// that wants a dialog type other than None must pass it explicitly.
		return ResponseCommon.Func<TownFacilityResponseTypes.Gemlevelup>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Itemup
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Itemup Itemup(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The namespace-qualified type argument binds this call to the town facility Itemup, not
		// to FieldPartyMemberResponseTypes.Itemup, which has the same class name.
		return ResponseCommon.Func<TownFacilityResponseTypes.Itemup>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　GetAll
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.GetAll GetAll(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The type argument is fully qualified so it is not mixed up with TownResponseTypes.GetAll
		// or with the GetAll classes in other namespaces.
		return ResponseCommon.Func<TownFacilityResponseTypes.GetAll>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　SetState
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.SetState SetState(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The list of tolerated result codes is passed by reference as received, so Func works on
		// the caller's own List instance.
		return ResponseCommon.Func<TownFacilityResponseTypes.SetState>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Sale
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Sale Sale(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Nothing here inspects the result, so error handling for this call is whatever
		// ResponseCommon.Func does.
		return ResponseCommon.Func<TownFacilityResponseTypes.Sale>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Limitadd
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Limitadd Limitadd(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// This call forwards to Func with Limitadd as the type argument, and leaving out the last
		// two arguments sends None and null.
		return ResponseCommon.Func<TownFacilityResponseTypes.Limitadd>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Remove
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownFacilityResponseTypes.Remove Remove(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The type is qualified as TownFacilityResponseTypes.Remove, which keeps it apart from
		// TownResponseTypes.Remove, the class that TownResponse.Remove uses with the same
		// forwarding.
		return ResponseCommon.Func<TownFacilityResponseTypes.Remove>(param,dialogType,acceptableResultCodes);
	}
}
