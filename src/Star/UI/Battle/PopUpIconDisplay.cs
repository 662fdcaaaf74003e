/*
 * Pops status icons over a target one at a time. Display queues the given icons and starts the
 * first one if nothing is showing. Each icon stays for 0.6 s, then Update moves on to the next,
 * and an empty queue hides both the icon and the miss text. The screen position is set from the
 * main camera when each icon starts, not every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// 状態変化のポップアップアイコン. 渡されたアイコンを対象の上に1つずつ出す.
	public class PopUpIconDisplay : MonoBehaviour
	{
		private const float DISPLAY_SEC = 0.6f;

		[SerializeField]
		private Image m_Icon = null;
		[SerializeField]
		private Text m_MissText = null;
		// ePopUpStateIconType 順の絵.
		[SerializeField]
		private Sprite[] m_Sprites = null;

		/// <summary>
		/// Pending icons; several Display calls add to the same queue.
		/// </summary>
		private Queue<SkillActionEffectSet.IconData> m_Queue = new Queue<SkillActionEffectSet.IconData>();
		/// <summary>
		/// Only the latest Display call's target and offset are kept, so icons still queued from an
		/// earlier call appear at the new target.
		/// </summary>
		private Transform m_TargetTransform;
		private float m_OffsetY;
		private float m_Sec;

		public void Setup()
		{
			m_Queue.Clear();
			m_Sec = 0f;
			m_Icon.gameObject.SetActive(false);
			m_MissText.gameObject.SetActive(false);
		}

		public void Display(List<SkillActionEffectSet.IconData> iconDatas, Transform targetTransform, float offsetYfromTargetTransform)
		{
			// A null list changes nothing, not even the target.
			if (iconDatas == null)
			{
				return;
			}
			m_TargetTransform = targetTransform;
			m_OffsetY = offsetYfromTargetTransform;
			for (int i = 0; i < iconDatas.Count; i++)
			{
				m_Queue.Enqueue(iconDatas[i]);
			}
			// Starts at once only when idle; otherwise the new icons wait behind the one being
			// shown.
			if (m_Sec <= 0f)
			{
				Next();
			}
		}

		public bool IsPlaying()
		{
			// Counts both the icon being shown and the ones still waiting, so callers wait for the
			// whole queue.
			return m_Sec > 0f || m_Queue.Count > 0;
		}

		private void Next()
		{
			if (m_Queue.Count == 0)
			{
				m_Icon.gameObject.SetActive(false);
				m_MissText.gameObject.SetActive(false);
				return;
			}
			SkillActionEffectSet.IconData data = m_Queue.Dequeue();
			int idx = (int)data.m_IconType;
			// An out-of-range type keeps the previous sprite.
			if (m_Sprites != null && idx >= 0 && idx < m_Sprites.Length)
			{
				m_Icon.sprite = m_Sprites[idx];
			}
			// A miss shows the text instead of the icon.
			m_Icon.gameObject.SetActive(!data.m_IsMiss);
			m_MissText.gameObject.SetActive(data.m_IsMiss);
			if (m_TargetTransform != null && Camera.main != null)
			{
				// For example, an offset of 1.5 places the icon 1.5 world units above the target's
				// origin, converted to screen pixels.
				transform.position = Camera.main.WorldToScreenPoint(m_TargetTransform.position + new Vector3(0f, m_OffsetY, 0f));
			}
			m_Sec = DISPLAY_SEC;
		}

		private void Update()
		{
			if (m_Sec <= 0f)
			{
				return;
			}
			m_Sec -= Time.deltaTime;
			if (m_Sec <= 0f)
			{
				// Set to 0 before Next so that, once the queue is empty, IsPlaying reports false.
				m_Sec = 0f;
				Next();
			}
		}
	}
}
