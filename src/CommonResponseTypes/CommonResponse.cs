using System;
using WWWTypes;

namespace CommonResponseTypes
{
		/// <summary>
		///　サーバから返ってくる共通のレスポンス
		/// </summary>
		public class CommonResponse
		{
			/// <summary>
			///　結果コード
			/// </summary>
			public Int32 resultCode;
			/// <summary>
			///　サーバー時間
			/// </summary>
			public DateTime serverTime;
			/// <summary>
			///　サーバーバージョン
			/// </summary>
			public Int32 serverVersion;
			/// <summary>
			///　メッセージ
			/// </summary>
			public string message;
			/// <summary>
			/// 結果コードをenumで返す
			/// </summary>
			/// <returns>結果コード</returns>
			public ResultCode GetResult()
			{
				// This is a plain cast. A code that has no named ResultCode member still converts,
				// as an unnamed value.
				return (ResultCode)resultCode; 
			}
			/// <summary>
			///　CommonResponse文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public virtual string ToMessage()
			{
				var str = string.Empty;
				// Fields are joined with no separator. For example, code 0 and version 12 appear
				// as "0…12" inside one run of text.
				str += resultCode.ToString();
				// DateTime.ToString follows the current culture, so this text varies by device
				// locale.
				str += serverTime.ToString();
				str += serverVersion.ToString();
				str += message != null?message.ToString():string.Empty;
				return str;
			}
		}
}
