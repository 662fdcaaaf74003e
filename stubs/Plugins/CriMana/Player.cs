// Stand-in for CriWare's CriMana.Player: a movie player that steps through its states frame by frame; draws nothing.
using System.IO;
using UnityEngine;

namespace CriMana
{
	public class Player
	{
		public enum Status
		{
			Stop,
			Dechead,
			WaitPrep,
			Prep,
			Ready,
			Playing,
			PlayEnd,
			Error,
		}

		private string m_Path;
		private bool m_Loop;
		private bool m_Paused;
		private bool m_StartRequested;
		private float m_Volume = 1.0f;

		public Status status { get; private set; }
		public MovieInfo movieInfo { get; private set; }
		public bool additiveMode { get; set; }

		/// <summary>The placeholder movies hold no pictures, so no frame ever comes.</summary>
		public bool isFrameAvailable
		{
			get { return false; }
		}

		public void SetFile(object binder, string moviePath)
		{
			m_Path = Path.IsPathRooted(moviePath) ? moviePath : Path.Combine(Application.streamingAssetsPath, moviePath);
			movieInfo = null;
		}

		public void Loop(bool sw)
		{
			m_Loop = sw;
		}

		public void SetVolume(float volume)
		{
			m_Volume = volume;
		}

		public void Prepare()
		{
			if (status == Status.Stop || status == Status.PlayEnd)
			{
				m_StartRequested = false;
				status = Status.Dechead;
			}
		}

		public void Start()
		{
			if (status == Status.Ready)
			{
				status = Status.Playing;
			}
			else
			{
				Prepare();
				m_StartRequested = true;
			}
		}

		public void Stop()
		{
			status = Status.Stop;
			m_StartRequested = false;
			m_Paused = false;
		}

		public void Pause(bool sw)
		{
			m_Paused = sw;
		}

		public bool IsPaused()
		{
			return m_Paused;
		}

		/// <summary>
		/// One step a frame: the header is read (Error when the file is missing), then the movie is
		/// prepared and, if started, played; the placeholder movies last no time, so playback ends
		/// on the next step unless it loops.
		/// </summary>
		public void Update()
		{
			switch (status)
			{
			case Status.Dechead:
				if (!File.Exists(m_Path))
				{
					status = Status.Error;
					break;
				}
				movieInfo = new MovieInfo();
				status = Status.Prep;
				break;
			case Status.WaitPrep:
			case Status.Prep:
				status = Status.Ready;
				break;
			case Status.Ready:
				if (m_StartRequested)
				{
					m_StartRequested = false;
					status = Status.Playing;
				}
				break;
			case Status.Playing:
				if (!m_Paused && !m_Loop)
				{
					status = Status.PlayEnd;
				}
				break;
			}
		}

		public bool UpdateMaterial(Material material)
		{
			return false;
		}

		public void OnWillRenderObject(object sender)
		{
		}

		public void Dispose()
		{
			Stop();
		}
	}
}
