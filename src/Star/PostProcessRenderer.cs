using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// ポストエフェクト.
	public class PostProcessRenderer : MonoBehaviour
	{
	}
}
