/*
 * Builds the rows for the window that shows active town buffs. Open rebuilds the rows only when
 * GameSystem exists and is available, then opens the group either way. Apply destroys the previous
 * rows and adds sections in a fixed order: gold production, then class, element and content buffs.
 * Each section gets a heading once, before its first row, and a single no-effect entry appears
 * when no buff row was added. AddTitle and both AddObj overloads instantiate prefabs under
 * m_Parent and keep their RectTransforms in m_ItemList for the next rebuild.
 */
using System.Collections.Generic;
using System.Text;
using Star.Town;
using System;
using UnityEngine.UI;
using UnityEngine;

namespace Star.UI.Town
{
    /// <summary>
    /// タウンバフ表示ウィンドウ
    /// </summary>
    public class TownBufWindow : UIGroup
    {
        /// <summary>
        /// 選択したボタンの種別
        /// </summary>
        public enum eButton
        {
            Cancel = 0, // 閉じる
        }

        private eButton m_SelectButton;

        public eButton SelectButton
        {
            get { return m_SelectButton; }
        }

        [SerializeField] private RectTransform m_Parent;
        [SerializeField] private RectTransform m_NoEffectPrefab;
        [SerializeField] private TownBuffItem m_TownBuffItemTitlePrefab;
        [SerializeField] private TownBuffItem m_TownBuffItemPrefab;

        /// <summary>
        /// Rows spawned by the last Apply. They are destroyed and the list cleared at the start of
        /// the next Apply.
        /// </summary>
        private List<RectTransform> m_ItemList = new List<RectTransform>();

        public override void Open()
        {
            if (
                SingletonMonoBehaviour<GameSystem>.Inst != null
                && SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable()
            )
            {
                Apply();
            }

            base.Open();
        }

        /// <summary>
        /// 閉じるボタンが押された時のコールバック.
        /// </summary>
        public void OnCancelButtonCallBack()
        {
            m_SelectButton = eButton.Cancel;

            Close();
        }

        private void Apply()
        {
			TownBuff townBuff = TownBuff.CalcTownBuff();

            // アイテムオブジェクトを生成して内容を設定
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                GameObject.Destroy(m_ItemList[i].gameObject);
            }
            m_ItemList.Clear();

            bool isAdded = false;

            String s = null;

            bool IsTitleAdded = false;
            // まずは生産系
            long gold = TownBuff.CalcTownGold();
            // The production section appears only with a positive gold rate. It is shown as one
            // row of formatted gold followed by the per-minute text.
            if (gold > 0)
            {
                AddTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuffWindowCategoryProduction));

