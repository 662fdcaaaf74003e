/*
 * Keeps the battle's auto mode, the together-attack input skip and the play speed level, mirroring
 * each change into LocalSaveData when one is given. Setup must run first: it stores the time
 * scaler and the save data, loads the saved flags, and applies the saved PL speed to the scaler at
 * once. Later speed changes either set the scaler's base time scale directly or mark the scaler
 * dirty for its next update.
 */
using UnityEngine;

namespace Star
{
    public class BattleOption
    {
        /// オプション設定のセットアップ
        public void Setup(BattleTimeScaler scaler, LocalSaveData localSaveData)
        {
            this.m_Scaler = scaler;
            this.m_LocalSaveData = localSaveData;

            // The flags are copied straight into the fields here, so the screen sleep setting is
            // not touched until SetIsAuto runs.
            if (this.m_LocalSaveData != null)
            {
                this.m_IsAuto = this.m_LocalSaveData.BattleAutoMode;
                this.m_IsSkipTogetherAttackInput = this.m_LocalSaveData.BattleSkipTogetherAttackInput;
            }

            // Passing isDirtyUpdate as false applies the saved speed to the scaler immediately
            // instead of waiting for its next update.
            this.SetSpeedLv(LocalSaveData.eBattleSpeedLv.PL, this.GetSpeedLv(LocalSaveData.eBattleSpeedLv.PL), false);
        }

        /// 自動戦闘状態の取得
        public bool GetIsAuto()
        {
            return this.m_IsAuto;
        }

        /// 自動戦闘状態のセット
        public void SetIsAuto(bool flg)
        {
            this.m_IsAuto = flg;

            // Auto mode keeps the screen awake, and manual mode returns sleep to the system
            // setting.
            if (this.m_IsAuto)
            {
                // 自動戦闘の場合スクリーンロックオフ
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
            else
            {
                // 手動時はシステム設定に従う
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }

            if (this.m_LocalSaveData != null)
            {
                this.m_LocalSaveData.BattleAutoMode = this.m_IsAuto;
            }
        }

        /// 自動戦闘状態の切り替え
        public bool ToggleAuto()
        {
            this.SetIsAuto(!this.m_IsAuto);

            return this.m_IsAuto;
        }

        /// 再生速度Lvの取得
        public int GetSpeedLv(LocalSaveData.eBattleSpeedLv type)
        {
            // Without save data the speed level is always 0.
            if (m_LocalSaveData != null)
            {
                return this.m_LocalSaveData.GetBattleSpeedLv(type);
            }

            return 0;
        }

        /// 再生速度Lvのセット
        public void SetSpeedLv(LocalSaveData.eBattleSpeedLv type, int lv, bool isDirtyUpdate = true)
        {
            // Folds a non-negative level into 0 or 1 before it is saved and used to index
            // BATTLE_SPEED_LV_SCALE, so 2 becomes 0 and 3 becomes 1. The scaler must already be
            // set by Setup.
            lv %= 2;
            if (this.m_LocalSaveData != null)
            {
                this.m_LocalSaveData.SetBattleSpeedLv(type, lv);
            }

            if (isDirtyUpdate == false)
            {
                // 強制的に速度をセットする
                this.m_Scaler.SetBaseTimeScale(LocalSaveData.BATTLE_SPEED_LV_SCALE[lv]);
            }
            else
            {
                // 次回更新時に反映させる
                this.m_Scaler.IsDirty = true;
            }
        }

        /// 再生速度Lvの切り替え
        public int ToggleSpeedLv(LocalSaveData.eBattleSpeedLv type, bool isDirtyUpdate = true)
        {
            if (this.m_LocalSaveData != null)
            {
                // The save data works out the next level, and SetSpeedLv then saves it again and
                // applies it. Without save data nothing changes and 0 is returned.
                int nextLv = this.m_LocalSaveData.ToggleBattleSpeedLv(type);
                this.SetSpeedLv(type, nextLv, isDirtyUpdate);
                return nextLv;
            }

            return 0;
        }

        /// 全員攻撃入力スキップ状態の取得
        public bool GetIsSkipTogetherAttackInput()
        {
            return this.m_IsSkipTogetherAttackInput;
        }

        /// 全員攻撃入力スキップ状態のセット
        public void SetIsSkipTogetherAttackInput(bool flg)
        {
            this.m_IsSkipTogetherAttackInput = flg;

            if (this.m_LocalSaveData != null)
            {
                this.m_LocalSaveData.BattleSkipTogetherAttackInput = this.m_IsSkipTogetherAttackInput;
            }
        }

        /// 全員攻撃入力スキップ状態の切り替え
        public bool ToggleIsSkipTogetherAttackInput()
        {
            this.SetIsSkipTogetherAttackInput(!this.m_IsSkipTogetherAttackInput);

            return this.m_IsSkipTogetherAttackInput;
        }

        // ローカルセーブデータ
        private LocalSaveData m_LocalSaveData;

        // 再生速度を制御する処理
        private BattleTimeScaler m_Scaler;

        // 自動戦闘状態
        private bool m_IsAuto = false;

        // 全員攻撃入力スキップ状態
        private bool m_IsSkipTogetherAttackInput = false;
    }
}
