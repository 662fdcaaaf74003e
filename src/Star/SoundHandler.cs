/*
 * Binds a caller to one pooled sound object and holds a reference on it while bound, which keeps
 * SoundManager.Update from recycling it. Every query and control call returns false when nothing
 * is bound.
 */
namespace Star
{
	/// <summary>
	/// SoundManagerが再生するサウンドオブジェクトのハンドラ
	/// </summary>
	public class SoundHandler
	{
		private SoundObject m_Object;

		/// <summary>SoundManagerがオブジェクトを割り当てる</summary>
		public void OnMngConstruct(SoundObject o)
		{
			// A null object leaves any current binding as it is.
			if (o != null)
			{
				m_Object = o;
				m_Object.AddRef();
			}
		}

		/// <summary>SoundManagerがオブジェクトを外す</summary>
		public void OnMngDestruct(bool stopIfStatusIsNotRemoved)
		{
			if (m_Object != null)
			{
				// Stops the sound first unless it has already been removed, then drops the
				// reference and unbinds.
				if (stopIfStatusIsNotRemoved && m_Object.GetStatus() != SoundObject.eStatus.Removed)
				{
					m_Object.Stop();
				}
				m_Object.RemoveRef();
				m_Object = null;
			}
		}

		public bool IsPrepare()
		{
			return m_Object != null && m_Object.IsPrepared();
		}

		public bool IsCompletePrepare()
		{
			return m_Object != null && m_Object.IsCompletePrepare();
		}

		public bool IsPlaying(bool isIgnorePaused = false)
		{
			// Counts only the Playing status outside the prepared state. A paused sound counts
			// only when isIgnorePaused is set.
			if (m_Object != null && m_Object.GetStatus() == SoundObject.eStatus.Playing && !m_Object.IsPrepared())
			{
				return isIgnorePaused || !m_Object.IsPaused();
			}
			return false;
		}

		public bool Stop()
		{
			return m_Object != null && m_Object.Stop();
		}

		public bool Suspend()
		{
			return m_Object != null && m_Object.Suspend();
		}

		public bool Resume()
		{
			return m_Object != null && m_Object.Resume();
		}
	}
}
