// Stand-in for UnityEngine.Networking.DownloadHandlerAssetBundle: makes an AssetBundle of the body.
using System.IO;

namespace UnityEngine.Networking
{
	public class DownloadHandlerAssetBundle : DownloadHandler
	{
		private readonly MemoryStream m_Buffer = new MemoryStream();

		public AssetBundle assetBundle { get; private set; }

		protected override bool ReceiveData(byte[] data, int dataLength)
		{
			m_Buffer.Write(data, 0, dataLength);
			return true;
		}

		protected override void CompleteContent()
		{
			assetBundle = AssetBundle.FromBytes(m_Buffer.ToArray());
		}
	}
}
