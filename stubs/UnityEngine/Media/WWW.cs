// Stand-in for UnityEngine.WWW: a real HTTP GET in the background (on UnityWebRequest); a coroutine waits on it.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly UnityWebRequest m_Request;
		private AssetBundle m_AssetBundle;

		public WWW(string url)
		{
			m_Request = UnityWebRequest.Get(url);
			m_Request.SendWebRequest();
		}

		// No download cache is kept here, so this always downloads.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public bool isDone
		{
			get { return m_Request.isDone; }
		}

		public string error
		{
			get { return m_Request.error; }
		}

		public byte[] bytes
		{
			get { return isDone ? m_Request.downloadHandler.data : new byte[0]; }
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && isDone && error == null)
				{
					m_AssetBundle = AssetBundle.FromBytes(bytes);
				}
				return m_AssetBundle;
			}
		}

		public void Dispose()
		{
			m_Request.Dispose();
		}
	}
}
