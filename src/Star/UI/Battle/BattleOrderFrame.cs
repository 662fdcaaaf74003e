using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// 行動順フレーム(キャラ).
	public class BattleOrderFrame : BattleOrderFrameBase
	{
	}
}
