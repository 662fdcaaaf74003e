using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PreviewLabs;

/// <summary>
/// LocalNotificationService SDK Wrapper.
/// </summary>
class LocalNotificationService : SingletonMonoBehaviour<LocalNotificationService>
{
	/// <summary>
	/// Java class whose static methods schedule and cancel the Android notifications.
	/// </summary>
	const string fullClassName = "com.amazonaws.unity.UnityNotificationManager";
	const string mainActivityClassName = "com.amazonaws.unity.CustomUnityPlayerActivity";

	const string PREFS_KEY = "LocalNotificationIds";

	/// <summary>
	/// Ids of scheduled notifications, persisted as Base64 of XML under PREFS_KEY. This lets
	/// CancellAll also cancel notifications scheduled in earlier runs.
	/// </summary>
	private static List<int> m_notificationIds;				// PlayerPrefsにためておくキーリスト

	protected void Awake ()
	{
		LocalNotificationService.m_notificationIds = new List<int> ();
		LoadPrefs ();
	}

	// Use this for initialization
	protected void Start ()
	{
	
	}

	/// <summary>
	/// 端末に登録する
	/// </summary>
	public static void RegisterForNotifications()
	{
	}

	/// <summary>
	/// 通知送る
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="smallIcon">Small icon.</param>
	/// <param name="largeIcon">Large icon.</param>
	/// <param name="color">Color.</param>
	public static void SimpleNotification(int id, TimeSpan delay, string title, string message, string smallIcon = "m_icon", string largeIcon = "large" , Color color = default(Color))
	{
		// Fractions of a second are dropped; a delay of 90.7 seconds schedules at 90.
		SendNotification (id, (int)delay.TotalSeconds, title, message, smallIcon, largeIcon, color);
	}

	/// <summary>
	/// 通知送る
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="delay">Delay.</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="smallIcon">Small icon.</param>
	/// <param name="largeIcon">Large icon.</param>
	/// <param name="color">Color.</param>
	public static void SimpleNotification(int id, int delay, string title, string message, string smallIcon = "m_icon", string largeIcon = "large", Color color = default(Color))
	{
		SendNotification(id, delay, title, message, smallIcon, largeIcon, color);
	}

	/// <summary>
	/// Android用ローカルプッシュ通知送信
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="delay">Delay Sec.</param>
	/// <param name="title">Title.</param>
	/// <param name="message">Message.</param>
	/// <param name="smallIcon">Small icon.</param>
	/// <param name="bigIcon">Large icon.</param>
	/// <param name="bgColor">BACKGROUND color.RGB</param>
	/// <param name="sound">If set to <c>true</c> sound.</param>
	/// <param name="vibrate">If set to <c>true</c> vibrate.</param>
	/// <param name="lights">If set to <c>true</c> lights.</param>
	public static void SendNotification(int id, long delay, string title, string message, string smallIcon, string bigIcon = "large", Color32 bgColor = default(Color32), bool sound = true, bool vibrate = true, bool lights = true)
	{
		// Nothing is scheduled or recorded until push registration has completed.
		if( SingletonMonoBehaviour<PushNotificationService>.Instance.isRegist )
		{
			AndroidJavaClass CurrentActivity = new AndroidJavaClass (fullClassName);
			if (CurrentActivity != null)
			{
				Debug.Log("NotificationPlutin Call.");
				// The delay goes in milliseconds, so 90 s becomes 90000. The colour is packed as
				// R*65536 + G*256 + B, so r=255, g=128, b=0 gives 16744448. The message is passed
				// twice.
				CurrentActivity.CallStatic ("SetNotification"
					, new object[]
					{
						id,
						delay * 1000,
						title,
						message,
						message,
						sound ? 1 : 0,
						vibrate ? 1 : 0,
						lights ? 1 : 0,
						bigIcon,
						smallIcon,
						bgColor.r * 256 * 256 + bgColor.g * 256 + bgColor.b,
						mainActivityClassName
					});
			}
			// Each id is recorded once, and the list is saved after every schedule.
			if (null != m_notificationIds)
			{
				if (!m_notificationIds.Contains (id))
				{
					m_notificationIds.Add (id);
				}
			}
			SavePrefs ();
		}
	}

	/// <summary>
	/// 指定したIDの通知を取消す
	/// </summary>
	/// <param name="id">Identifier.</param>
	public static void CancelNotification(int id)
	{
		AndroidJavaClass CurrentActivity = new AndroidJavaClass (fullClassName);
		if(CurrentActivity != null){
			CurrentActivity.CallStatic ("CancelNotification",
				new object[]{id});
		}
		if (null != m_notificationIds)
		{
			if (m_notificationIds.Contains (id))
			{
				m_notificationIds.Remove (id);
				SavePrefs ();
			}
		}
	}

	/// <summary>
	/// すべての通知を取消す
	/// </summary>
	public static void CancellAll()
	{
		// Reloads the persisted ids first, replacing the in-memory list. The loop runs over a copy
		// because CancelNotification removes from the list.
		LoadPrefs ();
		if (null != m_notificationIds)
		{
			List<int> ids = new List<int> (m_notificationIds);
			foreach (var id in ids)
			{
				Debug.Log ("cancel id " + id);
				CancelNotification (id);
			}
		}
	}

	// Unity Callback Functions
	void OnApplicationPause (bool isPause)
	{
		if (isPause)
		{
		} else
		{
		}
	}

	/// <summary>
	/// IDのリスト保存
	/// </summary>
	private static void SavePrefs()
	{
		string serializedId = Serialize(m_notificationIds);

		// An empty serialization leaves the previously stored value in place.
		if(!string.IsNullOrEmpty(serializedId))
		{
			PreviewLabs.PlayerPrefs.SetString(PREFS_KEY, serializedId);
		}

	}

	/// <summary>
	/// IDのリスト読込
	/// </summary>
	private static void LoadPrefs()
	{
		string serializedData = PreviewLabs.PlayerPrefs.GetString(PREFS_KEY, string.Empty);

		if(!string.IsNullOrEmpty(serializedData))
		{
			m_notificationIds = Deserialize<List<int>>(serializedData);
		}

		if(null == m_notificationIds)
		{
			m_notificationIds = new List<int>();
		}
	}

	private static string Serialize<T>(T obj)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
		MemoryStream memoryStream = new MemoryStream();
		xmlSerializer.Serialize( memoryStream , obj );
		return System.Convert.ToBase64String(memoryStream.ToArray());
	}

	private static T Deserialize<T>(string str)
	{
		var xmlSerializer = new XmlSerializer(typeof(T));
		var memoryStream = new MemoryStream(System.Convert.FromBase64String(str));
		var settings = new XmlReaderSettings();
		// Stored data is read with DTDs prohibited and no external resolver.
		settings.DtdProcessing = DtdProcessing.Prohibit;
		settings.XmlResolver = null;
		// Data the serializer cannot read yields null, and LoadPrefs then starts an empty list.
		try
		{
			using (XmlReader reader = XmlReader.Create(memoryStream, settings))
			{
				return (T)xmlSerializer.Deserialize(reader);
			}
		}
		catch (InvalidOperationException)
		{
			// 旧形式のデータは読み込めないので破棄
			return default(T);
		}
	}
}
