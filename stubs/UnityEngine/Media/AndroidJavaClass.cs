// Stand-in for UnityEngine.AndroidJavaClass (the bridge to a Java class on an Android device): no device is reached.
// Static calls are logged; the notification plug-in's calls (SetNotification, CancelNotification) keep the device's
// pending notifications by id, as the device's notification manager would: a notice set again replaces the old one.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public static readonly Dictionary<int, object[]> Notifications = new Dictionary<int, object[]>();

		private readonly string m_ClassName;

		public AndroidJavaClass(string className)
		{
			m_ClassName = className;
		}

		public override void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass " + m_ClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
			if (methodName == "SetNotification")
			{
				Notifications[(int)args[0]] = args;
			}
			else if (methodName == "CancelNotification")
			{
				Notifications.Remove((int)args[0]);
			}
		}
	}
}
