using UnityEngine;

namespace Star
{
	public class ADVDefine : MonoBehaviour
	{
		/// <summary>
		/// Horizontal slot positions for characters: five slots 222 apart, then six slots at odd
		/// multiples of 111 that lie between them.
		/// </summary>
		public static readonly float[] CHARA_POSITION = { -444, -222, 0, +222, +444, -555, -333, -111, +111, +333, +555 };

        public const float DEFAULT_FADE_SEC = 1.0f;
	}
}
