using WWWTypes;

namespace CharacterResponseTypes
{
		/// <summary>
		///　Getall
		/// </summary>
		public class Getall : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　キャラクター取得
			/// </summary>
			public Character[] characters;
			/// <summary>
			///　Getall文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// For an array, ToString gives the type name, not the elements, so only presence
				// shows in the message.
				str += characters != null?characters.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　Get
		/// </summary>
		public class Get : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　キャラクター取得
			/// </summary>
			public Character[] characters;
			/// <summary>
			///　Get文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// The same array handling as Getall. A null array adds nothing.
				str += characters != null?characters.ToString():string.Empty;
				return str;
			}
		}
}
