using WWWTypes;

namespace GachaLogResponseTypes
{
		/// <summary>
		///　GetLatest
		/// </summary>
		public class GetLatest : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　ガチャ結果取得
			/// </summary>
			public GachaResult[] gachaResults;
			/// <summary>
			///　GetLatest文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Prints the array type name when present, and nothing when null.
				str += gachaResults != null?gachaResults.ToString():string.Empty;
				return str;
			}
		}
}
