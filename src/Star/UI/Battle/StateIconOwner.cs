using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// 状態アイコンのプール.
	public class StateIconOwner : MonoBehaviour
	{
	}
}
