/*
 * Shows or hides a pointer marker by switching every Renderer under it on or off together,
 * including renderers on inactive children.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 指差しマーカーの表示切替
	/// </summary>
	public class TownMakerPoint : MonoBehaviour
	{
		public void SetEnable(bool fenable)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; i++)
			{
				renderers[i].enabled = fenable;
			}
		}
	}
}
