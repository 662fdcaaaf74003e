using UnityEngine;

namespace Galvitia
{
	/// <summary>
	/// Shared unit-circle table: entry i is (sin, cos) of i * STEP degrees, so 0 degrees points
	/// along +Y.
	/// </summary>
	public static class CircleVertexBase
	{
		private const float STEP = 0.5f;
		private const int NUM = (int)(360.0f / STEP);

		public static readonly Vector2[] m_Vertices = MakeVertices();

		private static Vector2[] MakeVertices()
		{
			Vector2[] vertices = new Vector2[NUM];
			for (int i = 0; i < NUM; i++)
			{
				float rad = i * STEP * Mathf.Deg2Rad;
				vertices[i] = new Vector2(Mathf.Sin(rad), Mathf.Cos(rad));
			}
			return vertices;
		}

		// 角度(度)を表の番号にする。範囲外は1周で折り返す
		public static int GetIndexFromAngle(float angle)
		{
			int idx = Mathf.RoundToInt(angle / STEP) % NUM;
			return idx < 0 ? idx + NUM : idx;
		}
	}
}
