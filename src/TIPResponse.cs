using System.Collections.Generic;
using WWWTypes;

/// <summary>
/// TIP
///レスポンス処理
/// </summary>
public static class TIPResponse{
	/// <summary>
	///　Add
	/// </summary>
	/// <param name="param">送信時パラメータ</param>
	/// <param name="dialogType">通信エラー時:ダイアログ表示タイプ</param>
	/// <param name="acceptableResultCodes">エラー扱いしないレスポンスコード</param>
	/// <returns>レスポンス結果</returns>
	public static TIPResponseTypes.Add Add(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
		// This is the only endpoint in this class. The reply is read as TIPResponseTypes.Add.
		return ResponseCommon.Func<TIPResponseTypes.Add>(param,dialogType,acceptableResultCodes);
	}
}
