using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// コマンド解決(ダメージ・行動順).
	public static class BattleCommandParser
	{
	}
}
