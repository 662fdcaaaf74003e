// Stand-in for the GCM push plug-in (Google Cloud Messaging sign-up): there is no push service here, so registration gives no id.
using System;

public static class GCM
{
	public static void Register(Action<string> onRegister, params string[] senderIds)
	{
		onRegister(string.Empty);
	}
}
