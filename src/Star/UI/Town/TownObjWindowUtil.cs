/*
 * Shows or hides the "TargetText" transform that TownUtility.FindTransform finds under the target,
 * and does nothing if none is found.
 */
namespace Star.UI.Town
{
	using UnityEngine;

	public class TownObjWindowUtil
	{
		public static void SetAfterTextActive(GameObject ptarget, bool factive)
		{
			Transform targetTextTransform = TownUtility.FindTransform(ptarget.transform, "TargetText",4);
			if(targetTextTransform != null)
				targetTextTransform.gameObject.SetActive(factive);
		}
	}
}
