namespace ADVResponseTypes
{
		/// <summary>
		///　Add
		/// </summary>
		public class Add : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　新規追加レスポンス文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// This reply adds no fields, so its message is only the common part.
				var str = base.ToMessage();
				return str;
			}
		}
}
