using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// ユニークスキルシーンの発動者制御.
	public class BattleUniqueSkillOwnerControllHandler : MonoBehaviour
	{
	}
}
