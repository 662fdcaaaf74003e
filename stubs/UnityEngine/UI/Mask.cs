// Stand-in for Unity's UnityEngine.UI.Mask.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Mask : UIBehaviour
	{
	}
}