                AddObj(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuffWindowGold), UIUtility.GoldValueToString(gold) + SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuffWindowMinute));
            }
            // ステータス系
            IsTitleAdded = false;
            // The class section walks ClassType indices 0 through 4. Each label key is offset from
            // TownBuffWindowParamHP by the index, so index 2 reads the key two after it.
            for (int i = 0; i < 5; i++)
            {
                List<TownBuff.BuffParam> bufList = townBuff.GetBuffData(eTownObjectBuffTargetConditionType.ClassType, i);
                s = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon((eText_CommonDB)((int)eText_CommonDB.TownBuffWindowParamHP + i));
                // The heading is added with the first non-empty list only. IsTitleAdded is reset
                // before each section.
                if (!IsTitleAdded && bufList.Count > 0)
                {
                    AddTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuffWindowCategoryClass));
                    IsTitleAdded = true;
                }
                for (int j = 0; j < bufList.Count; j++)
                {
                    AddObj(s, bufList[j]);
					isAdded = true;
                }
            }

            // 属性系
            IsTitleAdded = false;
            // Elements are visited in UIDefine.ELEMENT_SORT order. Each sort index becomes an
            // element type, and that type offsets both the buff type from
            // TownBuffUpElementAtkCoef_S and the label key from TownBuffWindowElementFire.
            for (int i = 0; i < UIDefine.ELEMENT_SORT.Length; i++)
            {
                eElementType type = UIUtility.ElementSortIdxToEnum(i);
                List<TownBuff.BuffParam> bufList = townBuff.GetTypeData(eTownObjectBuffTargetConditionType.None, eTownObjectBuffType.TownBuffUpElementAtkCoef_S + (int)type);
                s = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon((eText_CommonDB)((int)eText_CommonDB.TownBuffWindowElementFire + (int)type));
                if (!IsTitleAdded && bufList.Count > 0)
                {
                    AddTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuffWindowCategoryElement));
                    IsTitleAdded = true;
                }
                for (int j = 0; j < bufList.Count; j++)
                {
                    AddObj(s, bufList[j]);
					isAdded = true;
				}

            }
            IsTitleAdded = false;
            eTitleTypeConverter conv = new eTitleTypeConverter().Setup();
            // コンテンツ系
			for (int i=0;i< conv.HowManyTitles();i++)
            {
                // Content buffs are looked up by title type in the converter's order. Each label
                // is the title name followed by the content-upgrade text.
                List<TownBuff.BuffParam> bufList = townBuff.GetBuffData(eTownObjectBuffTargetConditionType.TitleType, (int)conv.ConvertFromOrderToTitleType(i));
                s = conv.ConvertFromOrderToTitleName(i) + SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuffWindowContentUpgrade);
                if (!IsTitleAdded && bufList.Count > 0)
                {
                    AddTitle(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuffWindowCategoryContent));
                    IsTitleAdded = true;
                }
                for (int j = 0; j < bufList.Count; j++)
                {
                    AddObj(s, bufList[j]);
					isAdded = true;
				}
            }
			// isAdded is set only by buff rows, so this check covers the class, element and
			// content sections.
			if (!isAdded)
			{
				//BUFFなし
				RectTransform item = Instantiate(m_NoEffectPrefab, m_Parent, false);
				m_ItemList.Add(item.GetComponent<RectTransform>());
			}
        }

        private void AddTitle(string title)
        {
			// アイテムオブジェクトを生成して内容を設定
			TownBuffItem item = Instantiate(m_TownBuffItemTitlePrefab, m_Parent, false);
			item.Apply(title);

            m_ItemList.Add(item.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Builds the value text from the buff type and amount. Types numbered 6 or below take
        /// their label from keys offset from TownBuffWindowValHP. Higher types offset from
        /// TownBuffWindowValFire by their distance from TownBuffUpElementAtkCoef_S and get the 耐性
        /// suffix. A value of 10 ends as the label plus "+10%".
        /// </summary>
        private void AddObj(string title, TownBuff.BuffParam param)
        {
            StringBuilder value = new StringBuilder();
            if ((int)param.m_Type <= 6)
            {
                value.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon((eText_CommonDB)((int)eText_CommonDB.TownBuffWindowValHP + (int)param.m_Type)));
                
            }
            else
            {
                value.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon((eText_CommonDB)((int)eText_CommonDB.TownBuffWindowValFire + (int)param.m_Type - (int)eTownObjectBuffType.TownBuffUpElementAtkCoef_S)));
                value.Append("耐性");
            }
            value.Append("+");
            value.Append(param.m_Val);
            value.Append("%");
			// アイテムオブジェクトを生成して内容を設定
			TownBuffItem item = Instantiate(m_TownBuffItemPrefab, m_Parent, false);
			item.Apply(title, value.ToString());

            m_ItemList.Add(item.GetComponent<RectTransform>());
        }
        /// <summary>
        /// Plain overload used for the gold row, whose value text is already formatted.
        /// </summary>
        private void AddObj(string title, string value)
        {
			// アイテムオブジェクトを生成して内容を設定
			TownBuffItem item = Instantiate(m_TownBuffItemPrefab, m_Parent, false);
            item.Apply(title, value);

            m_ItemList.Add(item.GetComponent<RectTransform>());
        }
    }
}
