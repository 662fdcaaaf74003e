/*
 * Serializable containers hold an enemy's battle AI settings. A pattern owns an ordered list of
 * command data. Each command data has an execution cap, a list of conditions that must all hold,
 * and weighted exec entries. An exec entry names a command index, a target-order switch, AI flags
 * to write and per-target single conditions. Each condition class pairs a type with a float
 * argument array whose meaning depends on that type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace Star
{
	// 遷移条件
	[System.Serializable]
	public class BattleAIPatternChangeCondition
	{
		public eBattleAIPatternChangeConditionType	m_Type;
		public float[]								m_Args = null;
	}

	// 行動パターン
	[System.Serializable]
	public class BattleAIPatternData
	{
		// コマンドデータリスト
		public List<BattleAICommandData> m_CommandDatas = new List<BattleAICommandData>();
	}

	// コマンドデータ
	[System.Serializable]
	public class BattleAICommandData
	{
		public int									m_ExecNum = 0;					// 行動回数上限
		public List<BattleAICommandCondition>		m_Conditions = new List<BattleAICommandCondition>();
		public List<BattleAIExecData>				m_ExecDatas = new List<BattleAIExecData>();
	}

	// コマンド条件
	[System.Serializable]
	public class BattleAICommandCondition
	{
		public eBattleAICommandConditionType	m_Type;
		public float[]							m_Args = null;
	}

	// 実行データ
	[System.Serializable]
	public class BattleAIExecData
	{
		public int									m_CommandIndex = 0;						// コマンドインデックス
		public bool									m_IsCommandTargetSelectionInOrder = false;	// ターゲットの選択を順番に沿って行うか
		/// <summary>
		/// Weight relative to the sibling entries of the same command data, so ratios 30 and 70
		/// give selection chances of 0.3 and 0.7.
		/// </summary>
		public int									m_Ratio = 0;							// 選択率
		public List<BattleAIFlag>					m_AIFlags = new List<BattleAIFlag>();
		public List<BattleAICommandTargetSingleCondition>	m_SingleConditions = new List<BattleAICommandTargetSingleCondition>();
	}

	// フラグ
	[System.Serializable]
	public class BattleAIFlag
	{
		public int		m_ID = 0;
		public bool		m_IsFlag = false;
	}

	// 単体ターゲット条件
	[System.Serializable]
	public class BattleAICommandTargetSingleCondition
	{
		public eBattleAICommandTargetSingleConditionType	m_Type;
		public float[]										m_Args = null;
	}
}
