/*
 * Wraps a CRI Mana UI movie controller assigned in the inspector: it builds the movie file path
 * and forwards play, stop, pause, resume and loop calls. Each method does nothing, or returns
 * false, when no controller is assigned. MovieVolumeInformation holds a single volume value.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// ムービー再生のアタッチ前クラス
	/// </summary>
	public class MovieCanvas : MonoBehaviour
	{
		/// <summary>
		/// Assigned in the inspector; OnDestroy drops the reference.
		/// </summary>
		[SerializeField]
		private CriManaMovieControllerForUI m_MovieController = null;

		public void OnDestroy()
		{
			if (m_MovieController != null)
			{
				m_MovieController = null;
			}
		}

		/// <summary>
		/// ムービーファイルのセット(拡張子はいらない)
		/// </summary>
		public void SetFile(string movieFileNameWithoutExt)
		{
			string installFolder = CRIFileInstaller.InstallPath;
			// ".usm" is appended unless the name already contains ".usm" anywhere. For "intro"
			// with install path "Movies" the result is "Movies/intro.usm"; with an empty install
			// path it is just "intro.usm".
			string movieFile = (!movieFileNameWithoutExt.Contains(".usm")) ? (movieFileNameWithoutExt + ".usm") : movieFileNameWithoutExt;
			if(!string.IsNullOrEmpty(installFolder))
			{
				// Backslashes from Path.Combine become forward slashes.
				movieFile = System.IO.Path.Combine(installFolder, movieFile).Replace("\\", "/");
			}
			if (m_MovieController != null)
			{
				m_MovieController.player.SetFile(null, movieFile);
			}
		}

		/// <summary>
		/// ループするかどうか
		/// </summary>
		public void SetLoop(bool isLoop)
		{
			if (m_MovieController != null)
			{
				m_MovieController.player.Loop(isLoop);
			}
		}

		/// <summary>
		/// 動画が再生中かどうか
		/// </summary>
		/// <returns>true:再生中 False:再生していない</returns>
		public bool IsPlaying()
		{
			if (m_MovieController != null)
			{
				// The header-decoding and preparation states also count as playing, so this
				// becomes true while playback is still being prepared, not only once it is
				// running.
				if(	m_MovieController.player.status == CriMana.Player.Status.Dechead || 
					m_MovieController.player.status == CriMana.Player.Status.WaitPrep ||
					m_MovieController.player.status == CriMana.Player.Status.Prep ||
					m_MovieController.player.status == CriMana.Player.Status.Ready ||
					m_MovieController.player.status == CriMana.Player.Status.Playing)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// ムービーが一時停止しているかどうか
		/// </summary>
		public bool IsPaused()
		{
			if (m_MovieController != null)
			{
				if (m_MovieController.player.IsPaused())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 動画を再生する
		/// </summary>
		public void Play()
		{
			if (m_MovieController != null)
			{
				m_MovieController.Play();
			}
		}

		/// <summary>
		/// 動画を停止する
		/// </summary>
		public void Stop()
		{
			if (m_MovieController != null)
			{
				m_MovieController.Stop();
			}
		}

		/// <summary>
		/// 動画を一時停止する
		/// </summary>
		public void Pause()
		{
			if (m_MovieController != null)
			{
				// Pause(true) pauses, and Resume calls Pause(false) to continue.
				m_MovieController.Pause(true);
			}
		}

		/// <summary>
		/// 動画を再開する
		/// </summary>
		public void Resume()
		{
			if (m_MovieController != null)
			{
				m_MovieController.Pause(false);
			}
		}
	}

	/// <summary>
	/// ムービーの音量パラメータクラス
	/// </summary>
	public class MovieVolumeInformation
	{
		/// <summary>
		/// Stored exactly as passed; no range is checked here.
		/// </summary>
		public float m_Volume;

		public MovieVolumeInformation(float volume)
		{
			m_Volume = volume;
		}
	}
}
