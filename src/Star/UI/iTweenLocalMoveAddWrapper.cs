using UnityEngine;

namespace Star.UI
{
	public class iTweenLocalMoveAddWrapper : iTweenMoveToWrapper
	{
		public override void Play(iTweenWrapperPlayArgument argument)
		{
			if (argument == null)
			{
				return;
			}

			//Local座標に変換
			//オフセットXにぶち込む

			if (argument.GetParameter(0) != null)
			{
				//ある
				iTweenParameter x = argument.GetParameter("x");
				iTweenParameter y = argument.GetParameter("y");
				iTweenParameter z = argument.GetParameter("z");

				// Missing axes are added as 0 so every axis has a parameter to overwrite below; an
				// axis left absent would not be moved by the tween.
				if (x == null)
				{
					argument.AddXParameter(0);
					x = argument.GetParameter("x");
				}

				if (y == null)
				{
					argument.AddYParameter(0);
					y = argument.GetParameter("y");
				}

				if (z == null)
				{
					argument.AddZParameter(0);
					z = argument.GetParameter("z");
				}

				//anchoredPosition取得
				Vector3 orgOffset = new Vector3(
						x != null ? x.value : 0,
						y != null ? y.value : 0,
						z != null ? z.value : 0
					)
				;

				//親から見たLocal座標に変換
				RectTransform rt = argument.target.GetComponent<RectTransform>();
				RectTransform parentRt = rt.parent.GetComponent<RectTransform>();

				Vector3 ap = rt.anchoredPosition;
				Vector3 newAp = orgOffset + ap;
				// Offset from the parent's pivot to the point between this element's anchors set by
				// its own pivot, scaled by the parent's size; e.g. anchors at 0.5 under a pivot of 0
				// in a 200-wide parent give 100 on x.
				Vector3 anchorOffset = new Vector3((Mathf.Lerp(rt.anchorMin.x, rt.anchorMax.x, rt.pivot.x) - parentRt.pivot.x) * parentRt.rect.width, (Mathf.Lerp(rt.anchorMin.y, rt.anchorMax.y, rt.pivot.y) - parentRt.pivot.y) * parentRt.rect.height);
				// The end point is the current anchored position plus the requested offset plus
				// the anchor offset, written back into x, y and z so the base class hands a MoveTo
				// target to iTween.
				Vector3 endAnchoredPosition = newAp + anchorOffset;
				x.value = endAnchoredPosition.x;
				y.value = endAnchoredPosition.y;
				z.value = endAnchoredPosition.z;
			}

			base.Play(argument);
		}
	}
}
