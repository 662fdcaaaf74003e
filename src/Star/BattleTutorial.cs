/*
 * Tracks the battle tutorial: the current sequence step, a history of pressed command buttons, and
 * a join slot used for single-target markers. ApplyNextSeq advances the step by one enum value.
 * JudgeCommandBtnIndexHistory checks the recorded presses against NeedCommandBtnIndexHistory. The
 * history list is created on the first AddCommandBtnIndexHistory call and is kept until
 * ClearCommandBtnIndexHistory empties it.
 */
using System.Collections.Generic;

using UnityEngine;


namespace Star
{
    public class BattleTutorial
    {
        public enum eSeq
        {
            None = -1,

            /// <summary>開始時のTIPS</summary>
            _00_WAVE_IDX_0_TIPS_START,

            /// <summary>攻撃を促す</summary>
            _01_WAVE_IDX_0_ATK,

            /// <summary>コマンドの説明</summary>
            _02_WAVE_IDX_0_TIPS_COMMAND,

            /// <summary>スワイプを促す</summary>
            _03_WAVE_IDX_0_SWIPE,

            /// <summary>属性の説明</summary>
            _04_WAVE_IDX_0_TIPS_ELEMENT,

            /// <summary>ターゲットの選択を促す</summary>
            _05_WAVE_IDX_0_TARGET,

            /// <summary>攻撃を促す</summary>
            _06_WAVE_IDX_0_ATK_AFTER_TARGET,

            /// <summary>開始前</summary>
            _07_WAVE_IDX_1_TIPS_START,

            /// <summary>行動順のスライドを促す</summary>
            _08_WAVE_IDX_1_OWNER_IMAGE_SLIDE,

            /// <summary>チャージスタンの説明</summary>
            _09_WAVE_IDX_1_TIPS_CHARGESTUN,

            /// <summary>TIPS後の攻撃を促す</summary>
            _10_WAVE_IDX_1_ATK_AFTER_TIPS_STUN,

            /// <summary>ユニークスキルの説明</summary>
            _11_WAVE_IDX_1_TIPS_UNIQUE_SKILL,

            /// <summary>ユニークスキルの描画</summary>
            _12_WAVE_IDX_1_UNIQUE_SKILL,

            /// <summary>
            /// Max follows the last step, so ApplyNextSeq from _12_WAVE_IDX_1_UNIQUE_SKILL lands on
            /// it.
            /// </summary>
            Max,
        }
        private eSeq m_Seq = eSeq.None;

        /// <summary>
        /// The last entry, ATK, must also be the most recent press for JudgeCommandBtnIndexHistory
        /// to pass; the other entries only need to appear somewhere in the history.
        /// </summary>
        public int[] NeedCommandBtnIndexHistory = new int[]
        {
			// 流れるようにスキル発動するためにこの順番で押す
			(int)BattleCommandManager.eCommandType.SP,
            (int)BattleCommandManager.eCommandType.ST,
            (int)BattleCommandManager.eCommandType.ATK,
        };
        private List<int> m_CommandBtnIndexHistory;

        /// <summary>
        /// Stays at None until SetSingleTargetIndex assigns a join slot.
        /// </summary>
        private BattleDefine.eJoinMember m_SingleTargetIndex = BattleDefine.eJoinMember.None;

        public bool IsSeq(eSeq seq)
        {
            if (m_Seq == seq) return true;
            return false;
        }

        #region Seq.
        public eSeq GetSeq()
        {
            return m_Seq;
        }

        public void SetSeq(eSeq seq)
        {
            m_Seq = seq;
        }

        public void SetSeq(int seq)
        {
            // The int is cast with no range check, so values outside eSeq are stored as they are.
            m_Seq = (eSeq)seq;
        }

        public eSeq ApplyNextSeq()
        {
            // Adds one with no upper bound: None (-1) becomes _00_WAVE_IDX_0_TIPS_START, and Max
            // becomes one past Max.
            var seq = (eSeq)(m_Seq + 1);
            m_Seq = seq;
            return m_Seq;
        }
        #endregion Seq.

        #region 押したコマンドボタンの履歴
        /// <summary>
        /// 押したコマンドボタンの履歴に追加
        /// </summary>
        public void AddCommandBtnIndexHistory(int index)
        {
            if (m_CommandBtnIndexHistory == null)
            {
                m_CommandBtnIndexHistory = new System.Collections.Generic.List<int>();
            }
            m_CommandBtnIndexHistory.Add(index);
        }

        /// <summary>
        /// 押したコマンドボタンの履歴をクリア
        /// </summary>
        public void ClearCommandBtnIndexHistory()
        {
            if (m_CommandBtnIndexHistory != null)
            {
                m_CommandBtnIndexHistory.Clear();
            }
        }

        /// <summary>
        /// 押したコマンドボタンの履歴が条件に一致するかどうか
        /// </summary>
        public bool JudgeCommandBtnIndexHistory()
        {
            // A history that was never created returns false.
            if (m_CommandBtnIndexHistory != null)
            {
                var needCommands = NeedCommandBtnIndexHistory;
                var isMatch = true;
                // Each required command must appear at least once, in any order and with any
                // repeats. For example, SP, ST, ATK passes and ST, SP, ATK passes; SP, ATK, ST
                // fails because the last press is ST, and SP, ATK fails because ST is missing.
                for (var i = 0; i < needCommands.Length; i++)
                {
                    var contains = m_CommandBtnIndexHistory.Contains(needCommands[i]);
                    if (!contains)
                    {
                        isMatch = false;
                        break;
                    }
                }

                // An empty history already fails the Contains loop, so the && stops before
                // indexing Count - 1.
                if (isMatch && m_CommandBtnIndexHistory[m_CommandBtnIndexHistory.Count - 1] == needCommands[needCommands.Length - 1])
                {
                    return true;
                }
            }
            return false;
        }
        #endregion 押したコマンドボタンの履歴

        #region ターゲットマーカ

        /// <summary>
        /// シングルターゲットのみ行動できるキャラの行動順での番号
        /// </summary>
        public BattleDefine.eJoinMember GetSingleTargetIndex()
        {
            return m_SingleTargetIndex;
        }

        /// <summary>
        /// シングルターゲットのみ行動できるキャラの行動順での番号
        /// </summary>
        public void SetSingleTargetIndex(BattleDefine.eJoinMember join)
        {
            m_SingleTargetIndex = join;
        }
        #endregion ターゲットマーカ
    }
}
