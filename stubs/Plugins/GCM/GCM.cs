// Stand-in for the GCM push plug-in (Google Cloud Messaging sign-up): no push service is reached; the registration id is
// one made on this machine for this device (its save folder) at the first sign-up and kept across starts.
using System;
using UnityEngine;

public static class GCM
{
	private const string KEY = "GCM.RegistrationId";

	public static void Register(Action<string> onRegister, params string[] senderIds)
	{
		if (!PlayerPrefs.HasKey(KEY))
		{
			PlayerPrefs.SetString(KEY, Environment.MachineName + "-" + Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
		onRegister(PlayerPrefs.GetString(KEY));
	}
}
