/*
 * Serializable rule for switching an AI to another pattern: a target pattern index and the
 * conditions that go with it.
 */
using System.Collections.Generic;
using UnityEngine;
using Star;

[System.Serializable]
public class BattleAIPatternChangeData
{
    public int m_ChangeToPatternIndex;
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<BattleAIPatternChangeCondition> m_Conditions = new List<BattleAIPatternChangeCondition>();
}
