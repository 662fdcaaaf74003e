// Stand-in for CriWare's CriAtomExPlayback: the state of one started cue, read back by status; outputs no sound.
using UnityEngine;

public struct CriAtomExPlayback
{
	public enum Status
	{
		Prep,
		Playing,
		Removed,
	}

	private class State
	{
		public string cueName;
		public float volume;
		public float startedAt;
		public float resumedAt;
		public bool prepared;
		public bool paused;
		public bool removed;
	}

	private readonly State m_State;

	internal CriAtomExPlayback(string cueName, float volume, bool prepare, bool valid)
	{
		m_State = new State();
		m_State.cueName = cueName;
		m_State.volume = volume;
		m_State.startedAt = Time.time;
		m_State.resumedAt = Time.time;
		m_State.prepared = prepare;
		m_State.removed = !valid;
	}

	/// <summary>
	/// Prep on the frame the cue was started, Playing while paused or prepared and on the frame it
	/// was resumed; the placeholder cues hold no samples, so a running cue is over after that.
	/// </summary>
	public Status GetStatus()
	{
		if (m_State == null || m_State.removed)
		{
			return Status.Removed;
		}
		if (Time.time <= m_State.startedAt)
		{
			return Status.Prep;
		}
		if (m_State.prepared || m_State.paused || Time.time <= m_State.resumedAt)
		{
			return Status.Playing;
		}
		m_State.removed = true;
		return Status.Removed;
	}

	public bool IsPaused()
	{
		return m_State != null && (m_State.paused || m_State.prepared);
	}

	public void Pause()
	{
		if (m_State != null)
		{
			m_State.paused = true;
		}
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		if (m_State == null)
		{
			return;
		}
		bool resume = false;
		if (mode != CriAtomEx.ResumeMode.PausedPlayback && m_State.prepared)
		{
			m_State.prepared = false;
			resume = true;
		}
		if (mode != CriAtomEx.ResumeMode.PreparedPlayback && m_State.paused)
		{
			m_State.paused = false;
			resume = true;
		}
		if (resume)
		{
			m_State.resumedAt = Time.time;
		}
	}

	public void Stop()
	{
		if (m_State != null)
		{
			m_State.removed = true;
		}
	}

	internal void SetVolume(float volume)
	{
		if (m_State != null)
		{
			m_State.volume = volume;
		}
	}
}
