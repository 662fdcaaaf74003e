/*
 * Gives each store endpoint its own typed entry point. Every method passes the caller's request
 * parameter, error-dialog type and list of tolerated result codes unchanged to
 * ResponseCommon.Func, and only the generic type argument differs, choosing which response class
 * the result is returned as. The class has no fields, so calls share no state here and need no
 * particular order. ResultCode comes from WWWTypes, the same enum that CommonResponse.GetResult
 * casts its integer result code to.
 */
using System.Collections.Generic;
using WWWTypes;

/// <summary>
/// STORE
///レスポンス処理
/// </summary>
public static class STOREResponse{
	/// <summary>
	///　GetAll
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static STOREResponseTypes.GetAll GetAll(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Func's result is returned with no cast or check, so the type argument has to stay the
		// same as the declared return type.
		return ResponseCommon.Func<STOREResponseTypes.GetAll>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　PurchaseAppStore
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static STOREResponseTypes.PurchaseAppStore PurchaseAppStore(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// With the defaults, dialogType is None and acceptableResultCodes is null, and both reach
		// Func exactly as received, so a null list is handled there, not here.
		return ResponseCommon.Func<STOREResponseTypes.PurchaseAppStore>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　PurchaseGooglePlay
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static STOREResponseTypes.PurchaseGooglePlay PurchaseGooglePlay(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The only thing that sets this call apart from the other store methods is its type
		// argument, STOREResponseTypes.PurchaseGooglePlay.
		return ResponseCommon.Func<STOREResponseTypes.PurchaseGooglePlay>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　GetGooglePayload
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static STOREResponseTypes.GetGooglePayload GetGooglePayload(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Nothing runs after Func returns, so whatever it yields, including null, reaches the
		// caller as it is.
		return ResponseCommon.Func<STOREResponseTypes.GetGooglePayload>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　GetApplePayload
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static STOREResponseTypes.GetApplePayload GetApplePayload(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// This call differs from GetGooglePayload only in its type argument, and the parameters go
		// to Func in the same order.
		return ResponseCommon.Func<STOREResponseTypes.GetApplePayload>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　GetPurchaseLog
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static STOREResponseTypes.GetPurchaseLog GetPurchaseLog(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// A caller's list of result codes is passed on by reference without changes, so Func sees
		// that same List instance.
		return ResponseCommon.Func<STOREResponseTypes.GetPurchaseLog>(param,dialogType,acceptableResultCodes);
	}
}
