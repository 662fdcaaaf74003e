// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: nothing is drawn, so nothing is hit.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
	}
}
