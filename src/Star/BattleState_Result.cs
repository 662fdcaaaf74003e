using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// バトル結果ステート.
	public class BattleState_Result
	{
	}
}
