/*
 * Extension methods that change one axis of a Transform's local position, world position or local
 * scale. Each one reads the whole vector, edits one component and writes it back, because the
 * property returns a copy of the Vector3 struct.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// Transformの拡張: 座標の一軸だけを書き換える
	/// </summary>
	public static class Transform_Ext
	{
		public static void localPosX(this Transform self, float x)
		{
			Vector3 pos = self.localPosition;
			pos.x = x;
			self.localPosition = pos;
		}

		public static void localPosY(this Transform self, float y)
		{
			Vector3 pos = self.localPosition;
			pos.y = y;
			self.localPosition = pos;
		}

		public static void localPosZ(this Transform self, float z)
		{
			Vector3 pos = self.localPosition;
			pos.z = z;
			self.localPosition = pos;
		}

		public static void positionX(this Transform self, float x)
		{
			Vector3 pos = self.position;
			pos.x = x;
			self.position = pos;
		}

		public static void positionZ(this Transform self, float z)
		{
			Vector3 pos = self.position;
			pos.z = z;
			self.position = pos;
		}

		public static void localScaleX(this Transform self, float x)
		{
			Vector3 scale = self.localScale;
			scale.x = x;
			self.localScale = scale;
		}
	}
}
