// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient in the background;
// the body reaches the download handler on the main thread when the request is polled as frames run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		// idle connections are dropped before the GameServer's HttpListener closes them (15 s), so none is reused as it closes
		private static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { PooledConnectionIdleTimeout = TimeSpan.FromSeconds(5) }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		private readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
		private readonly ConcurrentQueue<byte[]> m_Chunks = new ConcurrentQueue<byte[]>();
		private CancellationTokenSource m_Cancel;
		private volatile int m_State; // 0 idle, 1 sending, 2 headers received, 3 body finished, 4 failed
		private volatile string m_NetworkError;
		private int m_ResponseCode;
		private int m_ContentLength;
		private bool m_LengthDelivered;
		private bool m_Done;

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
		}

		public static UnityWebRequest GetAssetBundle(string uri)
		{
			return new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(), null);
		}

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		// Seconds; 0 waits for ever.
		public int timeout { get; set; }

		public bool isDone
		{
			get { Pump(); return m_Done; }
		}

		public bool isNetworkError
		{
			get { return isDone && m_NetworkError != null; }
		}

		// The older name of isNetworkError.
		public bool isError
		{
			get { return isNetworkError; }
		}

		public string error
		{
			get { return isNetworkError ? m_NetworkError : (isDone && m_ResponseCode >= 400 ? "HTTP/1.1 " + m_ResponseCode : null); }
		}

		public long responseCode
		{
			get { Pump(); return m_ResponseCode; }
		}

		public float downloadProgress
		{
			get
			{
				if (isDone)
				{
					return 1f;
				}
				return m_State >= 2 && downloadHandler != null ? downloadHandler.Progress() : 0f;
			}
		}

		public void SetRequestHeader(string name, string value)
		{
			m_Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_State == 0)
			{
				m_State = 1;
				m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
				HttpRequestMessage message = BuildMessage();
				CancellationToken token = m_Cancel.Token;
				Task.Run(() => Run(message, token));
			}
			return new UnityWebRequestAsyncOperation(this);
		}

		// The older name of SendWebRequest.
		public UnityWebRequestAsyncOperation Send()
		{
			return SendWebRequest();
		}

		public void Dispose()
		{
			if (m_Cancel != null)
			{
				m_Cancel.Cancel();
			}
			if (downloadHandler != null)
			{
				downloadHandler.Dispose();
			}
		}

		private HttpRequestMessage BuildMessage()
		{
			HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
			if (uploadHandler != null && uploadHandler.m_Data != null)
			{
				message.Content = new ByteArrayContent(uploadHandler.m_Data);
			}
			foreach (KeyValuePair<string, string> header in m_Headers)
			{
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
				{
					message.Content.Headers.Remove(header.Key);
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			return message;
		}

		// Background: sends the request and queues the body in pieces.
		private async Task Run(HttpRequestMessage message, CancellationToken token)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
				{
					m_ResponseCode = (int)response.StatusCode;
					long? length = response.Content.Headers.ContentLength;
					m_ContentLength = length.HasValue ? (int)length.Value : 0;
					m_State = 2;
					using (Stream body = await response.Content.ReadAsStreamAsync(token))
					{
						byte[] buffer = new byte[16384];
						int read;
						while ((read = await body.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
						{
							byte[] chunk = new byte[read];
							Array.Copy(buffer, chunk, read);
							m_Chunks.Enqueue(chunk);
						}
					}
				}
				m_State = 3;
			}
			catch (OperationCanceledException)
			{
				m_NetworkError = "Request timeout";
				m_State = 4;
			}
			catch (Exception e)
			{
				m_NetworkError = e.InnerException != null ? e.InnerException.Message : e.Message;
				m_State = 4;
			}
		}

		// Main thread: hands what has arrived to the download handler.
		private void Pump()
		{
			int state = m_State;
			if (m_Done || state < 2)
			{
				return;
			}
			if (state == 4)
			{
				m_Done = true;
				return;
			}
			if (!m_LengthDelivered && downloadHandler != null)
			{
				m_LengthDelivered = true;
				downloadHandler.OnContentLength(m_ContentLength);
			}
			byte[] chunk;
			while (m_Chunks.TryDequeue(out chunk))
			{
				if (downloadHandler != null)
				{
					downloadHandler.OnData(chunk);
				}
			}
			if (state == 3)
			{
				if (downloadHandler != null)
				{
					downloadHandler.OnComplete();
				}
				m_Done = true;
			}
		}
	}
}
