// Stand-in for UnityEngine.AndroidJavaObject (the bridge to a Java object on an Android device): no device is reached, calls return default values.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public virtual void CallStatic(string methodName, params object[] args)
		{
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			return default(T);
		}
	}
}
