using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
	// タイトル演出.
	public class TitlePlayer : MonoBehaviour
	{
	}
}
