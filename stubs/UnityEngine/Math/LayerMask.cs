// Stand-in for UnityEngine.LayerMask (layer names of the project's settings), written from the callers.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		// 組み込みの層 (0..5) と、呼び出し側が名前で引く層 (8..)
		private static readonly string[] s_Names =
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"BG", "Character", "OneFloor", "OneWall", "SaveArea", "TownObject", "FldUI", "Graphic2D"
		};

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(s_Names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
