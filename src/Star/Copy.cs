/*
 * Deep-copies an object by serializing it to JSON and deserializing it as its runtime type, so
 * only what Json.NET serializes gets copied.
 */
using Newtonsoft.Json;

namespace Star
{
	// オブジェクトの深いコピー(公開フィールド・プロパティを JSON で複製する).
	public static class Copy
	{
		/// <summary>
		/// Replace makes the deserializer overwrite collections created by initializers instead of
		/// adding to them.
		/// </summary>
		private static readonly JsonSerializerSettings SETTINGS = new JsonSerializerSettings
		{
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static object DeepCopy(object src)
		{
			if (src == null)
			{
				return null;
			}
			return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(src, SETTINGS), src.GetType(), SETTINGS);
		}
	}
}
