/*
 * Marks a skill target in screen space. Setup hides the marker in Normal mode, and SetMode shows
 * only the child object that matches the mode. SetTransform picks the transform to follow, and
 * from then on the marker projects that transform's position plus the offset through the main
 * camera every frame.
 */
using UnityEngine;

namespace Star.UI.Battle
{
	// 技の対象マーカー. 対象キャラの位置を毎フレーム追う.
	public class TargetMarker : MonoBehaviour
	{
		public enum eMode
		{
			Normal,
			Weak,	// 弱点を突く.
			Resist,	// 耐性がある.
		}

		// eMode ごとの見た目.
		[SerializeField]
		private GameObject m_NormalObj = null;
		[SerializeField]
		private GameObject m_WeakObj = null;
		[SerializeField]
		private GameObject m_ResistObj = null;

		private BattleUI m_Owner;
		private Transform m_RefTransform;
		private Vector3 m_Offset;
		private eMode m_Mode = eMode.Normal;

		public eMode Mode { get { return m_Mode; } }

		public void Setup(BattleUI owner)
		{
			m_Owner = owner;
			SetMode(eMode.Normal);
			SetEnableRender(false);
		}

		public void SetEnableRender(bool flg)
		{
			gameObject.SetActive(flg);
		}

		public void SetMode(eMode mode)
		{
			m_Mode = mode;
			m_NormalObj.SetActive(mode == eMode.Normal);
			m_WeakObj.SetActive(mode == eMode.Weak);
			m_ResistObj.SetActive(mode == eMode.Resist);
		}

		public void SetTransform(Transform refTransform, Vector3 offsetFromRefTransform)
		{
			m_RefTransform = refTransform;
			m_Offset = offsetFromRefTransform;
			UpdatePosition();
		}

		/// <summary>
		/// Running in LateUpdate lets the target finish its own movement for the frame before the
		/// marker is placed.
		/// </summary>
		private void LateUpdate()
		{
			UpdatePosition();
		}

		// 対象のワールド位置を画面上の位置にする.
		private void UpdatePosition()
		{
			// With no target yet, or no main camera, the marker keeps its last position.
			if (m_RefTransform == null || Camera.main == null)
			{
				return;
			}
			transform.position = Camera.main.WorldToScreenPoint(m_RefTransform.position + m_Offset);
		}
	}
}
