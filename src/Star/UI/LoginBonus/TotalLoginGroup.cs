/*
 * Shows the cumulative login reward window. TotalLoginUIData holds a day count and parallel arrays
 * of reward type, id and amount. TotalLoginGroup.Open fills one RewardPanel per slot, hides empty
 * slots, sizes the window to the number of panels shown and then opens the group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.LoginBonus
{
    /// <summary>
    /// ログインボーナスで表示する累計ログインボーナスのデータ構造体
    /// </summary>
    public class TotalLoginUIData
    {
        public int m_Day;
        /// <summary>
        /// m_Type, m_ID and m_Amount are read with the same index as m_Panels, so each must be at
        /// least as long as the panel array.
        /// </summary>
        public ePresentType[] m_Type;
        public int[] m_ID;
        public int[] m_Amount;

        public TotalLoginUIData(int day, ePresentType[] type, int[] id, int[] amount)
        {
            this.m_Day = day;
            this.m_Type = type;
            this.m_ID = id;
            this.m_Amount = amount;
        }
    }

    public class TotalLoginGroup : UIGroup
    {
        [SerializeField]
        private Text m_DayText;

        [SerializeField]
        private RewardPanel[] m_Panels;

        [SerializeField]
        private RectTransform m_WindowRect;

        /// <summary>
        /// Widths for one, two or three shown rewards, picked by the shown count minus one; for
        /// example, two shown panels give 667.
        /// </summary>
        public readonly float[] WINDOW_WIDTH = new float[] { 580f, 667f, 920f };

        /// <summary>
        /// UI設定
        /// </summary>
        public void Open(TotalLoginUIData uiData)
        {
            this.m_DayText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TotalLoginText, uiData.m_Day.ToString());

            // 登録個数分表示
            int count = 0;
            for (int i = 0; i < m_Panels.Length; i++)
            {
                // A slot with an amount of zero or less is hidden and not counted, and its type
                // and id are not read.
                if (uiData.m_Amount[i] <= 0)
                {
                    m_Panels[i].gameObject.SetActive(false);
                }
                else
                {
                    // Chara uses only the id, while gems, gold and KRR use only the amount. A type
                    // with no case still shows the panel and counts it, without applying any data.
                    switch (uiData.m_Type[i])
                    {
                        case ePresentType.Item:
                            m_Panels[i].ApplyItem(uiData.m_ID[i], uiData.m_Amount[i]);
                            break;
                        case ePresentType.LimitedGem:
                            m_Panels[i].ApplyGem(uiData.m_Amount[i]);
                            break;
                        case ePresentType.Gold:
                            m_Panels[i].ApplyGold(uiData.m_Amount[i]);
                            break;
                        case ePresentType.KRRPoint:
                            m_Panels[i].ApplyKRR(uiData.m_Amount[i]);
                            break;
                        case ePresentType.RoomObject:
                            m_Panels[i].ApplyRoomObj(uiData.m_ID[i], uiData.m_Amount[i]);
                            break;
                        case ePresentType.TownFacility:
                            m_Panels[i].ApplyTownObj(uiData.m_ID[i], uiData.m_Amount[i]);
                            break;
                        case ePresentType.Chara:
                            m_Panels[i].ApplyChara(uiData.m_ID[i]);
                            break;
                        case ePresentType.Weapon:
                            m_Panels[i].ApplyWeapon(uiData.m_ID[i], uiData.m_Amount[i]);
                            break;
                    }
                    m_Panels[i].gameObject.SetActive(true);
                    count++;
                }
            }

            // Needs between one and three shown panels, because WINDOW_WIDTH has three entries
            // indexed by count minus one. Only the width changes; the height is kept.
            this.m_WindowRect.sizeDelta = new Vector2(WINDOW_WIDTH[count - 1], this.m_WindowRect.sizeDelta.y);

            base.Open();
        }
    }
}
