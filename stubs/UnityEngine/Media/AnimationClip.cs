// Stand-in for UnityEngine.AnimationClip: a named clip of a given length; no curves are kept.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
		public float frameRate { get; set; } = 60f;
	}
}
