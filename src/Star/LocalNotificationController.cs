/*
 * Schedules and cancels Android local notifications by static calls into a Java helper class. It
 * keeps the ids it has scheduled in a static list, saved as JSON, so every tracked notification
 * can still be cancelled in a later session. Awake must run first: it creates the list and fills
 * it from the saved JSON. SendNotification and UnregisterNotification each add or remove one id
 * and write the list back. UnregisterNotificationAll reloads the saved list and cancels each id in
 * turn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Star
{
    public class LocalNotificationController : MonoBehaviour
    {
        /// <summary>
        /// クラス名
        /// </summary>
        private const string fullClassName = "com.amazonaws.unity.NotificationUtils";

        /// <summary>
        /// メインアクティビティのクラス名
        /// </summary>
        private const string mainActivityClassName = "com.amazonaws.unity.CustomUnityPlayerActivity";

        /// <summary>
        /// 保存キー
        /// </summary>
        private const string PREFS_KEY = "LocalNotificationIds";

        /// <summary>
        /// 登録したノーチIDリスト
        /// </summary>
        private static List<int> m_notificationIds;

        /// <summary>
        /// 初期化
        /// </summary>
        private void Awake()
        {
            // The static list starts empty and is then filled with the ids saved in earlier sessions.
            m_notificationIds = new List<int>();
            LoadPrefs();
        }

        public static void RegisterForNotifications()
        {

        }

        /// <summary>
        /// 簡易的なローカル通知登録
        /// </summary>
        public static void SimpleNotification(int id, TimeSpan delay, string title, string message, string smallIcon = "m_icon", string largeIcon = "", Color color = new Color())
        {
            // TotalSeconds is cast to int, so the fraction is dropped: a delay of 90.7 seconds
            // becomes 90.
            SimpleNotification(id, (int)delay.TotalSeconds, title, message, smallIcon, largeIcon, color);
        }

        /// <summary>
        /// 簡易的なローカル通知登録、簡易だけど細部の設定はできる
        /// </summary>
        public static void SimpleNotification(int id, int delay, string title, string message, string smallIcon = "m_icon", string largeIcon = "", Color color = new Color())
        {
            // Sound, vibration and lights are always on here; only SendNotification lets a caller
            // turn them off.
            SendNotification(id, delay, title, message, smallIcon, largeIcon, color, true, true, true);
        }

        /// <summary>
        /// ローカル通知登録
        /// </summary>
        public static void SendNotification(int id, long delay, string title, string message, string smallIcon, string bigIcon = "", Color32 bgColor = new Color32(), bool sound = true, bool vibrate = true, bool lights = true)
        {
            AndroidJavaClass notification = new AndroidJavaClass(fullClassName);

            if (notification != null)
            {
                Debug.Log("NotificationPlutin Call.");
                // The delay is sent in milliseconds (seconds times 1000, done in long), the flags
                // as 1 or 0, and the colour packed as 0xRRGGBB: r=255, g=128, b=0 gives 16711680 +
                // 32768 + 0 = 16744448. Alpha is dropped, and the default colour packs to 0.
                notification.CallStatic("RegisterLocalNotification", new object[] { id, delay * 1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, smallIcon, bgColor.r * 65536 + bgColor.g * 256 + bgColor.b, mainActivityClassName });
            }
            else
            {

            }

            if(m_notificationIds != null)
            {
                // The Contains check keeps each id in the list at most once, even when the same id
                // is scheduled more than once.
                if (!m_notificationIds.Contains(id))
                {
                    m_notificationIds.Add(id);
                }

            }

            // The list is written back after every send, so the ids outlive a restart and
            // UnregisterNotificationAll can still find them.
            SavePrefs();
        }

        /// <summary>
        /// ローカル通知削除
        /// </summary>
        public static void UnregisterNotification(int id)
        {
            AndroidJavaClass notification = new AndroidJavaClass(fullClassName);

            if (notification != null)
            {
                notification.CallStatic("UnregisterLocalNotification", new object[1] { id });
            }

            if (m_notificationIds != null)
            {
                if (m_notificationIds.Contains(id))
                {
                    m_notificationIds.Remove(id);
                    SavePrefs();
                }
            }
        }

        /// <summary>
        /// ローカル通知削除(全て)
        /// </summary>
        public static void UnregisterNotificationAll()
        {
            // Reloading replaces the in-memory list with the saved one when saved data exists, and
            // leaves a non-null list either way.
            LoadPrefs();

            if (m_notificationIds != null)
            {
                // A copy is iterated because UnregisterNotification removes ids from
                // m_notificationIds, and changing a List while a foreach runs over it throws
                // InvalidOperationException.
                var idList = new List<int>(m_notificationIds);

                foreach (int notificationId in idList)
                {
                    Debug.Log("cancel id " + notificationId);
                    UnregisterNotification(notificationId);
                }
            }
        }

        /// <summary>
        /// アプリのポーズ状態変化
        /// </summary>
        private void OnApplicationPause(bool isPause)
        {
            if (isPause)
            {

            }
            else
            {

            }
        }

        private static void SavePrefs()
        {
            var data = Serialize(m_notificationIds);
            // An empty string is never written, so the key keeps its earlier value in that case.
            if (!string.IsNullOrEmpty(data))
            {
                PreviewLabs.PlayerPrefs.SetString(PREFS_KEY, data);
            }
        }

        private static void LoadPrefs()
        {
            var data = PreviewLabs.PlayerPrefs.GetString(PREFS_KEY, string.Empty);
            if (!string.IsNullOrEmpty(data))
            {
                // Malformed JSON makes Deserialize return null, which the next check turns into an
                // empty list; with nothing saved, the list keeps what it already held.
                m_notificationIds = Deserialize<List<int>>(data);
            }

            if (m_notificationIds == null)
            {
                m_notificationIds = new List<int>();
            }
        }

        private static string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        private static T Deserialize<T>(string str)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(str);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }
    }
}
