// Stand-in for UnityEngine.Application: paths under EngineLoop.DataFolder, platform, log event, quit.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static int targetFrameRate { get; set; } = -1;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static string persistentDataPath
		{
			get { return Folder("persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("cache"); }
		}

		// files shipped inside the build: here the folder StreamingAssets of the asset folder
		public static string streamingAssetsPath
		{
			get { return Path.Combine(Path.GetFullPath(EngineLoop.AssetFolder), "StreamingAssets").Replace('\\', '/'); }
		}

		public static string dataPath
		{
			get { return Folder("data"); }
		}

		private static string Folder(string name)
		{
			string path = Path.Combine(Path.GetFullPath(EngineLoop.DataFolder), name);
			Directory.CreateDirectory(path);
			return path.Replace('\\', '/');
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		// Logs only: the host (the Player) decides when to stop.
		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null)
			{
				logMessageReceived(condition, stackTrace, type);
			}
		}
	}
}
