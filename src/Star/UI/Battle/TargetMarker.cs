using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// ターゲットマーカー.
	public class TargetMarker : MonoBehaviour
	{
	}
}
