// Stand-in for UnityEngine.JsonUtility, on Newtonsoft.Json with Unity's field rules.
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, UnityJsonContract.Settings);
		}

		public static object FromJson(string json, System.Type type)
		{
			return JsonConvert.DeserializeObject(json, type, UnityJsonContract.Settings);
		}
	}
}
