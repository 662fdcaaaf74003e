/*
 * Captures every Unity log message into a queue of the latest 30 entries and draws them
 * full-screen with IMGUI, with colour tags chosen by log type. A button in the bottom-right corner
 * shows or hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	/// <summary>
	/// デバッグを表示するクラス.
	/// デバッグビルド時にDebugLog出力を参照できるように.
	/// </summary>
	public class DebugDisplay : MonoBehaviour
	{
		private const int LOG_MAX = 30;

		/// <summary>
		/// When the queue is full, the oldest entry is dequeued before a new one is added, so it
		/// never holds more than LOG_MAX entries.
		/// </summary>
		private Queue<string> m_LogStack = new Queue<string>(LOG_MAX);

		public bool m_IsFlg = true;

		/// <summary>
		/// 起動時呼び出し.
		/// </summary>
		private void Awake()
		{
			// Registers for all log messages from the start of this component's life.
			Application.logMessageReceived += LogCallback;
		}

		/// <summary>
		/// ログ出力コールバック.
		/// </summary>
		public void LogCallback(string condition, string stackTrace, LogType type)
		{
			string st = null;
			string color = null;

			switch (type)
			{
				case LogType.Warning:
					// Drops the first stack-trace line; if there is no newline, IndexOf gives -1,
					// so Remove(0, 0) removes nothing.
					st = stackTrace.Remove(0, stackTrace.IndexOf("\n") + 1);
					color = "yellow";
					break;

				case LogType.Exception:
				case LogType.Error:
					st = stackTrace.Remove(0, stackTrace.IndexOf("\n") + 1);
					color = "red";
					break;

				case LogType.Assert:
					// Assert messages keep the full stack trace.
					st = stackTrace;
					color = "red";
					break;
			}

			if (m_LogStack.Count == LOG_MAX)
			{
				m_LogStack.Dequeue();
			}

			string log = string.Format("<color={0}>{1}</color> <color=white>on {2}</color>", color, condition, st);
			m_LogStack.Enqueue(log);
		}

		void OnGUI()
		{
			// The button is drawn on every OnGUI call, even while the log panel is hidden.
			if (UnityEngine.GUI.Button(new Rect(Screen.width - 200, Screen.height - 100, 200, 100), "debug.log on/off"))
			{
				m_IsFlg = !m_IsFlg;
			}

			if (m_LogStack == null)
			{
				return;
			}

			// Draw to display
			if (m_IsFlg)
			{
				float padding = 16.0f;
				Rect rect = new Rect(padding, padding, Screen.width - padding * 2.0f, Screen.height - padding * 2.0f);

				GUI.Box(rect, string.Empty);

				GUILayout.BeginArea(rect);
				GUIStyle style = new GUIStyle();
				style.wordWrap = true;
				style.fontSize = 16;

				foreach (var l in m_LogStack)
				{
					GUILayout.Label(l, style);
				}
				GUILayout.EndArea();
			}
		}
	}
}
