/*
 * Displays a battle reward as a treasure box plus a count text. The box sprite only ever steps up
 * to the highest rank passed in, and an animation can be played on request.
 */
namespace Star.UI.Battle
{
    using UnityEngine;
    using UnityEngine.UI;

    public class BattleReward : MonoBehaviour
    {
        [SerializeField] private Image m_TreasureBoxImage;
        [SerializeField] private RectTransform m_TreasureBox;
        [SerializeField] private Text m_NumTextObj;
        [SerializeField] private Animation m_Animation;
        [SerializeField, Tooltip("ランク順に0～２")] private Sprite[] m_TreasureSprites;

        private int m_Rank;    // 宝箱のランク

        //--------------------------------------------------
        // パブリック関数

        /// <summary>
        /// 報酬獲得数を設定する
        /// </summary>
        public void SetRewardNum(int rank, int value, bool isAnim = false)
        {
            // m_Rank starts at 0 and never goes down. Calls with ranks 1, 0, 2 change the sprite
            // only at 1 and at 2, and a rank of 0 never changes it.
            if (rank > m_Rank)
            {
                // 宝箱画像を変える
                m_Rank = rank;
                // The rank is used directly as the index into the sprite array.
                m_TreasureBoxImage.sprite = m_TreasureSprites[rank];
            }

            // 報酬獲得数
            m_NumTextObj.text = value.ToString();

            // 演出ならアニメーションさせる
            if (isAnim)
            {
                m_Animation.Play();
            }
        }

        public RectTransform GetTreasureBoxRectTransform() { return this.m_TreasureBox; }
    }
}
