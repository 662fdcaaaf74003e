// Stand-in for Unity's UnityEngine.UI.LayoutGroup: layout is not computed here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
	}
}
