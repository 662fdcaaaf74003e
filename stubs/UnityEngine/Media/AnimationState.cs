// Stand-in for UnityEngine.AnimationState: one clip's play state in an Animation; time advances with frames.
namespace UnityEngine
{
	[System.Serializable]
	public class AnimationState
	{
		internal Animation m_Owner;
		private float m_Time;
		private bool m_Enabled;

		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float time
		{
			get { m_Owner.Sync(); return m_Time; }
			set { m_Owner.Sync(); m_Time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public bool enabled
		{
			get { m_Owner.Sync(); return m_Enabled; }
			set { m_Owner.Sync(); m_Enabled = value; }
		}

		// Moves the state on by dt seconds; a Once clip stops and rewinds at its end, as in Unity.
		internal void Advance(float dt, WrapMode ownerWrap)
		{
			if (!m_Enabled)
			{
				return;
			}
			m_Time += dt * speed;
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : (ownerWrap != WrapMode.Default ? ownerWrap : (clip != null ? clip.wrapMode : WrapMode.Default));
			if ((mode == WrapMode.Once || mode == WrapMode.Default) && (speed >= 0f ? m_Time >= length : m_Time <= 0f))
			{
				m_Enabled = false;
				m_Time = 0f;
			}
		}

		internal void SetPlaying(bool playing)
		{
			m_Enabled = playing;
		}

		internal void Rewind()
		{
			m_Time = 0f;
		}
	}
}
