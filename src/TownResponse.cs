using System.Collections.Generic;
using WWWTypes;

/// <summary>
/// Town
///レスポンス処理
/// </summary>
public static class TownResponse{
	/// <summary>
	///　Set
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownResponseTypes.Set Set(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// Town wrappers follow the same pattern as TownFacility, with TownResponseTypes reply
		// types.
		return ResponseCommon.Func<TownResponseTypes.Set>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　GetAll
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownResponseTypes.GetAll GetAll(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The reply is read as TownResponseTypes.GetAll.
		return ResponseCommon.Func<TownResponseTypes.GetAll>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　Remove
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TownResponseTypes.Remove Remove(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The reply is read as TownResponseTypes.Remove.
		return ResponseCommon.Func<TownResponseTypes.Remove>(param,dialogType,acceptableResultCodes);
	}
}
