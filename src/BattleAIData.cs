/*
 * Asset data for one battle AI: an ID, charge commands, pattern data, rules for changing patterns,
 * and the single-target priority used when hate values are equal.
 */
using System.Collections.Generic;
using UnityEngine;
using Star;

/// <summary>
/// Stored as a ScriptableObject asset. The pattern lists start as null, while the charge list
/// starts empty.
/// </summary>
public class BattleAIData : ScriptableObject {

    //リストのチェンジのもととなるデータ
    public int m_ID = 0;

    //チャージデータ（今回仕様にないのでのこし）
    public List<BattleAICommandData> m_ChargeCommandDatas = new List<BattleAICommandData>();

    //AIデータ
    public List<BattleAIPatternData> m_PatternDatas = null;

    //パターン変更データ
    public List<BattleAIPatternChangeData> m_PatternChangeDatas = null;

    //ヘイトが同一だったとき、選ばれるスキルの範囲（単体）
    public eSingleTargetPriorityWhenHateSame m_SingleTargetPriorityWhenHateSame;
}
