/*
 * Registers the device for remote push once per run: GCM.Register returns a registration id, and
 * PushRegister sends it to the game server. isRegist becomes true only in that request's callback,
 * and LocalNotificationService.SendNotification checks it before scheduling any local
 * notification.
 */
using System;
using UnityEngine;

/// <summary>
///
/// メモ
///  Global Console API Authにキーを登録
///  Global ConsoleのAPIとサービスから公式のキーを入力する
///  ウィザードを起動してAPIキー、送信IDを登録する必要がある
///
/// </summary>
public class PushNotificationService : SingletonMonoBehaviour<PushNotificationService>
{
	private const string GoogleConsoleProjectId = "YOUR_GCM_SENDER_ID";

	private bool m_isRegist;
	public bool isRegist
	{
		get { return m_isRegist; }
	}

	/** プッシュ通知を送信するためのデバイストークン登録 */
	public void RegisterDevice()
	{
		// Once the server has confirmed a token, later calls return without contacting GCM again.
		if (m_isRegist)
		{
			return;
		}

		if (string.IsNullOrEmpty (GoogleConsoleProjectId))
		{
			Debug.Log ("sender id is null");
			return;
		}

		GCM.Register (
			regId =>
			{
				if (string.IsNullOrEmpty (regId))
				{
					Debug.Log (string.Format ("Failed to get the registration id"));
				} else
				{
					Debug.Log (string.Format ("Your registration Id is = {0}", regId));
					PushRegister(regId);
				}
			}
		, GoogleConsoleProjectId);
	}

	private void PushRegister(string token)
	{
		PlayerRequestTypes.Setpushtoken param = new PlayerRequestTypes.Setpushtoken ();
		param.pushToken = token;
		Galvitia.MeigewwwParam req = PlayerRequest.Setpushtoken (param, (Galvitia.MeigewwwParam responseWWW) =>
			{
				// This is the only place the flag is set.
				m_isRegist = true;
			});
		Galvitia.NetworkQueueManager.Request (req);
	}
}
