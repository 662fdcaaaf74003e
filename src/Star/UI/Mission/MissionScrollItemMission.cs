/*
 * Extends the mission row with a formatted reward count, a progress bar and a reward icon. It runs
 * the base SetUIData first and then looks up the Reward/RewardNum text and the Rate/Bar image by
 * path, skipping either one if it is not found. The reward icon is chosen by reward type through
 * the PrefabCloner's instance.
 */
using Star.UI.Mission;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Mission
{
    public class MissionScrollItemMission : MissionScrollItem
    {

        [SerializeField]
        private PrefabCloner m_RewardIcon;
        [SerializeField]
        private Text m_LimitTermText;

        /// <summary>
        /// 比較するデータに値を設定
        /// </summary>
        /// <param name="uiData"></param>
        public override void SetUIData(IMissionUIData uiData)
        {
            base.SetUIData(uiData);

            // This child is optional: rows without it skip the reward count.
            var pobj = UIUtility.FindHrcObject(this.transform, "Reward/RewardNum", typeof(Text)) as Text; 
            // ミッション画面のReward
            if(pobj!=null)
            {
                string ptext = string.Empty;
                switch(uiData.m_RewardType)
                {
                    case eMissionRewardCategory.Money:
                        // Money, Dorrivik points and gems use their own number formatters. Any other
                        // type prints the raw count.
                        ptext = UIUtility.GoldValueToString(uiData.m_RewardNum, false);
                        break;
                    case eMissionRewardCategory.KRRPoint:
                        ptext = UIUtility.KPValueToString(uiData.m_RewardNum, false);
                        break;
                    case eMissionRewardCategory.Gem:
                        ptext = UIUtility.GemValueToString(uiData.m_RewardNum, false);
                        break;
                    default:
                        ptext = uiData.m_RewardNum.ToString();
                        break;
                }

                // The formatted number is inserted into the common MissionRewardNum template.
                pobj.text = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionRewardNum), ptext);
            }

	          var refobj = UIUtility.FindHrcObject(this.transform, "Rate/Bar", typeof(Image)) as Image;
            if (refobj != null)
            {
                // A zero rate hides the bar instead of drawing it at zero width.
                if (uiData.m_Rate == 0)
                {
                    refobj.gameObject.SetActive(false);
                }
                else
                {
                    refobj.gameObject.SetActive(true);
                    RectTransform pcont = refobj.gameObject.GetComponent<RectTransform>();

                    Vector2 pvec = pcont.sizeDelta;
                    // Width scales linearly up to 256 units, e.g. a rate of 3 out of 4 gives 192;
                    // only the x size changes and the height is kept.
                    pvec.x = ((float)uiData.m_Rate / uiData.m_RateMax) * 256;
                    pcont.sizeDelta = pvec;
                }
            }

            // Gem, item, Dorrivik point and gold rewards each get their own icon; for any other
            // type the icon is left as it was.
            switch (uiData.m_RewardType)
            {
                case eMissionRewardCategory.Gem:
                    m_RewardIcon.GetInst<VariableIconWithFrame>().ApplyGem();
                    break;
                case eMissionRewardCategory.Item:
                    m_RewardIcon.GetInst<VariableIconWithFrame>().ApplyItem(uiData.m_RewardID);
                    break;
                case eMissionRewardCategory.KRRPoint:
                    m_RewardIcon.GetInst<VariableIconWithFrame>().ApplyDorrivik();
                    break;
                case eMissionRewardCategory.Money:
                    m_RewardIcon.GetInst<VariableIconWithFrame>().ApplyGold();
                    break;
                default:
                    break;


            }
        }
    }
}
