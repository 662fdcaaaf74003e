// Stand-in for UnityEngine.Physics: nothing is simulated; rays are tested against the world boxes of the active colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hitInfo;
			return Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
		}

		// The nearest hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// Every enabled collider of an active object on a layer of the mask that the ray meets within
		// maxDistance, nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			Vector3 dir = direction.normalized;
			var found = new List<KeyValuePair<float, Collider>>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				Bounds b;
				float distance;
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.WorldBounds(out b)
					&& HitBox(b, origin, dir, out distance) && distance <= maxDistance)
				{
					found.Add(new KeyValuePair<float, Collider>(distance, c));
				}
			}
			found.Sort((a, b) => a.Key.CompareTo(b.Key));
			return found.ConvertAll(f => new RaycastHit { collider = f.Value }).ToArray();
		}

		// Slab test of a ray against a box: the distance to where the ray enters it (0 from inside).
		private static bool HitBox(Bounds box, Vector3 origin, Vector3 dir, out float distance)
		{
			float near = 0f, far = float.PositiveInfinity;
			Vector3 min = box.min, max = box.max;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = origin[axis], d = dir[axis];
				if (Mathf.Abs(d) < 1e-7f)
				{
					if (o < min[axis] || o > max[axis])
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}
	}
}
