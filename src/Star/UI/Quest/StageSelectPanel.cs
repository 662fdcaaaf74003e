using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Quest
{
	// ステージ選択パネル.
	public class StageSelectPanel : MonoBehaviour
	{
	}
}
