using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// コマンド解決結果.
	public class BattleCommandSolveResult
	{
	}
}
