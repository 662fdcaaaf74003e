/*
 * Scales a RectTransform between a hide scale and a show scale with iTween ScaleTo. Prepare sets
 * the local scale to m_HideScale and, in return mode, makes the out target equal to it. Each play
 * stops the running "scale" tween and tweens from the current scale to the target. Completion
 * snaps to the exact scale, clears m_IsPlaying and fires the base callback. Show also activates
 * the GameObject.
 */
using UnityEngine;
using System.Collections;

namespace Star.UI
{
	public class ScaleAnimUI : AnimUIBase
	{
		private const float DEFAULT_DURATION = 0.1f;

		[SerializeField] private bool m_ReturnMode = true;
		[SerializeField] private bool m_Restart;
		/// <summary>
		/// The default zero scale makes a hidden element collapse to no size.
		/// </summary>
		[SerializeField] private Vector3 m_HideScale = Vector3.zero;
		[SerializeField] private Vector3 m_ShowScale = Vector3.one;
		[SerializeField] private Vector3 m_EndScale = Vector3.zero;
		/// <summary>
		/// A negative duration means DEFAULT_DURATION is used.
		/// </summary>
		[SerializeField] private float m_AnimDuration = -1;
		[SerializeField] private iTween.EaseType m_EaseType = iTween.EaseType.easeOutQuad;
		[SerializeField]
		private float m_Delay;
		private GameObject m_GameObject;

		private RectTransform m_RectTransform;

		protected override void Prepare ()
		{
			base.Prepare();

			m_GameObject = this.gameObject;

			m_RectTransform = this.GetComponent<RectTransform>();
			m_RectTransform.localScale = m_HideScale;
			// In return mode any serialized m_EndScale is overwritten, so out shrinks back to the
			// hide scale.
			if (m_ReturnMode) {
				m_EndScale = m_HideScale;
			}
			m_IsDonePrepare = true;
		}

        protected override void ExecutePlayIn()
        {
            if (m_Restart) {
                m_RectTransform.localScale = m_HideScale;
            }

            // Stopping the previous "scale" tween keeps an interrupted out from competing with
            // this in.
            iTween.Stop(m_GameObject, "scale");

            float animDuration = m_AnimDuration;

            if (m_AnimDuration < 0)
            {
                animDuration = DEFAULT_DURATION;
            }

            Hashtable args = new Hashtable();
            // Only x and y are given in the args.
            args.Add("x", m_ShowScale.x);
            args.Add("y", m_ShowScale.y);
            args.Add("time"
                , animDuration
            );
            // For m_Delay 0 the tween waits 0.001 seconds.
            args.Add("delay", 0.001f + m_Delay);
            args.Add("easeType", m_EaseType);
            args.Add("oncomplete", "OnCompleteIn");
            args.Add("oncompletetarget", m_GameObject);

            iTween.ScaleTo(m_GameObject, args);

        }

        protected override void ExecutePlayOut()
        {
            if (m_Restart) {
                m_RectTransform.localScale = m_ShowScale;
            }

            iTween.Stop(m_GameObject, "scale");

            float animDuration = m_AnimDuration;

            if (m_AnimDuration < 0)
            {
                animDuration = DEFAULT_DURATION;
            }

            Hashtable args = new Hashtable();
            args.Add("x", m_EndScale.x);
            args.Add("y", m_EndScale.y);
            args.Add("time"
                , animDuration
            );
            args.Add("delay", 0.001f + m_Delay);
            args.Add("easeType", m_EaseType);
            args.Add("oncomplete", "OnCompleteOut");
            args.Add("oncompletetarget", m_GameObject);

            iTween.ScaleTo(m_GameObject, args);
        }

		public override void Hide()
		{
			base.Hide();

			iTween.Stop(m_GameObject, "scale");

			m_RectTransform.localScale = m_HideScale;
		}

		public override void Show()
		{
			base.Show();
			// Activates the object so a shown element is visible even if it had been deactivated
			// while hidden.
			this.gameObject.SetActive(true);

			iTween.Stop(m_GameObject, "scale");

			m_RectTransform.localScale = m_ShowScale;
		}

		/// <summary>
		/// in完了
		/// </summary>
		public void OnCompleteIn()
		{
			// The exact scale is set before m_IsPlaying is cleared, so AnimUIPlayer sees the final
			// size when it detects the end.
			m_RectTransform.localScale = m_ShowScale;

			m_IsPlaying = false;

			//外部コールバック
			Action_Ext.Call(OnAnimCompleteIn);
		}

		/// <summary>
		/// OUT完了
		/// </summary>
		public void OnCompleteOut()
		{
			m_RectTransform.localScale = m_EndScale;

			m_IsPlaying = false;

			//外部コールバック
			Action_Ext.Call(OnAnimCompleteOut);
		}
	}
}
