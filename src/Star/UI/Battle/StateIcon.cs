using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// 状態アイコン.
	public class StateIcon : MonoBehaviour
	{
	}
}
