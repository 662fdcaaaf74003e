// Stand-in for UnityEngine.AnimationCurve (a list of keys), written from the callers.
using System;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe this[int index]
		{
			get { return keys[index]; }
		}
	}
}
