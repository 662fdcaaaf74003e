// Stand-in for Unity's UnityEngine.UI.ContentSizeFitter: keeps its fit modes; layout is not
// computed here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode
		{
			Unconstrained,
			MinSize,
			PreferredSize
		}

		public FitMode horizontalFit { get; set; }

		public FitMode verticalFit { get; set; }

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}
	}
}
