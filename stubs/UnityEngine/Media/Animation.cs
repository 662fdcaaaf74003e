// Stand-in for UnityEngine.Animation (legacy): nothing is animated, but play states and their time advance with the frames.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> m_States = new List<AnimationState>();
		private AnimationClip m_Clip;
		// The clips a prefab's Animation holds (Unity's serialized list): each becomes a state when the states are first asked for.
		[SerializeField] private AnimationClip[] m_Animations;
		private float m_LastTime = -1f;

		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		// The default clip; setting it also adds its state, so anim[clip.name] finds it.
		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if (value != null && Find(value.name) == null)
				{
					AddClip(value, value.name);
				}
			}
		}

		public AnimationState this[string name]
		{
			get { Sync(); return Find(name); }
		}

		public bool isPlaying
		{
			get
			{
				Sync();
				foreach (AnimationState state in m_States)
				{
					if (state.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public bool Play()
		{
			return m_Clip != null && Play(m_Clip.name);
		}

		// As in Unity, a state that is already playing is not rewound.
		public bool Play(string animation)
		{
			Sync();
			AnimationState target = Find(animation);
			if (target == null)
			{
				return false;
			}
			foreach (AnimationState state in m_States)
			{
				if (state != target)
				{
					state.SetPlaying(false);
					state.Rewind();
				}
			}
			target.SetPlaying(true);
			return true;
		}

		// No blending is drawn here, so a cross-fade switches at once.
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation);
		}

		public void Stop()
		{
			Sync();
			foreach (AnimationState state in m_States)
			{
				state.SetPlaying(false);
				state.Rewind();
			}
		}

		// Layers only matter for blending, which is not drawn here.
		public void SyncLayer(int layer)
		{
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			Sync();
			AnimationState state = Find(newName);
			if (state == null)
			{
				state = new AnimationState { m_Owner = this, name = newName };
				m_States.Add(state);
			}
			state.clip = clip;
		}

		public void RemoveClip(AnimationClip clip)
		{
			m_States.RemoveAll(s => s.clip == clip);
		}

		public int GetClipCount()
		{
			Sync();
			return m_States.Count;
		}

		public IEnumerator GetEnumerator()
		{
			return m_States.ToArray().GetEnumerator();
		}

		private AnimationState Find(string name)
		{
			return m_States.Find(s => s.name == name);
		}

		// Brings every state up to the current frame's time (the engine loop does not call components that are not MonoBehaviours).
		internal void Sync()
		{
			AnimationClip[] clips = m_Animations;
			m_Animations = null;
			foreach (AnimationClip held in clips ?? new AnimationClip[0])
			{
				AddClip(held, held.name);
			}
			float now = Time.time;
			float dt = m_LastTime < 0f ? 0f : now - m_LastTime;
			m_LastTime = now;
			if (dt > 0f && isActiveAndEnabled)
			{
				foreach (AnimationState state in m_States)
				{
					state.Advance(dt, wrapMode);
				}
			}
		}
	}
}
