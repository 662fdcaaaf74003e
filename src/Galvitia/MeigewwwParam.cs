/*
 * Carries one API call through its life. A builder calls Init and Add, and the queue sets Wait on
 * enqueue and Sending when it starts the HTTP request. SetResult then stores the reply or error
 * and marks the call Done. Parameters keep insertion order, which becomes the order of JSON fields
 * or query pairs.
 */
using System.Collections.Generic;

namespace Galvitia
{
	/// <summary>
	/// One API request: its path, method and parameters, and once sent, its reply.
	/// </summary>
	public class MeigewwwParam
	{
		public delegate void Callback(MeigewwwParam wwwParam);

		public enum eRequestMethod
		{
			Get,
			Post,
		}

		public enum eStatus
		{
			None,
			Wait,
			Sending,
			Done,
		}

		public struct Parameter
		{
			public string paramName;
			public object value;
		}

		private string m_API;
		private eRequestMethod m_Method;
		private Callback m_Callback;
		private List<Parameter> m_Params = new List<Parameter>();

		private eStatus m_Status = eStatus.None;
		private string m_ResponseJson;
		private string m_SystemError;

		public void Init(string api, eRequestMethod method, Callback callback)
		{
			m_API = api;
			m_Method = method;
			m_Callback = callback;
			// Clearing lets one object be reused for another call without old parameters or
			// status.
			m_Params.Clear();
			m_Status = eStatus.None;
		}

		public void Add(string paramName, object value)
		{
			Parameter param;
			param.paramName = paramName;
			param.value = value;
			// Duplicate names are kept as separate entries, not merged.
			m_Params.Add(param);
		}

		public string GetAPI()
		{
			return m_API;
		}

		public eRequestMethod GetMethod()
		{
			return m_Method;
		}

		public Callback GetCallback()
		{
			return m_Callback;
		}

		public int GetParameterNum()
		{
			return m_Params.Count;
		}

		public void GetParameter(out Parameter param, int index)
		{
			param = m_Params[index];
		}

		public eStatus GetStatus()
		{
			return m_Status;
		}

		public bool IsDone()
		{
			return m_Status == eStatus.Done;
		}

		public bool IsSystemError()
		{
			// A system error is a transport or HTTP status failure set by the queue; null means a
			// 200 reply arrived.
			return m_SystemError != null;
		}

		public string GetSystemError()
		{
			return m_SystemError;
		}

		public string GetResponseJson()
		{
			return m_ResponseJson;
		}

		// 送信開始(NetworkQueueManager から)
		public void SetStatus(eStatus status)
		{
			m_Status = status;
			if (status == eStatus.Wait)
			{
				// Entering Wait wipes the previous reply, so a request sent again never shows a
				// stale result.
				m_ResponseJson = null;
				m_SystemError = null;
			}
		}

		// 受信結果(NetworkQueueManager から)
		public void SetResult(string responseJson, string systemError)
		{
			m_ResponseJson = responseJson;
			m_SystemError = systemError;
			m_Status = eStatus.Done;
		}
	}
}
