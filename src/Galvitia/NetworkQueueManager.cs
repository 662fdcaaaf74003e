/*
 * Keeps a static FIFO queue and at most one request in flight. The first Request call creates a
 * persistent object whose Update dequeues the next request, builds a UnityWebRequest and polls it
 * each frame. When it finishes, a network error or non-200 status becomes the system error;
 * otherwise the body becomes the reply. The web request is released before callbacks run. Session
 * id, app version, timeout and common headers are read when each request is built, so changes
 * affect only later sends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Galvitia
{
	/// <summary>
	/// Sends queued API requests one at a time over HTTP to ProjDepend.SERVER_URL, driven by the
	/// frame loop; each finished request calls its callback, then the system receive callback.
	/// </summary>
	public class NetworkQueueManager : MonoBehaviour
	{
		private static NetworkQueueManager m_Instance = null;
		/// <summary>
		/// The queue is static, so queued requests outlive the instance object.
		/// </summary>
		private static Queue<MeigewwwParam> m_Queue = new Queue<MeigewwwParam>();
		/// <summary>
		/// Given in seconds and applied to each request through UnityWebRequest.timeout.
		/// </summary>
		private static int m_TimeoutSec = 30;
		private static string m_SessionId = null;
		private static string m_AppVersion = null;
		private static MeigewwwParam.Callback m_SystemRecvCallback = null;

		private MeigewwwParam m_Current = null;
		private UnityWebRequest m_Request = null;

		public static void SetTimeoutSec(int sec)
		{
			m_TimeoutSec = sec;
		}

		public static void SetSessionId(string sessionId)
		{
			m_SessionId = sessionId;
		}

		public static void SetAppVersion(string appVersion)
		{
			m_AppVersion = appVersion;
		}

		public static void SetSystemRecvCallback(MeigewwwParam.Callback callback)
		{
			m_SystemRecvCallback = callback;
		}

		public static void Request(MeigewwwParam param)
		{
			if (m_Instance == null)
			{
				GameObject go = new GameObject("NetworkQueueManager");
				DontDestroyOnLoad(go);
				m_Instance = go.AddComponent<NetworkQueueManager>();
			}
			// Wait clears any earlier reply, so a finished request can be queued again.
			param.SetStatus(MeigewwwParam.eStatus.Wait);
			m_Queue.Enqueue(param);
		}

		void OnDestroy()
		{
			if (m_Request != null)
			{
				m_Request.Dispose();
				m_Request = null;
			}
			if (m_Instance == this)
			{
				m_Instance = null;
			}
		}

		void Update()
		{
			if (m_Current == null)
			{
				if (m_Queue.Count == 0)
				{
					return;
				}
				m_Current = m_Queue.Dequeue();
				m_Request = CreateRequest(m_Current);
				m_Current.SetStatus(MeigewwwParam.eStatus.Sending);
				// The request is sent in the frame it is dequeued, and its completion is checked
				// right away and on later frames.
				m_Request.SendWebRequest();
			}

			if (!m_Request.isDone)
			{
				return;
			}

			string error = null;
			string json = null;
			if (m_Request.isNetworkError)
			{
				error = m_Request.error;
			}
			else if (m_Request.responseCode != 200)
			{
				// Any status other than 200, including other 2xx codes, counts as a system error
				// and the body is dropped.
				error = "HTTP status : " + m_Request.responseCode;
			}
			else
			{
				json = m_Request.downloadHandler.text;
			}
			m_Request.Dispose();
			m_Request = null;

			MeigewwwParam param = m_Current;
			// m_Current is cleared before the callbacks, so a request queued from a callback
			// starts on a later Update.
			m_Current = null;
			param.SetResult(json, error);

			MeigewwwParam.Callback callback = param.GetCallback();
			if (callback != null)
			{
				callback(param);
			}
			// The system callback runs after the request's own callback, for every request,
			// success or not.
			if (m_SystemRecvCallback != null)
			{
				m_SystemRecvCallback(param);
			}
		}

		private static UnityWebRequest CreateRequest(MeigewwwParam param)
		{
			string url = ProjDepend.SERVER_URL + param.GetAPI();
			UnityWebRequest req;
			if (param.GetMethod() == MeigewwwParam.eRequestMethod.Post)
			{
				// POST parameters go as a UTF-8 JSON object in the body; GET parameters go in the
				// query string.
				byte[] body = Encoding.UTF8.GetBytes(ToJson(param));
				req = new UnityWebRequest(url, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(body));
				req.SetRequestHeader("Content-Type", "application/json; charset=utf-8");
			}
			else
			{
				req = new UnityWebRequest(url + ToQuery(param), "GET", new DownloadHandlerBuffer(), null);
			}
			req.SetRequestHeader("Accept", "application/json");
			if (m_SessionId != null)
			{
				req.SetRequestHeader("X-STAR-SESSION-ID", m_SessionId);
			}
			if (m_AppVersion != null)
			{
				req.SetRequestHeader("X-STAR-APPVERSION", m_AppVersion);
			}
			foreach (KeyValuePair<string, string> header in GalvitiaWWW.HttpHeaderCommon)
			{
				req.SetRequestHeader(header.Key, header.Value);
			}
			req.timeout = m_TimeoutSec;
			return req;
		}

		private static string ToJson(MeigewwwParam param)
		{
			StringBuilder sb = new StringBuilder("{");
			for (int i = 0; i < param.GetParameterNum(); i++)
			{
				MeigewwwParam.Parameter p;
				param.GetParameter(out p, i);
				if (i > 0)
				{
					sb.Append(',');
				}
				// Names are escaped JSON strings and values go through JsonConvert. Example: advId
				// 5 and stepCode "a" give {"advId":5,"stepCode":"a"}.
				sb.Append(JsonConvert.ToString(p.paramName)).Append(':').Append(JsonConvert.SerializeObject(p.value));
			}
			return sb.Append('}').ToString();
		}

		private static string ToQuery(MeigewwwParam param)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < param.GetParameterNum(); i++)
			{
				MeigewwwParam.Parameter p;
				param.GetParameter(out p, i);
				// Booleans become lowercase true/false, and other values use invariant culture so
				// decimals keep a dot. A null value becomes empty.
				string value = (p.value is bool) ? ((bool)p.value ? "true" : "false") : Convert.ToString(p.value, CultureInfo.InvariantCulture);
				// The first pair starts with '?' and later pairs with '&'; both name and value are
				// percent-encoded.
				sb.Append(i == 0 ? '?' : '&').Append(Uri.EscapeDataString(p.paramName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
			}
			return sb.ToString();
		}
	}
}
