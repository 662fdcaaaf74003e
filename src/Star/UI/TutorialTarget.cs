/*
 * Enabling gives this object its own Canvas one order above the tutorial dark, plus a
 * GraphicRaycaster so it stays touchable; disabling removes both.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// チュートリアルの暗幕の上に出して触れるようにするもの.
	/// </summary>
	public class TutorialTarget : MonoBehaviour
	{
		public void SetEnable(bool flg)
		{
			if (flg)
			{
				UIUtility.AttachCanvasForChangeRenderOrder(gameObject, GameSystem.Inst.TutorialMessage.GetDarkCanvasSortingOrder() + 1, true);
			}
			else
			{
				UIUtility.DetachCanvasForChangeRenderOrder(gameObject, true);
			}
		}
	}
}
