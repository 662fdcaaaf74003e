using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// バトルメニューウィンドウ.
	public class BattleMenuWindow : UIGroup
	{
	}
}
