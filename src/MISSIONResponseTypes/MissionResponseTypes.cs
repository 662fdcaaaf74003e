using WWWTypes;

namespace MISSIONResponseTypes
{
		/// <summary>
		///　Set
		/// </summary>
		public class Set : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Set文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Set carries only the common fields.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　最新情報取得
		/// </summary>
		public class Refresh : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Refresh文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Refresh carries only the common fields.
				var str = base.ToMessage();
				return str;
			}
		}
}
