using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// フレンド呼び出しボタン.
	public class BattleFriendButton : MonoBehaviour
	{
	}
}
