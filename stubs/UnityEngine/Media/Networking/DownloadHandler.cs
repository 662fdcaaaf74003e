// Stand-in for UnityEngine.Networking.DownloadHandler: receives a response body on the main thread as frames run.
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler : System.IDisposable
	{
		internal int m_ContentLength;
		internal int m_Received;

		public byte[] data
		{
			get { return GetData(); }
		}

		public string text
		{
			get
			{
				byte[] bytes = GetData();
				return bytes != null ? new UTF8Encoding(false).GetString(bytes) : null;
			}
		}

		protected virtual byte[] GetData()
		{
			return null;
		}

		protected virtual bool ReceiveData(byte[] data, int dataLength)
		{
			return true;
		}

		protected virtual void ReceiveContentLength(int contentLength)
		{
		}

		protected virtual void CompleteContent()
		{
		}

		protected virtual float GetProgress()
		{
			return m_ContentLength > 0 ? (float)m_Received / m_ContentLength : 0f;
		}

		public virtual void Dispose()
		{
		}

		internal void OnContentLength(int length)
		{
			m_ContentLength = length;
			ReceiveContentLength(length);
		}

		internal void OnData(byte[] chunk)
		{
			m_Received += chunk.Length;
			ReceiveData(chunk, chunk.Length);
		}

		internal void OnComplete()
		{
			CompleteContent();
		}

		internal float Progress()
		{
			return GetProgress();
		}
	}
}
