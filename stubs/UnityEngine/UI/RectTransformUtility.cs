// Stand-in for Unity's UnityEngine.RectTransformUtility: maps between screen points and the
// plane of a RectTransform through a camera (none = screen space overlay).
namespace UnityEngine
{
	public sealed class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
			{
				return new Vector2(worldPoint.x, worldPoint.y);
			}
			return cam.WorldToScreenPoint(worldPoint);
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100.0f), Vector3.forward);
			Vector3 normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(denom) < 1e-6f)
			{
				return false;
			}
			float dist = Vector3.Dot(rect.position - ray.origin, normal) / denom;
			if (dist < 0.0f)
			{
				return false;
			}
			localPoint = rect.InverseTransformPoint(ray.origin + ray.direction * dist);
			return true;
		}
	}
}
