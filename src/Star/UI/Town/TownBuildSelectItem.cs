/*
 * Row of the town build scroll list, shown in one of two modes chosen by the data's m_IsStore.
 * Build mode shows gold and point costs and a build button; stored mode shows placement and sell
 * buttons. ApplyData reads the object's name and maximum count from the object list and shows the
 * placed count against that maximum. It enables the build button only when the count is under the
 * limit and the gold is enough. During the town tutorial it instead forces the build button on and
 * points the tutorial arrow at the row. Each button passes the object id or manage id to the
 * matching callback in the data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town{
	/// <summary>
	/// タウン設置アイテムデータクラス
	/// </summary>
	public class TownBuildSelectItemData : ScrollItemData
	{
		//設置物のデータIDです
		public int m_ObjID;
		//設置物の管理IDです
		public long m_ObjMngID;
		//情報が保管のものであるかどうかです
		public bool m_IsStore;
		//設置物の数です
		public int m_PlaceNum;
		//建築にかかるお金の情報です
		public int m_Cost;
		//建築にかかるお金(キラメキポイント)の情報です
		public int m_CostKP;

		//設置ボタンが押された時のコールバック
		public Action<int> OnClickBuild;
        //配置ボタンが押された時のコールバック
        public Action<long> OnClickPlacement;
        //売却ボタンが押された時のコールバック
        public Action<long> OnClickSell;

        /// <summary>
        /// The object id starts at -1 until the list fills it.
        /// </summary>
        public TownBuildSelectItemData()
        {
            m_ObjID = -1;
        }
	}

	public class TownBuildSelectItem : ScrollItemIcon
    {
        [SerializeField] private TownObjectIcon m_Icon;
        [SerializeField] private Text m_HaveNumTextObj;
        [SerializeField] private Text m_NameTextObj;
        [SerializeField] private GameObject m_BuildObj;
        [SerializeField] private CustomButton m_BuildButton;
        [SerializeField] private GameObject m_CostGoldObj;
        [SerializeField] private Text m_CostGoldTextObj;
        [SerializeField] private GameObject m_CostKPObj;
        [SerializeField] private Text m_CostKPTextObj;

        [SerializeField] private GameObject m_StoreObj;
        [SerializeField] private CustomButton m_PlacementButton;
        [SerializeField] private CustomButton m_SellButton;

        [SerializeField] private TutorialTarget m_TutorialTarget;

        public void Apply()
        {
            ApplyData();
        }

        protected override void ApplyData()
        {
            TownBuildSelectItemData itemData = (TownBuildSelectItemData)m_Data;

            // 内容表示
            int objID = itemData.m_ObjID;
            TownObjectListDB_Param objListParam = TownObjectListDB_Ext.GetParam(
                GameSystem.Inst.DbMng.TownObjListDB,
                objID
            );
            m_NameTextObj.text = objListParam.m_ObjName;
            int haveNum = itemData.m_PlaceNum;
            int maxNum = TownObjectListDB_Ext
                .GetParam(GameSystem.Inst.DbMng.TownObjListDB, objID)
                .m_MaxNum;
            // The count text reads placed/max, for example 2/5.
            m_HaveNumTextObj.text = haveNum.ToString() + "/" + maxNum.ToString();

            if (itemData.m_IsStore)
            {
                //保管庫一覧の方からならば
                m_BuildObj.SetActive(false);
                m_StoreObj.SetActive(true);
                // Stored rows show the level of the owned object found by manage id. Build rows
                // always show level 1.
                m_Icon.Apply(
                    objID,
                    UserTownUtil.GetTownObjData(itemData.m_ObjMngID).Lv
                );
            }
            else
            {
                m_BuildObj.SetActive(true);
                m_StoreObj.SetActive(false);
                m_Icon.Apply(objID, 1);
                // In build mode the gold cost is always visible, while the point cost appears only
                // when above zero.
                if (!m_CostGoldObj.activeSelf)
                {
                    m_CostGoldObj.SetActive(true);
                }

                m_CostKPObj.SetActive(itemData.m_CostKP > 0);

                m_CostGoldTextObj.text = UIUtility.GetNeedGoldString(itemData.m_Cost);
                m_CostKPTextObj.text = UIUtility.GetNeedKPString(itemData.m_CostKP);

                // The maximum check comes before the gold check. With 5 of 5 placed, the button is
                // disabled and the count reads <color=red>5</color>/5 whatever the gold.
                if (
                    haveNum >= maxNum
                )
                {
                    m_BuildButton.Interactable = false;
                    m_HaveNumTextObj.text = "<color=red>" + haveNum.ToString() + "</color>/" + maxNum.ToString();
                }
                else if(
                    GameSystem.Inst.UserDataMng.UserData.IsShortOfGold(itemData.m_Cost)
                )
                {
                    m_BuildButton.Interactable = false;
                }
                else
                {
                    m_BuildButton.Interactable = true;
                }
            }

            // The tutorial overrides the disabled state set above, darkens the screen and aims the
            // arrow at the tutorial target's position.
            if (GameSystem.Inst.TutorialMng.IsTownTutorial())
            {
                TutorialMessage tutorialMessage = GameSystem.Inst.TutorialMessage;

                tutorialMessage.SetEnableDark(true, 1.0f, true);
                m_BuildButton.Interactable = true;
                m_TutorialTarget.SetEnable(true);
                tutorialMessage.SetEnableArrow(true);
                tutorialMessage.SetArrowDirection(TutorialMessage.eArrowDirection.LeftTop);
                tutorialMessage.SetArrowPosition((m_TutorialTarget.GetComponent<RectTransform>().position));
            }
        }

        public void OnClickBuildCallBack()
        {
            // In the tutorial, the arrow and the target are switched off before the build callback
            // runs.
            if (GameSystem.Inst.TutorialMng.IsTownTutorial())
            {
                m_TutorialTarget.SetEnable(false);
                GameSystem.Inst.TutorialMessage.SetEnableArrow(false);
            }
            TownBuildSelectItemData itemData = (TownBuildSelectItemData)m_Data;
            Action_Ext.Call(itemData.OnClickBuild, itemData.m_ObjID);
        }

        public void OnClickPlacementCallBack()
        {
            TownBuildSelectItemData itemData = (TownBuildSelectItemData)m_Data;
            // Placement and sell both identify the object by manage id, not by object id.
            Action_Ext.Call(itemData.OnClickPlacement, itemData.m_ObjMngID);
        }

        public void OnClickSellCallBack()
        {
            TownBuildSelectItemData itemData = (TownBuildSelectItemData)m_Data;
            Action_Ext.Call(itemData.OnClickSell, itemData.m_ObjMngID);
        }
    }
}
