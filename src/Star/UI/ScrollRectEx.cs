/*
 * Adds drag tracking to ScrollRect by handling the begin and end drag events and counting time in
 * Update while a drag is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// ドラッグ中かとドラッグを始めてからの時間が分かるScrollRect.
	/// </summary>
	public class ScrollRectEx : ScrollRect, IBeginDragHandler, IEndDragHandler
	{
		private bool m_IsDrag;
		private float m_DragTime;

		public bool IsDrag
		{
			get { return m_IsDrag; }
		}

		/// <summary>ドラッグを始めてからの秒数.</summary>
		public float DragTime
		{
			get { return m_DragTime; }
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			m_IsDrag = true;
			m_DragTime = 0f;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			m_IsDrag = false;
		}

		/// <summary>
		/// 指が離れていなくてもドラッグを終わったことにする.
		/// </summary>
		public void ReleaseDrag()
		{
			m_IsDrag = false;
		}

		private void Update()
		{
			if (m_IsDrag)
			{
				// This uses unscaled time, so the count keeps running when the time scale is zero.
				m_DragTime += Time.unscaledDeltaTime;
			}
		}
	}
}
