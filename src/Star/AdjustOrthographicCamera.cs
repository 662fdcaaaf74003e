using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// 画面比に合わせた正射影カメラ調整.
	public class AdjustOrthographicCamera : MonoBehaviour
	{
	}
}
