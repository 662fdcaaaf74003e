/*
 * Resolves where each party slot stands, preferring a named child marker and otherwise computing a
 * staggered row from the locator's own local position.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// パーティの立ち位置. 子の "Loc_0".."Loc_2" が戦闘位置、"Back_0".."Back_2" が入退場時の後ろの位置.
	/// 子が無い番号は、このロケーターから横に並べた位置を使う.
	/// </summary>
	public class BattlePosLocator : MonoBehaviour
	{
		private const float INTERVAL_X = 1.2f;
		private const float INTERVAL_Z = 0.6f;
		private const float BACK_OFFSET_X = 3f;

		// 敵側は x を反転させる.
		[SerializeField]
		private bool m_IsFlipX = false;

		public Vector3 GetLocatorPos(int index)
		{
			Transform loc = transform.Find("Loc_" + index);
			if (loc != null)
			{
				return loc.localPosition;
			}
			return DefaultPos(index, 0f);
		}

		public Vector3 GetBackLocatorPos(int index)
		{
			Transform loc = transform.Find("Back_" + index);
			if (loc != null)
			{
				return loc.localPosition;
			}
			return DefaultPos(index, BACK_OFFSET_X);
		}

		private Vector3 DefaultPos(int index, float backOffsetX)
		{
			float sign = m_IsFlipX ? -1f : 1f;
			Vector3 basePos = transform.localPosition;
			// With no children and no flip, index 2 gives x + 2.4 and z + 1.2; the back position
			// adds another 3 to x, for x + 5.4, and flipping negates both x offsets.
			return new Vector3(basePos.x + sign * (index * INTERVAL_X + backOffsetX), basePos.y, basePos.z + index * INTERVAL_Z);
		}
	}
}
