// Stand-in for UnityEngine.AndroidJavaClass (the bridge to a Java class on an Android device): no device is reached.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
		}
	}
}
