using System;

namespace AppResponseTypes
{
		/// <summary>
		///　Health
		/// </summary>
		public class Health : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　データベース時刻
			/// </summary>
			public Int64 dbTime;
			/// <summary>
			///　Health文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// dbTime is appended with no separator, so its digits run straight on from the
				// common fields.
				str += dbTime.ToString();
				return str;
			}
		}
		/// <summary>
		///　Versionget
		/// </summary>
		public class Versionget : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　AssetBundle Ver
			/// </summary>
			public Int32 abVer;
			/// <summary>
			///　Apply環境URL
			/// </summary>
			public string applyUrl;
			/// <summary>
			///　Apply環境S3URL
			/// </summary>
			public string applys3Url;
			/// <summary>
			///　Versionget文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				str += abVer.ToString();
				// Null strings add nothing. An absent URL and an empty URL therefore give the same
				// text.
				str += applyUrl != null?applyUrl.ToString():string.Empty;
				str += applys3Url != null?applys3Url.ToString():string.Empty;
				return str;
			}
		}
}
