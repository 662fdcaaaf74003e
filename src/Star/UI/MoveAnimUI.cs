/*
 * Slides a RectTransform between its laid-out position and offset positions with iTween MoveTo.
 * Prepare records the current anchoredPosition as the show position and adds the serialized
 * offsets to get the hide and end positions. In return mode the end offset becomes the hide
 * offset. Prepare then parks the element at the hide position. MoveTo with isLocal animates
 * localPosition, so each play converts its target from anchored to local space. The completion
 * callbacks then snap anchoredPosition to the stored target and clear m_IsPlaying.
 */
using UnityEngine;
using System.Collections;

namespace Star.UI
{
	public class MoveAnimUI : AnimUIBase
	{
		private const float DEFAULT_DURATION = 0.1f;

		[SerializeField]
		private bool m_ReturnMode = true;
		[SerializeField] private bool m_Restart;
		[SerializeField]
		private Vector3 m_HidePos = Vector3.zero;
		[SerializeField]
		private Vector3 m_EndPos = Vector3.zero;
		[SerializeField] private float m_AnimDuration = -1;
		[SerializeField] private iTween.EaseType m_EaseType = iTween.EaseType.easeOutQuad;

		private Vector3 m_ShowPos;
		private Vector3 m_FixedHidePos;
		private Vector3 m_FixedEndPos;

		private GameObject m_GameObject;

		private RectTransform m_RectTransform;

		protected override void Prepare()
		{
			base.Prepare();

			m_GameObject = this.gameObject;

			m_RectTransform = this.GetComponent<RectTransform>();

			// Positions are fixed here, so Prepare must run while the element sits at its shown
			// layout; later layout changes are not picked up.
			m_ShowPos = m_RectTransform.anchoredPosition;
			// Example: show (0,0) with m_HidePos (0,-200) gives a hide position of (0,-200).
			m_FixedHidePos = m_ShowPos + m_HidePos;
			if (m_ReturnMode) {
				m_EndPos = m_HidePos;
			}
			m_FixedEndPos = m_ShowPos + m_EndPos;
			m_RectTransform.anchoredPosition = m_FixedHidePos;
		}

        protected override void ExecutePlayIn()
        {
            if (m_Restart) {
                m_RectTransform.anchoredPosition = m_FixedHidePos;
            }

            // The parent must have a RectTransform. Example: anchors both at (0,0), pivot
            // (0.5,0.5), and a parent 800 wide with pivot x 0.5 give an x offset of (0-0.5)*800 =
            // -400, so anchored x 100 becomes local x -300.
            RectTransform rectTransformParent = m_RectTransform.parent.GetComponent<RectTransform>();
            // MoveTo sets localPosition while the stored values are anchoredPosition, so this adds
            // the offset of the anchor reference point (between the anchors, set by the pivot)
            // from the parent pivot.
            Vector3 showPos = m_ShowPos + new Vector3(
                                (Mathf.Lerp(m_RectTransform.anchorMin.x, m_RectTransform.anchorMax.x, m_RectTransform.pivot.x) - rectTransformParent.pivot.x) * rectTransformParent.rect.width
                                , (Mathf.Lerp(m_RectTransform.anchorMin.y, m_RectTransform.anchorMax.y, m_RectTransform.pivot.y) - rectTransformParent.pivot.y) * rectTransformParent.rect.height
                            );

            iTween.Stop(m_GameObject, "move");

            float animDuration = m_AnimDuration;

            if (m_AnimDuration < 0)
            {
                animDuration = DEFAULT_DURATION;
            }

            Hashtable args = new Hashtable();
            // Only x and y are set in the args.
            args.Add("isLocal", true);
            args.Add("x", showPos.x);
            args.Add("y", showPos.y);
            args.Add("time"
                            , animDuration
                            );

            args.Add("easeType", m_EaseType);
            // The delay is fixed at 0.001 seconds; this class has no configurable delay.
            args.Add("delay", 0.001f);

            args.Add("oncomplete", "OnCompleteInMove");
            args.Add("oncompletetarget", m_GameObject);

            iTween.MoveTo(m_GameObject, args);
            
        }

        protected override void ExecutePlayOut()
        {
            if (m_Restart) {
                // With m_Restart the out move always begins from the show position.
                m_RectTransform.anchoredPosition = m_ShowPos;
            }

            // Example: with m_FixedEndPos (0,-200) and the same anchors as the in example, the
            // local target is (-400,-200).
            RectTransform rectTransformParent = m_RectTransform.parent.GetComponent<RectTransform>();
            // This one measures from the parent pivot, the same as the in conversion.
            Vector3 hidePos = m_FixedEndPos + new Vector3(
                                (Mathf.Lerp(m_RectTransform.anchorMin.x, m_RectTransform.anchorMax.x, m_RectTransform.pivot.x) - rectTransformParent.pivot.x) * rectTransformParent.rect.width
                                , (Mathf.Lerp(m_RectTransform.anchorMin.y, m_RectTransform.anchorMax.y, m_RectTransform.pivot.y) - rectTransformParent.pivot.y) * rectTransformParent.rect.height
                            );

            iTween.Stop(m_GameObject, "move");

            float animDuration = m_AnimDuration;

            if (m_AnimDuration < 0)
            {
                animDuration = DEFAULT_DURATION;
            }

            Hashtable args = new Hashtable();
            args.Add("isLocal", true);
            args.Add("x", hidePos.x);
            args.Add("y", hidePos.y);
            args.Add("time"
                            ,animDuration
                            );

            args.Add("easeType", m_EaseType);
            args.Add("delay", 0.001f);

            args.Add("oncomplete", "OnCompleteOutMove");
            args.Add("oncompletetarget", m_GameObject);

            iTween.MoveTo(m_GameObject, args);

        }

		public override void Hide()
		{
			base.Hide();

			iTween.Stop(m_GameObject, "move");

			m_RectTransform.anchoredPosition = m_FixedHidePos;
		}

		public override void Show()
		{
			base.Show();

			iTween.Stop(m_GameObject, "move");

			m_RectTransform.anchoredPosition = m_ShowPos;
		}

		/// <summary>
		/// in完了
		/// </summary>
		public void OnCompleteInMove()
		{
			// The exact anchored target is restored here, so the layout ends up in anchored terms
			// whatever local value the tween reached.
			m_RectTransform.anchoredPosition = m_ShowPos;

			m_IsPlaying = false;

			//外部コールバック
			Action_Ext.Call(OnAnimCompleteIn);
		}

		/// <summary>
		/// OUT完了
		/// </summary>
		public void OnCompleteOutMove()
		{
			// In return mode this equals the hide position, so an out followed by an in starts
			// from the same place.
			m_RectTransform.anchoredPosition = m_FixedEndPos;

			m_IsPlaying = false;

			//外部コールバック
			Action_Ext.Call(OnAnimCompleteOut);
		}
	}
}
