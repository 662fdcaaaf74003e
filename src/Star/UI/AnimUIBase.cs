/*
 * Base for one UI animation component. PlayIn and PlayOut only reserve a mode and mark
 * m_IsPlaying, and the next Update starts it through the subclass's ExecutePlayIn or
 * ExecutePlayOut. Subclasses clear m_IsPlaying when they finish. Show and Hide run Prepare if
 * needed and cancel any reserved play. Prepare is guarded by m_IsDonePrepare and is reached from
 * Start, Show or Hide.
 */
using UnityEngine;

namespace Star.UI
{
	public abstract class AnimUIBase : MonoBehaviour
	{
		protected bool m_IsPlaying;
		public bool IsPlaying { get { return this.m_IsPlaying; } }

		protected bool m_IsDonePrepare = false;

        protected enum ePlayMode
        { 
            None = 0,
            In,
            Out,
        }
		protected ePlayMode m_ReservePlay = ePlayMode.None;

		public void PlayIn()
		{
			m_ReservePlay = ePlayMode.In;

			// The flag is set at request time, so a poller sees the animation as playing even
			// before Update starts it.
			m_IsPlaying = true;
		}

		public void PlayOut()
		{
			m_ReservePlay = ePlayMode.Out;

			m_IsPlaying = true;
		}

		public virtual void Show()
		{
			if (!m_IsDonePrepare) {
				this.Prepare();
			}

			m_ReservePlay = ePlayMode.None;
			m_IsPlaying = false;
		}

		public virtual void Hide()
		{
			if (!m_IsDonePrepare) {
				this.Prepare();
			}

			m_ReservePlay = ePlayMode.None;
			m_IsPlaying = false;
		}

		protected virtual void Prepare()
		{
			m_IsDonePrepare = true;
		}

		public virtual void Start()
		{
			if (!m_IsDonePrepare) {
				this.Prepare();
			}
		}

		protected virtual void Update()
		{
			switch (m_ReservePlay)
			{
				case ePlayMode.In:
					{
						// The reserve is cleared before executing, so each request starts once,
						// and a second request in the same frame replaces the first.
						m_ReservePlay = ePlayMode.None;
						this.ExecutePlayIn();
					}
					break;
				case ePlayMode.Out:
					{
						m_ReservePlay = ePlayMode.None;
						this.ExecutePlayOut();
					}
					break;
			}
		}

		protected abstract void ExecutePlayIn();
		protected abstract void ExecutePlayOut();

		public System.Action OnAnimCompleteIn;
		public System.Action OnAnimCompleteOut;
	}
}
