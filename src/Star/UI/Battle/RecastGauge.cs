using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// リキャストゲージ.
	public class RecastGauge : MonoBehaviour
	{
	}
}
