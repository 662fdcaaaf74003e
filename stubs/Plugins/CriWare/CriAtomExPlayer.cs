// Stand-in for CriWare's CriAtomExPlayer: keeps the cue and parameters and hands out playbacks; outputs no sound, and logs each cue started.
using System.Collections.Generic;

public class CriAtomExPlayer
{
	private CriAtomExAcb m_Acb;
	private string m_CueName;
	private float m_Volume = 1.0f;
	private long m_StartTimeMs;
	private float m_AttackTimeMs;
	private float m_ReleaseTimeMs;
	private readonly List<CriAtomExPlayback> m_Playbacks = new List<CriAtomExPlayback>();

	public void SetCue(CriAtomExAcb acb, string name)
	{
		m_Acb = acb;
		m_CueName = name;
	}

	public void SetVolume(float volume)
	{
		m_Volume = volume;
	}

	public void SetStartTime(long startTimeMs)
	{
		m_StartTimeMs = startTimeMs;
	}

	public void SetEnvelopeAttackTime(float attackTimeMs)
	{
		m_AttackTimeMs = attackTimeMs;
	}

	public void SetEnvelopeReleaseTime(float releaseTimeMs)
	{
		m_ReleaseTimeMs = releaseTimeMs;
	}

	public void ResetParameters()
	{
		m_Volume = 1.0f;
		m_StartTimeMs = 0;
		m_AttackTimeMs = 0.0f;
		m_ReleaseTimeMs = 0.0f;
	}

	public CriAtomExPlayback Start()
	{
		// the log records each cue started, as it would be heard
		UnityEngine.Debug.Log("CriAtomExPlayer.Start " + m_CueName);
		return Begin(false);
	}

	public CriAtomExPlayback Prepare()
	{
		return Begin(true);
	}

	/// <summary>Applies the current parameters to a playback of this player.</summary>
	public void Update(CriAtomExPlayback playback)
	{
		playback.SetVolume(m_Volume);
	}

	public void Dispose()
	{
		for (int i = 0; i < m_Playbacks.Count; i++)
		{
			m_Playbacks[i].Stop();
		}
		m_Playbacks.Clear();
	}

	private CriAtomExPlayback Begin(bool prepare)
	{
		// A cue that the loaded sheet does not hold cannot start, as with the real player.
		bool valid = m_Acb != null && m_Acb.Exists(m_CueName);
		CriAtomExPlayback playback = new CriAtomExPlayback(m_CueName, m_Volume, prepare, valid);
		m_Playbacks.RemoveAll(p => p.GetStatus() == CriAtomExPlayback.Status.Removed);
		m_Playbacks.Add(playback);
		return playback;
	}
}
