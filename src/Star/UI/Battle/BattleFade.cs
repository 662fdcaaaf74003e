using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// バトル用フェード.
	public class BattleFade : MonoBehaviour
	{
	}
}
