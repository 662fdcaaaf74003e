// Stand-in for UnityEngine.Networking.UploadHandler: a request body.
namespace UnityEngine.Networking
{
	public class UploadHandler
	{
		internal byte[] m_Data;
	}
}
