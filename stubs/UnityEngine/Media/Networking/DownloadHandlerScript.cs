// Stand-in for UnityEngine.Networking.DownloadHandlerScript: a handler whose subclass takes each piece of data as it arrives.
namespace UnityEngine.Networking
{
	public class DownloadHandlerScript : DownloadHandler
	{
	}
}
