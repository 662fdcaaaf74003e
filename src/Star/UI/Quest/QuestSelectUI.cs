using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Quest
{
	// クエスト選択UI.
	public class QuestSelectUI : MenuUIBase
	{
	}
}
