// Stand-in for Unity's UnityEngine.UI.Outline: a text effect; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Outline : UIBehaviour
	{
	}
}
