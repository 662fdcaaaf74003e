// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer: keeps the whole body in memory.
using System.IO;

namespace UnityEngine.Networking
{
	public class DownloadHandlerBuffer : DownloadHandler
	{
		private readonly MemoryStream m_Buffer = new MemoryStream();

		protected override bool ReceiveData(byte[] data, int dataLength)
		{
			m_Buffer.Write(data, 0, dataLength);
			return true;
		}

		protected override byte[] GetData()
		{
			return m_Buffer.ToArray();
		}
	}
}
