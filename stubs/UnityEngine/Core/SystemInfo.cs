// Stand-in for UnityEngine.SystemInfo: a fixed description of this device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return "StandIn"; }
		}
	}
}
