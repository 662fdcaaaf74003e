/*
 * Fades a CanvasGroup's alpha between a hidden and a shown value with iTween value tweens, as one
 * animation started through the AnimUIBase reserve-and-Update cycle. Prepare caches the
 * CanvasGroup, sets alpha to the hide value and, in return mode, makes the out target equal the
 * hide value. Each play stops the running "value" tween and starts a new one from the current
 * alpha. iTween then calls OnUpdateAlpha every step and a completion method at the end, which
 * snaps alpha, clears m_IsPlaying and fires the base callback. Hide and Show stop the tween and
 * set alpha at once.
 */
using UnityEngine;
using System.Collections;

namespace Star.UI
{
	[RequireComponent(typeof(CanvasGroup))]
	public class AlphaAnimUI : AnimUIBase
	{
		private const float DEFAULT_DURATION = 0.1f;

		[SerializeField] private bool m_ReturnMode = true;
		[SerializeField] private bool m_Restart;
		[SerializeField] private float m_HideAlpha = 0.0f;
		[SerializeField] private float m_ShowAlpha = 1.0f;
		[SerializeField] private float m_EndAlpha = 0.0f;
		/// <summary>
		/// A negative duration means DEFAULT_DURATION is used; zero is passed through unchanged.
		/// </summary>
		[SerializeField] private float m_AnimDuration = -1;
		[SerializeField] private iTween.EaseType m_EaseType = iTween.EaseType.easeOutQuad;
		[SerializeField]
		private float m_Delay;
		private GameObject m_GameObject;
		private CanvasGroup m_CanvasGroup;

		protected override void Prepare()
		{
			base.Prepare();

			m_GameObject = this.gameObject;

			m_CanvasGroup = GetComponent<CanvasGroup>();
			m_CanvasGroup.alpha = m_HideAlpha;

			// In return mode the out fade goes back to the hide alpha, overwriting any serialized
			// m_EndAlpha.
			if (m_ReturnMode) {
				m_EndAlpha = m_HideAlpha;
			}

			m_IsDonePrepare = true;
		}

        protected override void ExecutePlayIn()
        {
            // With m_Restart the fade always begins from m_HideAlpha instead of wherever an
            // earlier tween stopped.
            if (m_Restart) {
                m_CanvasGroup.alpha = m_HideAlpha;
            }

            // Stopping the previous "value" tween keeps two tweens from writing alpha when play is
            // triggered again mid-fade.
            iTween.Stop(m_GameObject, "value");

            float animDuration = m_AnimDuration;

            if (m_AnimDuration < 0)
            {
                animDuration = DEFAULT_DURATION;
            }

            Hashtable args = new Hashtable();
            // Starting from the current alpha lets an interrupted fade carry on, e.g. an out fade
            // stopped at 0.4 makes the next in fade run 0.4 to m_ShowAlpha.
            args.Add("from", m_CanvasGroup.alpha);
            args.Add("to", m_ShowAlpha);
            args.Add("time"
                , animDuration
            );
            args.Add("delay", 0.001f + m_Delay);
            args.Add("easeType", m_EaseType);
            // These callback names are looked up by string on the target object, so they must
            // match the public methods below.
            args.Add("onupdate", "OnUpdateAlpha");
            args.Add("onupdatetarget", m_GameObject);
            args.Add("oncomplete", "OnCompleteInAlpha");
            args.Add("oncompletetarget", m_GameObject);

            iTween.ValueTo(m_GameObject, args);
        }

        protected override void ExecutePlayOut()
        {
            if (m_Restart) {
                m_CanvasGroup.alpha = m_ShowAlpha;
            }

            iTween.Stop(m_GameObject, "value");

            float animDuration = m_AnimDuration;
            if (m_AnimDuration < 0)
            {
                animDuration = DEFAULT_DURATION;
            }

            Hashtable args = new Hashtable();
            args.Add("from", m_CanvasGroup.alpha);
            args.Add("to", m_EndAlpha);
            args.Add("time"
                , animDuration
            );
            args.Add("delay", 0.001f + m_Delay);
            args.Add("easeType", m_EaseType);
            args.Add("onupdate", "OnUpdateAlpha");
            args.Add("onupdatetarget", m_GameObject);
            args.Add("oncomplete", "OnCompleteOutAlpha");
            args.Add("oncompletetarget", m_GameObject);

            iTween.ValueTo(m_GameObject, args);
        }

		public override void Hide()
		{
			base.Hide();

			iTween.Stop(m_GameObject, "value");
			m_CanvasGroup.alpha = m_HideAlpha;
		}

		public override void Show()
		{
			base.Show();

			iTween.Stop(m_GameObject, "value");
			m_CanvasGroup.alpha = m_ShowAlpha;
		}

		public void OnUpdateAlpha(float value)
		{
			m_CanvasGroup.alpha = value;
		}

		/// <summary>
		/// in完了
		/// </summary>
		public void OnCompleteInAlpha()
		{
			// Alpha is set to the exact target before m_IsPlaying is cleared, and AnimUIPlayer
			// polls that flag to detect the end.
			m_CanvasGroup.alpha = m_ShowAlpha;

			m_IsPlaying = false;

			//外部コールバック
			Action_Ext.Call(OnAnimCompleteIn);
		}

		/// <summary>
		/// OUT完了
		/// </summary>
		public void OnCompleteOutAlpha()
		{
			m_CanvasGroup.alpha = m_EndAlpha;

			m_IsPlaying = false;

			//外部コールバック
			Action_Ext.Call(OnAnimCompleteOut);
		}
	}
}
