// Stand-in for UnityEngine.Collider: nothing is simulated, but its box in world space answers the ray tests of Physics.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		// The box that the shape covers in the collider's own space; false when it has no shape.
		internal virtual bool LocalBounds(out Bounds bounds)
		{
			bounds = new Bounds();
			return false;
		}

		// The world-space box round the shape.
		public Bounds bounds
		{
			get
			{
				Bounds b;
				WorldBounds(out b);
				return b;
			}
		}

		// The world-space box round the local box, through the object's transform.
		internal bool WorldBounds(out Bounds bounds)
		{
			Bounds local;
			bounds = new Bounds();
			if (!LocalBounds(out local))
			{
				return false;
			}
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 min = local.min, max = local.max;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
				if (i == 0)
				{
					bounds.SetMinMax(p, p);
				}
				else
				{
					bounds.SetMinMax(Vector3.Min(bounds.min, p), Vector3.Max(bounds.max, p));
				}
			}
			return true;
		}
	}
}
