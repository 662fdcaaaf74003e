/*
 * Builds the shop trade screen. ShopTradeListUI sorts a list of ShopManager.TradeData into tabs by
 * what each trade gives. It fills a scroll view with one ShopTradeListItemData for each trade in
 * the chosen tab, and each ShopTradeListItem draws the reward, remaining count, deadline and
 * per-source costs, tinting itself when the trade cannot run. Clicking a row raises the data's
 * OnClick; the screen then opens ShopTradeConfirmGroup, takes over the global back button, and
 * passes the confirm group's execute event on through OnClickExecuteTradeButton. Setup must run
 * first, Refresh rebuilds the list and keeps the scroll position, and PlayIn/PlayOut drive a step
 * machine polled in Update until IsMenuEnd sees End.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;
using Star.UI.BackGround;
using Star.UI.Global;

namespace Star
{
    namespace UI
    {
        namespace Shop
        {
            /// <summary>
            /// Scroll row for one trade; ApplyData reads the ShopTradeListItemData held in m_Data
            /// and redraws the icon, texts, tint and button from it each time it runs.
            /// </summary>
            public class ShopTradeListItem : ScrollItemIcon
            {
                [SerializeField]
                PrefabCloner m_DstVariableIconWithFrameCloner = null;
                [SerializeField]
                Text m_NameText = null;
                [SerializeField]
                Text m_LimitText = null;
                [SerializeField]
                Text m_DeadlineText = null;
                /// <summary>
                /// m_SrcObj, m_SrcVariableIconCloners and m_SrcAmountTexts are parallel arrays
                /// indexed by source slot, so each must be at least as long as the trade's
                /// m_SrcTypes.
                /// </summary>
                [SerializeField]
                GameObject[] m_SrcObj = null;
                [SerializeField]
                PrefabCloner[] m_SrcVariableIconCloners = null;
                [SerializeField]
                Text[] m_SrcAmountTexts = null;
                [SerializeField]
                CustomButton m_Button = null;
                [SerializeField]
                ColorGroup m_CantExecCG = null;

                /// <summary>
                /// Records whether the grey tint is currently applied, so ChangeColor and
                /// RevertColor are only called when the state actually changes; it carries over
                /// between ApplyData calls.
                /// </summary>
                bool m_CantExec = false;

                protected override void ApplyData()
                {
                    base.ApplyData();

                    ShopTradeListItemData data = (ShopTradeListItemData)m_Data;

                    ShopManager.TradeData tradeData = data.m_TradeData;

                    // Only Item, Chara and Weapon rewards set the destination icon; any other
                    // reward type leaves the icon as it was.
                    int DstID = tradeData.m_DstID;
                    VariableIconWithFrame dstVariableIconWithFrame = m_DstVariableIconWithFrameCloner.GetInst<VariableIconWithFrame>();
                    switch (tradeData.m_DstType)
                    {
                        case ePresentType.Item:
                            dstVariableIconWithFrame.ApplyItem(DstID);
                            break;
                        case ePresentType.Chara:
                            dstVariableIconWithFrame.ApplyChara(DstID);
                            break;
                        case ePresentType.Weapon:
                            dstVariableIconWithFrame.ApplyWeapon(DstID);
                            break;
                    }

                    m_NameText.text = data.m_TradeName;

                    // Becomes false when no uses remain or the deadline has passed; it feeds the
                    // tint decision below.
                    bool isAvailable = true;

                    if (tradeData.RemainNum > 0)
                    {
                        m_LimitText.text = tradeData.RemainNum.ToString();
                    }
                    else
                    {
                        m_LimitText.text = tradeData.RemainNum.ToString();
                        isAvailable = false;
                    }

                    m_DeadlineText.text = UIUtility.GetTradeLimitSpanString(tradeData.DeadLineSpan);
                    // A deadline span of zero or negative seconds counts as expired.
                    if (tradeData.DeadLineSpan.TotalSeconds <= 0)
                    {
                        isAvailable = false;
                    }

                    // Set to true if at least one used source slot is affordable, not only when
                    // all are. For example, with gold enough but an item short, hasMaterial is
                    // still true; if every slot is None it stays false.
                    bool hasMaterial = false;

                    StringBuilder stringBuilder = new StringBuilder();

                    for(int i = 0; i < tradeData.m_SrcTypes.Length; i++)
                    {
                        bool enough = true;

                        // A None source type marks an unused slot: its object is hidden and the
                        // rest of the loop is skipped for it.
                        if(tradeData.m_SrcTypes[i] == ePresentType.None)
                        {
                            m_SrcObj[i].SetActive(false);
                            continue;
                        }
                        else
                        {
                            m_SrcObj[i].SetActive(true);
                        }

                        switch(tradeData.m_SrcTypes[i])
                        {
                            case ePresentType.Item:
                                m_SrcVariableIconCloners[i].GetInst<VariableIcon>().ApplyItem(tradeData.m_SrcIDs[i]);

                                // 数足りるか計算。
                                if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(tradeData.m_SrcIDs[i]) < tradeData.m_SrcAmounts[i])
                                {
                                    enough = false;
                                }

                                // The builder is cleared in each case so the slot's amount text
                                // starts empty before its own value is appended.
                                stringBuilder.Length = 0;
                                stringBuilder.Append(tradeData.m_SrcAmounts[i]);
                                break;
                            case ePresentType.LimitedGem:
                            // Both gem kinds share one path: the gem icon, an IsShortOfGem check
                            // against the amount, and GemValueToString for the text.
                            case ePresentType.UnlimitedGem:
                            {
                                m_SrcVariableIconCloners[i].GetInst<VariableIcon>().ApplyGem();

                                // 数足りるか計算。
                                if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGem(tradeData.m_SrcAmounts[i]) == true)
                                {
                                    enough = false;
                                }

                                stringBuilder.Length = 0;
                                stringBuilder.Append(UIUtility.GemValueToString(tradeData.m_SrcAmounts[i]));
                            } break;
                            case ePresentType.Gold:
                            {
                                m_SrcVariableIconCloners[i].GetInst<VariableIcon>().ApplyGold();

                                // 数足りるか計算。
                                if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfGold(tradeData.m_SrcAmounts[i]) == true)
                                {
                                    enough = false;
                                }

                                stringBuilder.Length = 0;
                                stringBuilder.Append(UIUtility.GoldValueToString(tradeData.m_SrcAmounts[i]));
                            } break;
                            case ePresentType.KRRPoint:
                            {
                                // KRRPoint costs show the Dorrivik icon and are checked with
                                // IsShortOfKP.
                                m_SrcVariableIconCloners[i].GetInst<VariableIcon>().ApplyDorrivik();

                                // 数足りるか計算。
                                if (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.IsShortOfKP(tradeData.m_SrcAmounts[i]) == true)
                                {
                                    enough = false;
                                }

                                stringBuilder.Length = 0;
                                stringBuilder.Append(UIUtility.KPValueToString(tradeData.m_SrcAmounts[i],false));
                            } break;
                        }

                        if(enough)
                        {
                            hasMaterial = true;
                        }

                        // For a short slot the builder is handed to GetNotEnoughString before its
                        // text is written to the slot's amount label.
                        if(!enough)
                        {
                            UIUtility.GetNotEnoughString(stringBuilder);
                        }

                        m_SrcAmountTexts[i].text = stringBuilder.ToString();
                    }

                    // The tint is applied only while uses remain and either availability or
                    // materials fail. It is removed when uses drop to zero or both conditions hold
                    // again. Example: RemainNum 2 with an expired deadline tints the row; a later
                    // refresh with RemainNum 0 reverts the tint, and the disabled button marks the
                    // row instead.
                    if (!m_CantExec && tradeData.RemainNum > 0)
                    {
                        if (!isAvailable || !hasMaterial)
                        {
                            m_CantExecCG.ChangeColor(UIDefine.CANT_COLOR, ColorGroup.eColorBlendMode.Mul);
                            m_CantExec = true;
                        }
                    }
                    else if (m_CantExec)
                    {
                        if (tradeData.RemainNum == 0 || (isAvailable && hasMaterial))
                        {
                            m_CantExecCG.RevertColor();
                            m_CantExec = false;
                        }
                    }

                    // Rows with uses left stay clickable even when expired or unaffordable; only a
                    // zero or negative RemainNum disables the button.
                    m_Button.Interactable = tradeData.RemainNum > 0 ? true : false;
                }
            }

            /// <summary>
            /// Row data for a trade: it keeps the TradeData and a display name resolved once, in
            /// the constructor, from the item, character or weapon database.
            /// </summary>
            public class ShopTradeListItemData : ScrollItemData
            {
                public ShopManager.TradeData m_TradeData;
                public String m_TradeName;

                public ShopTradeListItemData(ShopManager.TradeData tradeData)
                {
                    m_TradeData = tradeData;
                    // Reward types other than Item, Chara and Weapon keep this empty name.
                    String dataName = "";

                    switch(tradeData.m_DstType)
                    {
                        case ePresentType.Item:
                            // When more than one item is given, the amount is appended after an
                            // "x". For example, amount 3 gives the item name followed by "x3"; an
                            // amount of 1 or less shows the name alone.
                            if(tradeData.m_DstAmount > 1)
                            {
                                dataName = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(tradeData.m_DstID).m_Name + "x" + tradeData.m_DstAmount;
                            }
                            else
                            {
                                dataName = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(tradeData.m_DstID).m_Name;
                            }
                            break;
                        case ePresentType.Chara:
                            dataName = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(tradeData.m_DstID).m_Name;
                            break;
                        case ePresentType.Weapon:
                            dataName = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(tradeData.m_DstID).m_WeaponName;
                            break;
                    }

                    m_TradeName = dataName;
                }

                /// <summary>
                /// Raised with the stored trade when the row is clicked; ShopTradeListUI.ApplyTab
                /// subscribes each new row data to OnClickRecipeCallBack.
                /// </summary>
                public event Action<ShopManager.TradeData> OnClick;

                public override void OnClickItemCallBack()
                {
                    OnClick.Call(m_TradeData);
                }

            }


            /// <summary>
            /// Trade list screen that owns the tab filter, the scroll list, the owned-material
            /// counters and the confirm dialog, and drives its own in/out animation steps.
            /// </summary>
            public class ShopTradeListUI : MenuUIBase
            {
                /// <summary>
                /// Steps run Hide, In, Idle, Out, End; Update only polls In and Out, and the others
                /// are entered directly through ChangeStep.
                /// </summary>
                enum eStep
                {
                    Hide,
                    In,
                    Idle,
                    Out,
                    End
                }

                // ウィンドウ種別.
                public enum eTab
                {
                    Upgrade,
                    Evolution,
                    Weapon,
                    Etc,

                    /// <summary>
                    /// Num is the tab count: it sizes the tab label array and bounds the loops, and
                    /// tab button indices equal the enum values.
                    /// </summary>
                    Num
                }

                eStep m_Step = eStep.Hide;

                [SerializeField]
                AnimUIPlayer[] m_AnimUIPlayerArray = null;

                [SerializeField]
                UIGroup m_MainGroup = null;

                [SerializeField]
                TabGroup m_TabGroup = null;

                [SerializeField]
                ScrollViewBase m_Scroll = null;

                [SerializeField]
                ShopTradeConfirmGroup m_ConfirmGroup = null;

                /// <summary>
                /// Slots that show how many of each dispatch material the user owns; their icon and
                /// text children are looked up in Setup.
                /// </summary>
                [SerializeField]
                GameObject[] m_HaveItems = null;

                /// <summary>
                /// Distinct source item IDs of type MaterialDispatch, in ascending order, shown in
                /// the m_HaveItems slots.
                /// </summary>
                List<int> m_HaveItemIDList = new List<int>();
                ItemIcon[] m_HaveIcons = null;
                Text[] m_HaveItemNumText = null;

                [SerializeField]
                Text m_KPText = null;

                /// <summary>
                /// Tabs that have at least one trade, sorted by enum value; the first entry is the
                /// tab shown after Setup.
                /// </summary>
                List<eTab> m_TabList = new List<eTab>();

                /// <summary>
                /// The tab currently listed; Refresh rebuilds with this tab.
                /// </summary>
                eTab m_Tab = eTab.Etc;

                List<ShopManager.TradeData> m_TradeList = null;

                GlobalUI.SceneInfoStack m_SceneInfo = null;

                /// <summary>
                /// The back-button handler that was active before the confirm dialog opened;
                /// CloseConfirm restores it and the shortcut path of OnBackConfirmCallBack forwards
                /// to it.
                /// </summary>
                System.Action<bool> m_SavedBackButtonCallBack = null;

                /// <summary>
                /// Raised with the recipe ID and index that ShopTradeConfirmGroup passes to
                /// OnClickExecuteButton.
                /// </summary>
                public event Action<int, int> OnClickExecuteTradeButton;
                /// <summary>
                /// Needs GameSystem to be available, otherwise it logs an error and returns before
                /// touching anything. The trade list must hold at least one trade, because the
                /// first entry of m_TabList is read.
                /// </summary>
                public void Setup(bool isLimitList, List<ShopManager.TradeData> tradeList)
                {
                    if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
                    {
                        Debug.LogError("GameSystem is failed.");
                        return;
                    }

                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(GlobalSceneInfoWindow.eBackButtonIconType.Back);

                    m_TradeList = tradeList;

                    // 存在するタブを洗い出して設定。
                    SetupTab();

                    // ウインドウタブ切り替えハンドラ登録.
                    m_TabGroup.OnChangeIdx += OnChangeTabCallBack;

                    // The scroll view is set up before ApplyTab adds rows to it.
                    m_Scroll.Setup();
                    ApplyTab(m_TabList[0]);

                    m_ConfirmGroup.OnClickExecute += OnClickExecuteButton;

                    // These arrays are filled before CalcHaveItemID, which writes through them.
                    m_HaveIcons = new ItemIcon[m_HaveItems.Length];
                    m_HaveItemNumText = new Text[m_HaveItems.Length];

                    for (int i = 0; i < m_HaveItems.Length; i++)
                    {
                        // Passing true includes inactive children, so slots that are currently
                        // hidden still resolve their icon and text.
                        m_HaveIcons[i] = m_HaveItems[i].GetComponentInChildren<ItemIcon>(true);
                        m_HaveItemNumText[i] = m_HaveItems[i].GetComponentInChildren<Text>(true);
                    }

                    // 素材に使われているアイテムの情報を出す。
                    CalcHaveItemID(tradeList);
                }

                /// <summary>
                /// Marks which tabs have trades. An Item reward is classed by its item type
                /// (Upgrade, Evolution or Weapon, else Etc), a Weapon reward goes to Weapon, and
                /// anything else goes to Etc. These are the same rules ApplyTab filters by, so
                /// every enabled tab lists at least one row.
                /// </summary>
                void SetupTab()
                {
                    m_TabList.Clear();

                    // 存在するタブだけ有効化する。

                    for (int i = 0; i < m_TradeList.Count; i++)
                    {
                        // このトレードの種別。
                        switch (m_TradeList[i].m_DstType)
                        {
                            case ePresentType.Item:
                                {
                                    int itemID = m_TradeList[i].m_DstID;

                                    switch ((eItemType)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(itemID).m_Type)
                                    {
                                        case eItemType.Upgrade:
                                            if (!m_TabList.Contains(eTab.Upgrade))
                                            {
                                                m_TabList.Add(eTab.Upgrade);
                                            }
                                            break;
                                        case eItemType.Evolution:
                                            if (!m_TabList.Contains(eTab.Evolution))
                                            {
                                                m_TabList.Add(eTab.Evolution);
                                            }
                                            break;
                                        case eItemType.Weapon:
                                            if (!m_TabList.Contains(eTab.Weapon))
                                            {
                                                m_TabList.Add(eTab.Weapon);
                                            }
                                            break;
                                        default:
                                            if (!m_TabList.Contains(eTab.Etc))
                                            {
                                                m_TabList.Add(eTab.Etc);
                                            }
                                            break;
                                    }
                                }
                                break;
                            case ePresentType.Weapon:
                                if (!m_TabList.Contains(eTab.Weapon))
                                {
                                    m_TabList.Add(eTab.Weapon);
                                }
                                break;
                            default:
                                if (!m_TabList.Contains(eTab.Etc))
                                {
                                    m_TabList.Add(eTab.Etc);
                                }
                                break;
                        }
                    }

                    // Sorting by enum value orders the tabs Upgrade, Evolution, Weapon, Etc. For
                    // example, trades that give only weapons and gold yield [Weapon, Etc], so
                    // Weapon opens first.
                    m_TabList.Sort();

                    // Labels are fetched for all Num tabs, including disabled ones; tab i uses the
                    // common text ID at offset i from the fixed base.
                    string[] nameList = new string[(int)eTab.Num];

                    for (int i = 0; i < (int)eTab.Num; i++)
                    {
                        nameList[i] = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon((eText_CommonDB)(170001 + i));
                    }

                    m_TabGroup.Setup(nameList);

                    for (int i = 0; i < (int)eTab.Num; i++)
                    {
                        // Tabs without any trade are left non-interactable.
                        m_TabGroup.SetIntaractable(m_TabList.Contains((eTab)i), i);
                    }

                    // This ChangeIdx runs before Setup subscribes to OnChangeIdx, so Setup calls
                    // ApplyTab itself for the first tab.
                    m_TabGroup.ChangeIdx((int)m_TabList[0]);
                }

                /// <summary>
                /// Collects the distinct source IDs whose item database type is MaterialDispatch,
                /// sorts them ascending, fills the owned-count slots from them and updates the KP
                /// text. Every source ID is looked up in ItemListDB, whatever its source type.
                /// </summary>
                void CalcHaveItemID(List<ShopManager.TradeData> tradeList)
                {
                    m_HaveItemIDList.Clear();
                    for (int i = 0; i < tradeList.Count; i++)
                    {
                        for (int j = 0; j < tradeList[i].m_SrcIDs.Length; j++)
                        {
                            int itemID = tradeList[i].m_SrcIDs[j];

                            if ((eItemType)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(itemID).m_Type == eItemType.MaterialDispatch
                                && !m_HaveItemIDList.Contains(itemID))
                            {
                                m_HaveItemIDList.Add(itemID);
                            }
                        }
                    }
                    m_HaveItemIDList.Sort();

                    // Extra slots are hidden, and IDs beyond the slot count are not shown. With 3
                    // slots and 5 IDs, only the three lowest IDs appear.
                    for (int i = 0; i < m_HaveItems.Length; i++)
                    {
                        m_HaveItems[i].SetActive(i < m_HaveItemIDList.Count);

                        if (i < m_HaveItemIDList.Count)
                        {
                            m_HaveIcons[i].Apply(m_HaveItemIDList[i]);
                            m_HaveItemNumText[i].text = UIUtility.ItemHaveNumToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(m_HaveItemIDList[i]));
                        }
                    }

                    // KP表示
                    m_KPText.text = UIUtility.KPValueToString(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.KRRPoint.GetPoint(), true);
                }

                /// <summary>
                /// Swaps in a new trade list and redraws the current tab, the confirm dialog and
                /// the owned counts without moving the list.
                /// </summary>
                public void Refresh(List<ShopManager.TradeData> tradeList)
                {
                    // The position is read before ApplyTab, because ApplyTab empties and refills
                    // the scroll view.
                    float scrollValue = m_Scroll.GetScrollValue();

                    m_TradeList = tradeList;
                    // 絞る.
                    ApplyTab(m_Tab);
                    // 元の位置に.
                    m_Scroll.SetScrollValue(scrollValue);

                    // 確認画面表示中かもしれないので、リフレッシュしておく。
                    m_ConfirmGroup.Refresh();

                    CalcHaveItemID(tradeList);

                    // 確認画面開いているがやっぱりやめたい場合。
                    if (m_ConfirmGroup.GetCurrentTradeData().RemainNum <= 0)
                    {
                        CloseConfirm();
                    }
                }

                /// <summary>
                /// Rebuilds the scroll view with only the trades whose classification equals the
                /// tab and subscribes each new row to OnClickRecipeCallBack.
                /// </summary>
                void ApplyTab(eTab tab)
                {
                    m_Tab = tab;

                    m_Scroll.RemoveAllData();

                    for (int i = 0; i < m_TradeList.Count; i++)
                    {
                        ShopManager.TradeData tradeData = m_TradeList[i];

                        // The classification starts at Etc; only Item rewards of type Upgrade,
                        // Evolution or Weapon, and Weapon rewards, change it, matching SetupTab.
                        eTab dataTab = eTab.Etc;
                        // このトレードの種別。
                        switch (tradeData.m_DstType)
                        {
                            case ePresentType.Item:
                                switch ((eItemType)SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB.GetParam(tradeData.m_DstID).m_Type)
                                {
                                    case eItemType.Upgrade:
                                        dataTab = eTab.Upgrade;
                                        break;
                                    case eItemType.Evolution:
                                        dataTab = eTab.Evolution;
                                        break;
                                    case eItemType.Weapon:
                                        dataTab = eTab.Weapon;
                                        break;
                                }
                                break;
                            case ePresentType.Weapon:
                                dataTab = eTab.Weapon;
                                break;
                        }

                        // 希望しているウインドウでないならスキップ.
                        if (dataTab != tab)
                        {
                            continue;
                        }

                        ShopTradeListItemData listItemData = new ShopTradeListItemData(tradeData);
                        listItemData.OnClick += OnClickRecipeCallBack;

                        m_Scroll.AddItem(listItemData);
                    }
                }

                /// <summary>
                /// The tab index from TabGroup is cast directly to eTab, which relies on button
                /// order matching the enum.
                /// </summary>
                void OnChangeTabCallBack(int idx)
                {
                    ApplyTab((eTab)idx);
                }

                /// <summary>
                /// Update polls the animation state each frame during In and Out and moves on once
                /// everything has settled.
                /// </summary>
                void Update()
                {
                    switch (m_Step)
                    {
                        case eStep.In:
                        {
                            // ロード中じゃないことも検知（バックグラウンドが表示されないときと同期させる）
                            bool animFinished = true;

                            // UIのアニメーション終了待ち
                            if (SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.IsLoadingAny())
                            {
                                animFinished = false;
                            }

                            // In ends only when no background is loading, no player is still in
                            // STATE_IN, and the main group has finished playing in.
                            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                            {
                                if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                                {
                                    animFinished = false;
                                    break;
                                }
                            }

                            if(!m_MainGroup.IsDonePlayIn)
                            {
                                animFinished = false;
                            }

                            if (animFinished)
                            {
                                ChangeStep(eStep.Idle);
                            }
                        }
                        break;
                        case eStep.Out:
                        {
                            bool animFinished = true;

                            // Out ends when no player is still in STATE_OUT and the main group has
                            // finished playing out; background loading is not checked here.
                            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                            {
                                if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                                {
                                    animFinished = false;
                                    break;
                                }
                            }

                            if(!m_MainGroup.IsDonePlayOut)
                            {
                                animFinished = false;
                            }

                            // UIのアニメーション終了待ち
                            if (animFinished)
                            {
                                ChangeStep(eStep.End);
                            }
                        }
                        break;
                    }
                }

                /// <summary>
                /// Sets the step and runs its entry actions. Input stays off everywhere except
                /// Idle.
                /// </summary>
                void ChangeStep(eStep step)
                {
                    m_Step = step;
                    switch (m_Step)
                    {
                        case eStep.Hide:
                            {
                                SetEnableInput(false);
                                this.gameObject.SetActive(false);
                            }
                            break;
                        case eStep.In:
                            {
                                this.gameObject.SetActive(true);
                                SetEnableInput(false);

                                SingletonMonoBehaviour<GameSystem>.Inst.BackGroundManager.Change(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Trade, true);

                                m_MainGroup.Open();
                            }
                            break;
                        case eStep.Idle:
                            {
                                this.gameObject.SetActive(true);
                                SetEnableInput(true);
                            }
                            break;
                        case eStep.Out:
                            {
                                this.gameObject.SetActive(true);
                                SetEnableInput(false);

                                // Only groups that are open or opening are closed, so Out can run
                                // whether or not the confirm dialog is showing.
                                if(m_MainGroup.IsOpenOrIn())
                                {
                                    m_MainGroup.Close();
                                }

                                if (m_ConfirmGroup.IsOpenOrIn())
                                {
                                    m_ConfirmGroup.Close();
                                }
                            }
                            break;
                        case eStep.End:
                            {
                                SetEnableInput(false);
                            }
                            break;
                    }
                }

                /// <summary>
                /// The step is switched first, which activates the object and blocks input, and
                /// then every player starts its in animation.
                /// </summary>
                public override void PlayIn()
                {
                    ChangeStep(eStep.In);

                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {
                        m_AnimUIPlayerArray[i].PlayIn();
                    }
                }

                public override void PlayOut()
                {
                    ChangeStep(eStep.Out);

                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {
                        m_AnimUIPlayerArray[i].PlayOut();
                    }
                }

                /// <summary>
                /// The menu counts as finished only at End, which Update reaches after the out
                /// animations settle.
                /// </summary>
                public override bool IsMenuEnd()
                {
                    return m_Step == eStep.End;
                }

                /// <summary>
                /// Replaces the list with the confirm dialog for the clicked trade, pushes a scene
                /// info entry and redirects the back button; CloseConfirm undoes each of these.
                /// </summary>
                public void OnClickRecipeCallBack(ShopManager.TradeData tradeData)
                {
                    m_MainGroup.Close();

                    m_SceneInfo = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.AddSceneInfoStack(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.TradeConfirm);

                    m_ConfirmGroup.Open(tradeData);

                    // The current handler is saved before the next line replaces it; otherwise the
                    // saved value would be OnBackConfirmCallBack itself.
                    m_SavedBackButtonCallBack = SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.GetBackButtonCallBack();

                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(OnBackConfirmCallBack);
                }

                public void OnClickExecuteButton(int recipeId, int idx)
                {
                    Action_Ext.Call(OnClickExecuteTradeButton, recipeId, idx);
                }

                /// <summary>
                /// With shortcut true, the dialog closes and the back press is passed on to the
                /// saved handler; otherwise only the dialog is dismissed and the list returns.
                /// </summary>
                public void OnBackConfirmCallBack(bool shortcut)
                {
                    if (shortcut)
                    {
                        // 普通に閉じる
                        m_ConfirmGroup.Close();
                        m_SavedBackButtonCallBack.Call(shortcut);
                    }
                    else
                    {
                        // 戻る。
                        CloseConfirm();
                    }
                }

                /// <summary>
                /// Reverses OnClickRecipeCallBack: it removes the pushed scene info, restores the
                /// saved back handler, reopens the list and closes the dialog.
                /// </summary>
                public void CloseConfirm()
                {
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.RemoveSceneInfoStack(m_SceneInfo);
                    SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);

                    m_MainGroup.Open();
                    m_ConfirmGroup.Close();
                }
            }
        }
    }
}
