/*
 * Sends the request that adds a viewed scenario. On a successful reply it records the ID in local
 * user data, then calls back.
 */
using System;
using Galvitia;

namespace Star
{
	/// <summary>
	/// ADVの通信: 見たADVの登録.
	/// </summary>
	public class ADVAPI
	{
		/// <summary>
		/// OnResponse_AdvAdd reads these fields, so they hold the values from the most recent
		/// request.
		/// </summary>
		private int m_AdvID;
		private Action m_OnResponse;

		public void Request_AdvAdd(int advID, Action onResponse)
		{
			m_AdvID = advID;
			m_OnResponse = onResponse;

			ADVRequestTypes.Add param = new ADVRequestTypes.Add();
			param.advId = advID.ToString();
			param.stepCode = 0;
			NetworkQueueManager.Request(ADVRequest.Add(param, OnResponse_AdvAdd));
			GameSystem.Inst.ConnectingIcon.Open();
		}

		private void OnResponse_AdvAdd(MeigewwwParam wwwParam)
		{
			ADVResponseTypes.Add response = ADVResponse.Add(wwwParam, ResponseCommon.DialogType.Retry);
			// A null response returns without ever calling onResponse.
			if (response == null)
			{
				return;
			}
			if (response.GetResult() == WWWTypes.ResultCode.SUCCESS)
			{
				GameSystem.Inst.UserDataMng.UserAdvData.AddOccurredAdvID(m_AdvID);
			}
			// onResponse runs for any non-null response, whether or not it succeeded.
			if (m_OnResponse != null)
			{
				m_OnResponse();
			}
		}
	}
}
