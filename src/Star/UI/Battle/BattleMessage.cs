using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// バトルメッセージ.
	public class BattleMessage : MonoBehaviour
	{
	}
}
