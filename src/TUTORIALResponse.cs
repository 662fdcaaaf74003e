using System.Collections.Generic;
using WWWTypes;

/// <summary>
/// TUTORIAL
///レスポンス処理
/// </summary>
public static class TUTORIALResponse{
	/// <summary>
	///　Add
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TUTORIALResponseTypes.Add Add(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// The dialog type defaults to None, so failures show no dialog unless the caller asks for
		// one.
		return ResponseCommon.Func<TUTORIALResponseTypes.Add>(param,dialogType,acceptableResultCodes);
	}
	/// <summary>
	///　SetParty
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TUTORIALResponseTypes.SetParty SetParty(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// SetParty returns its own reply type even though it goes through the same Func.
		return ResponseCommon.Func<TUTORIALResponseTypes.SetParty>(param,dialogType,acceptableResultCodes);
	}
}
