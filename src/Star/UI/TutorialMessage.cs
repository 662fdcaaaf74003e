/*
 * Tutorial overlay with four parts: a message window showing one of m_MessageObjs, a dark image
 * that can block input, an arrow that is placed and mirrored toward a target, and a finger trace
 * that loops from a start point to an end point. Open shows the message and the dark, and Clear
 * hides all four parts. Update animates the trace only while it is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	/// <summary>
	/// チュートリアルの説明, 画面を暗くする幕, 対象を指す矢印, なぞる指の表示.
	/// </summary>
	public class TutorialMessage : MonoBehaviour
	{
		/// <summary>矢印を対象のどちら側に置くか.</summary>
		public enum eArrowDirection
		{
			LeftTop,
			LeftBottom,
			RightBottom,
		}

		private const float TRACE_TIME = 1f;

		[SerializeField]
		private Canvas m_DarkCanvas;

		[SerializeField]
		private Image m_DarkImage;

		[SerializeField]
		private GameObject m_MessageWindow;

		/// <summary>eTutorialMessageListDBの順の説明.</summary>
		[SerializeField]
		private GameObject[] m_MessageObjs;

		[SerializeField]
		private RectTransform m_Arrow;

		[SerializeField]
		private RectTransform m_Trace;

		private Vector3 m_TraceSrc;
		private Vector3 m_TraceDst;
		private float m_TraceTime;

		public void Open(eTutorialMessageListDB id)
		{
			SetMessage(id);
			SetEnableMessage(true);
			SetEnableDark(true);
		}

		public void Clear()
		{
			SetEnableMessage(false);
			SetEnableDark(false);
			SetEnableArrow(false);
			SetEnableTrace(false);
		}

		public void SetMessage(eTutorialMessageListDB id)
		{
			for (int i = 0; i < m_MessageObjs.Length; i++)
			{
				m_MessageObjs[i].SetActive(i == (int)id);
			}
		}

		public void SetEnableMessage(bool flg)
		{
			m_MessageWindow.SetActive(flg);
		}

		/// <summary>
		/// 画面を暗くする. isBlockInput なら幕の下への入力を止める.
		/// </summary>
		public void SetEnableDark(bool flg, float alpha = 1f, bool isBlockInput = true)
		{
			// Alpha and blocking are written even when hiding, so SetEnableDark(false) with
			// default arguments also resets alpha to 1 and turns blocking on.
			m_DarkImage.gameObject.SetActive(flg);
			Color color = m_DarkImage.color;
			color.a = alpha;
			m_DarkImage.color = color;
			m_DarkImage.raycastTarget = isBlockInput;
		}

		/// <summary>
		/// 幕の上に出したいものはこれより大きい順にする.
		/// </summary>
		public int GetDarkCanvasSortingOrder()
		{
			return m_DarkCanvas.sortingOrder;
		}

		public void SetEnableArrow(bool flg)
		{
			m_Arrow.gameObject.SetActive(flg);
		}

		public void SetArrowPosition(Vector3 uiPosition)
		{
			m_Arrow.position = uiPosition;
		}

		/// <summary>
		/// 3D空間の位置を画面上の位置に直して矢印を置く.
		/// </summary>
		public void SetArrowWorldPosition(Vector3 worldPosition)
		{
			// World to screen uses the main camera; screen to local uses the UI camera and the
			// arrow's parent, which must be a RectTransform for the cast.
			Vector2 screenPos = Camera.main.WorldToScreenPoint(worldPosition);
			Vector2 localPos;
			RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)m_Arrow.parent, screenPos, GameSystem.Inst.UICamera, out localPos);
			m_Arrow.localPosition = localPos;
		}

		public void SetArrowDirection(eArrowDirection direction)
		{
			// The scale mirrors the arrow graphic: LeftTop gives (1, 1), LeftBottom gives (1, -1)
			// and RightBottom gives (-1, -1).
			float x = (direction == eArrowDirection.RightBottom) ? -1f : 1f;
			float y = (direction == eArrowDirection.LeftTop) ? 1f : -1f;
			m_Arrow.localScale = new Vector3(x, y, 1f);
		}

		public void SetEnableTrace(bool flg)
		{
			m_Trace.gameObject.SetActive(flg);
			// Restarting the time at zero means the finger starts again from the source point on
			// the next Update.
			m_TraceTime = 0f;
		}

		public void SetTracePosition(Vector2 src, Vector2 dst)
		{
			m_TraceSrc = new Vector3(src.x, src.y, m_Trace.position.z);
			m_TraceDst = new Vector3(dst.x, dst.y, m_Trace.position.z);
			m_TraceTime = 0f;
		}

		/// <summary>
		/// 対象からの相対位置(対象のローカル座標)でなぞる始点と終点を決める.
		/// </summary>
		public void SetTracePositionOffset(GameObject target, Vector2 srcOffset, Vector2 dstOffset)
		{
			Matrix4x4 mtx = target.transform.localToWorldMatrix;
			// Offsets are in the target's local space, so its position, rotation and scale all
			// apply. The z of the results is dropped when they are passed to SetTracePosition as
			// Vector2, which keeps the trace's own depth.
			Vector3 src = mtx.MultiplyPoint3x4(srcOffset);
			Vector3 dst = mtx.MultiplyPoint3x4(dstOffset);
			SetTracePosition(src, dst);
		}

		private void Update()
		{
			if (!m_Trace.gameObject.activeSelf)
			{
				return;
			}
			// The time wraps every TRACE_TIME seconds: 0.9 plus a 0.2 frame becomes 0.1, so the
			// finger jumps back to 10% of the way from source to destination.
			m_TraceTime = (m_TraceTime + Time.deltaTime) % TRACE_TIME;
			m_Trace.position = Vector3.Lerp(m_TraceSrc, m_TraceDst, m_TraceTime / TRACE_TIME);
		}
	}
}
