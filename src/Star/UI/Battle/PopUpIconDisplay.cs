using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// 状態ポップアップ表示.
	public class PopUpIconDisplay : MonoBehaviour
	{
	}
}
