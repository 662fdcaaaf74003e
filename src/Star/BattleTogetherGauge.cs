/*
 * Stores a single serialized gauge value, kept between 0 and 3, which CalcGauge shifts and
 * ResetGauge zeroes.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// ロードデータ
    /// </summary>
    [System.Serializable]
    public class BattleTogetherGauge
    {
        //ゲージの値
        [SerializeField]
        float Val;

        public BattleTogetherGauge()
        {
            Val = 0;
        }

        //現在の値を取得
        public float GetValue() { return Val; }
        //コマンド入力結果の値を元にゲージ計算
        public float CalcGauge(float value)
        {
            // Adds 1e-06 on every call before clamping; for example, 2.9 plus 0.5 clamps to 3.
            Val = Mathf.Clamp(Val + value + 1e-06f, 0.0f, 3.0f);
            return Val;
        }
        //ゲージリセット
        public void ResetGauge() { Val = 0.0f; }
    }
}
