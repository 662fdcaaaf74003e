using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// バトル立ち位置ロケーター.
	public class BattlePosLocator : MonoBehaviour
	{
	}
}
