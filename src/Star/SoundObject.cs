/*
 * Wraps one CriAtomExPlayer and the playback handle from its last start, giving callers play,
 * prepare, pause, resume and stop operations. Play and Prepare both reset the player's parameters,
 * apply volume, start time and optional fades, set the cue and store the new playback. Prepare
 * leaves m_IsPrepared set, so the next Resume starts the prepared sound instead of unpausing.
 * After Destroy disposes the player, every method returns false or None.
 */
namespace Star
{
	public class SoundObject
	{
		private CriAtomExPlayer m_Player;
		private CriAtomExPlayback m_Playback;

		private bool m_NeedToPlayerUpdateAll;
		private string m_CueSheet;
		private string m_CueName;
		private float m_Volume = 1.0f;
		private bool m_IsPrepared = false;
		private int m_StartTimeMiliSec;

		/// <summary>
		/// -1 means no fade, because Play and Prepare only apply values of 0 or more.
		/// </summary>
		private int m_FadeInMiliSec = -1;
		private int m_FadeOutMiliSec = -1;

		public enum eStatus
		{
			None = -1,

			Prepare = 1,
			Playing = 2,
			Removed = 3,
		}

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public SoundObject()
		{
			m_Player = new CriAtomExPlayer();
		}

		public string CueSeet
		{
			get { return m_CueSheet; }
		}
		public string CueName
		{
			get { return m_CueName; }
		}
		/// <summary>参照数.0なら解放.</summary>
		public byte Ref { get; private set; }
		/// <summary>ハンドルは参照されているという設定をする.</summary>
		public void AddRef()
		{
			// Only 0 or 1 is ever stored, so repeated AddRef calls do not stack and one RemoveRef
			// clears the flag.
			Ref = 1;
		}
		/// <summary>ハンドルは参照されていないという設定をする.</summary>
		public void RemoveRef()
		{
			Ref = 0;
		}

		public void Destroy()
		{
			if( m_Player != null )
			{
				// Every other method checks for a null player, so calls after Destroy do nothing.
				m_Player.Dispose();
				m_Player = null;
			}
		}

		public void Update()
		{
			if( m_Player == null )
			{
				return;
			}
			// Works only when m_NeedToPlayerUpdateAll is set; Play and Prepare push their settings
			// through their own Update call.
			if( m_NeedToPlayerUpdateAll )
			{
				m_Player.Update(m_Playback);
				m_NeedToPlayerUpdateAll = false;
			}
		}

		public eStatus GetStatus()
		{
			if( m_Player != null )
			{
				// Statuses other than the three handled here fall through to None.
				switch( m_Playback.GetStatus() )
				{
					case CriAtomExPlayback.Status.Prep:
						return eStatus.Prepare;
					case CriAtomExPlayback.Status.Playing:
						return eStatus.Playing;
					case CriAtomExPlayback.Status.Removed:
						return eStatus.Removed;
				}
			}
			return eStatus.None;
		}

		/// <summary>プレパレートし終わっているか.</summary>
		public bool IsCompletePrepare()
		{
			// True only after Prepare and before the Resume that clears m_IsPrepared, once the
			// playback reports Playing.
			if( m_Player != null &&
				m_IsPrepared == true &&
				GetStatus() == eStatus.Playing )
			{
				return true;
			}
			return false;
		}

		/// <summary>ポーズ中か.</summary>
		public bool IsPaused()
		{
			if( m_Player != null )
			{
				return m_Playback.IsPaused();
			}
			return false;
		}

		/// <summary>プレパレート中か.</summary>
		public bool IsPrepared()
		{
			return m_IsPrepared;
		}

		public bool Play(
			string cueSheet,
			string cueName,
			float volume,
			int startTimeMiliSec,
			int fadeInMiliSec,
			int fadeOutMiliSec
		)
		{
			if( m_Player == null ) return false;
			m_CueSheet = cueSheet;
			m_CueName = cueName;
			m_Volume = volume;
			m_StartTimeMiliSec = startTimeMiliSec;
			m_FadeInMiliSec = fadeInMiliSec;
			m_FadeOutMiliSec = fadeOutMiliSec;

			// Earlier settings are cleared first, because the fade setters below are skipped for
			// negative values and would otherwise leave the previous fade in effect.
			m_Player.ResetParameters();
			m_Player.SetVolume(volume);
			m_Player.SetStartTime(startTimeMiliSec);

			if( fadeInMiliSec >= 0 ) m_Player.SetEnvelopeAttackTime((float)fadeInMiliSec);
			if( fadeOutMiliSec >= 0 ) m_Player.SetEnvelopeReleaseTime((float)fadeOutMiliSec);

			m_Player.SetCue( CriAtom.GetAcb( m_CueSheet ), m_CueName );
			m_Playback = m_Player.Start();
			// Applies the parameters to the playback that was just started.
			m_Player.Update(m_Playback);
			// Marks this as a normal playback, so Resume uses paused-playback mode.
			m_IsPrepared = false;
			return true;
		}

		/// <summary>
		/// Replays with the last stored values; Prepare does not store fade times, so those come
		/// from the last Play call.
		/// </summary>
		public bool Play()
		{
			return Play(
				m_CueSheet,
				m_CueName,
				m_Volume,
				m_StartTimeMiliSec,
				m_FadeInMiliSec,
				m_FadeOutMiliSec
				);
		}

		public bool Prepare(
			string cueSheet,
			string cueName,
			float volume,
			int startTimeMiliSec,
			int fadeInMiliSec,
			int fadeOutMiliSec
		)
		{
			if( m_Player == null ) return false;
			m_CueSheet = cueSheet;
			m_CueName = cueName;
			m_Volume = volume;
			m_StartTimeMiliSec = startTimeMiliSec;
			m_Player.ResetParameters();
			m_Player.SetVolume(volume);
			m_Player.SetStartTime(startTimeMiliSec);

			if( fadeInMiliSec >= 0 ) m_Player.SetEnvelopeAttackTime((float)fadeInMiliSec);
			if( fadeOutMiliSec >= 0 ) m_Player.SetEnvelopeReleaseTime((float)fadeOutMiliSec);

			m_Player.SetCue( CriAtom.GetAcb( m_CueSheet ), m_CueName );
			m_Playback = m_Player.Prepare();
			m_Player.Update(m_Playback);
			// Tells Resume to start this playback in prepared mode the first time.
			m_IsPrepared = true;
			return true;
		}

		public bool Stop()
		{
			if( m_Player == null ) return false;
			m_Playback.Stop();
			return true;
		}

		/// <summary>ポーズ.</summary>
		public bool Suspend()
		{
			if( m_Player == null ) return false;
			m_Playback.Pause();
			return true;
		}

		/// <summary>ポーズの再生再開.</summary>
		public bool Resume()
		{
			if( m_Player == null ) return false;
			// The first Resume after Prepare starts the prepared sound and clears the flag, so
			// later calls resume from a pause.
			if( m_IsPrepared )
			{
				m_Playback.Resume(CriAtomEx.ResumeMode.PreparedPlayback);
				m_IsPrepared = false;
			}
			else
			{
				m_Playback.Resume(CriAtomEx.ResumeMode.PausedPlayback);
			}
			return true;
		}
	}
}
