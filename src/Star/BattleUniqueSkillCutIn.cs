using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	// ユニークスキルカットイン.
	public class BattleUniqueSkillCutIn : MonoBehaviour
	{
	}
}
