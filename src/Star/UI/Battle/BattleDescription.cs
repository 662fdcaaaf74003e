using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// 技説明表示.
	public class BattleDescription : MonoBehaviour
	{
	}
}
