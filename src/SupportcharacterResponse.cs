using System.Collections.Generic;
using WWWTypes;

/// <summary>
/// Supportcharacter
///レスポンス処理
/// </summary>
public static class SupportcharacterResponse{
	/// <summary>
	///　Set
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static SupportcharacterResponseTypes.Set Set(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Passes the caller's dialog type and accepted result codes on to ResponseCommon.Func
		// unchanged.
		return ResponseCommon.Func<SupportcharacterResponseTypes.Set>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Setname
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static SupportcharacterResponseTypes.Setname Setname(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The reply type is SupportcharacterResponseTypes.Setname. Renaming that type breaks this
		// call.
		return ResponseCommon.Func<SupportcharacterResponseTypes.Setname>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　GetAll
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static SupportcharacterResponseTypes.GetAll GetAll(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Uses the same shared Func as every other wrapper, so error handling stays uniform.
		return ResponseCommon.Func<SupportcharacterResponseTypes.GetAll>(param,dialogType,acceptableResultCodes);
	}
}
