/*
 * Drives the quest-start control panel of the party edit screen. In active mode it enables the
 * start button only for a usable party, and it unlocks the battle ADV-skip controls only for a
 * quest that is already cleared. It also picks the cost to show: the event key item when the
 * quest's event defines one, otherwise stamina. The chosen cost and the player's current amount
 * are kept in fields and formatted by UpdateCostText; in stamina mode Update refreshes them every
 * frame. The plain button and the toggle both go through one process method that keeps them in
 * step and writes the choice to local save data.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;

namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	戦闘パーティ編成画面.クエスト制御パネル.
     */
    //==============================================================================
    public class BattlePartyEditQuestStartControlPanel : PartyEditControlPanel
	{
        //==============================================================================
        /**
         * Serialize.
         */
        //==============================================================================
        [SerializeField]
        private PartyEditMainGroup m_MainGroup = null;

        [SerializeField]
        private ToggleSwitch m_ADVSkipToggleButton = null;

        [SerializeField]
        private CustomButton        m_ADVSkipButton = null;

        [SerializeField]
        private GameObject m_CostStaminaObj = null;
        [SerializeField]
        private Text        m_StaminaValue = null;

        [SerializeField]
        private GameObject  m_CostItemObj = null;
        [SerializeField]
        private ItemIcon    m_ItemIcon = null;

        [SerializeField]
        private CustomButton        m_QuestStartButton = null;
        
        /// <summary>
        /// -1 means stamina is the cost. Any other value is the event key item's ID, and that turns
        /// off the per-frame refresh in Update.
        /// </summary>
        private int                 m_UseItemID = -1;

        /// <summary>
        /// Amount the quest consumes and amount the player holds. UpdateCostText compares them: use
        /// 10 against current 8 turns the text red, use 5 against current 8 does not.
        /// </summary>
        private int                 m_Use = 0;
        private long                m_Current = 0;


        //==============================================================================
        /**
         * モード切替.
         */
        //==============================================================================
        public override void SetMode(int mode)
        {
            // The base call activates the game object for every mode except -2. The rest runs only
            // for the active mode -1, so other modes leave the previous cost, item ID and toggle
            // state as they were.
            base.SetMode(mode);

            if (mode == PARTYEDIT_CONTROLLPANEL_MODE_ACTIVE)
            {
                //編成可能かどうか.
                m_QuestStartButton.Interactable = EditUtility.IsAvailableParty(m_MainGroup.SelectPartyIndex);

                // The data for the selected quest drives both the ADV-skip lock and the cost block
                // below.
                QuestManager.SelectQuest select = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetSelectQuest();
                QuestManager.QuestData data = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetQuestData(select.m_QuestID);

                //クリア済みなら選択可能.
                if (data.m_ClearRank != QuestDefine.eClearRank.None)
                {
                    // A cleared quest (any clear rank other than None) unlocks both controls and
                    // loads their state from the saved ADV-skip setting.
                    m_ADVSkipButton.Interactable = true;
                    m_ADVSkipButton.IsDecided = LocalSaveData.Inst.ADVSkipOnBattle;
                    m_ADVSkipToggleButton.SetInteractable(true);
                    m_ADVSkipToggleButton.SetDecided(LocalSaveData.Inst.ADVSkipOnBattle);
                }
                else
                {
                    // For an uncleared quest both controls are locked, but their decided state is
                    // not changed here.
                    m_ADVSkipButton.Interactable = false;
                    m_ADVSkipToggleButton.SetInteractable(false);
                }

                //----------
                int itemID = -1;
                // These stay -1 and 0 for a normal quest, or when the event record is null, and
                // that falls through to the stamina cost.
                int itemNum = 0;
                //イベントクエストなら変数処理.
                if (data.IsEventQuest())
                {
                    QuestManager.EventData eventData = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetEventData(data.m_EventID);
                    if (eventData != null)
                    {
                        itemID = eventData.m_ExKeyItemID;
                        itemNum = eventData.m_ExKeyItemNum;
                    }
                }

                m_UseItemID = itemID;
                //アイテムが優先.
                if (itemID != -1)
                {
                    // The item cost shows the item block and hides the stamina block. In both
                    // cases the number is written into m_StaminaValue by UpdateCostText.
                    m_CostItemObj.SetActive(true);
                    m_CostStaminaObj.SetActive(false);

                    m_ItemIcon.Apply(itemID);

                    m_Use = itemNum;
                    // The held item count is read once here; Update does not poll it.
                    m_Current = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetItemNum(itemID);
                }
                else
                {
                    m_CostItemObj.SetActive(false);
                    m_CostStaminaObj.SetActive(true);

                    // The stamina cost comes from the quest's parameters and is compared against
                    // the user's current stamina.
                    m_Use = data.m_Param.m_Stamina;
                    m_Current = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Stamina.GetValue();
                }

                //コストのテキスト更新
                UpdateCostText();
            }
        }

        //==============================================================================
        /*!
         *	@brief	コスト表示の更新.
         */
        //==============================================================================
        private void UpdateCostText()
        {
            // Builds text such as x10, wrapped in a rich-text color tag when the cost is higher
            // than the held amount. For example, use 10 with current 8 gives
            // <color=red>x10</color>. Equal amounts stay uncolored.
            StringBuilder text_builder = new StringBuilder();

            if (m_Use > m_Current)
            {
                text_builder.Append("<color=red>");
            }
            text_builder.Append("x");
            text_builder.Append(m_Use.ToString());
            if (m_Use > m_Current)
            {
                text_builder.Append("</color>");
            }

            m_StaminaValue.text = text_builder.ToString();
        }

        //==============================================================================
        /*!
         *	@brief	毎フレーム更新.
         */
        //==============================================================================
        protected override void Update()
        {
            // The base call keeps the layout-rebuild countdown running. After it, only a stamina
            // cost above 0 is polled, so a changed stamina value shows up without a new SetMode.
            base.Update();

            //ユーザースタミナの監視.
            if (m_UseItemID == -1 && m_Use > 0)
            {
                m_Current = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Stamina.GetValue();

                //コストのテキスト更新
                UpdateCostText();
            }
        }

        //==============================================================================
        /*!
         *	@brief	ADVスキップトグルボタン押下のコールバック.
         */
        //==============================================================================
        public void OnClickADVSkipButtonCallBack()
        {
            // A press on the plain button inverts its current decided flag. The toggle variant
            // below passes the toggle's own IsOn state instead.
            OnClickADVSkipToggleButtonCallbackProcess(!m_ADVSkipButton.IsDecided);
        }

        //==============================================================================
        /*!
         *	@brief	ADVスキップトグルボタン押下のコールバック.
         */
        //==============================================================================
        public void OnClickADVSkipToggleButtonCallback()
        {
            OnClickADVSkipToggleButtonCallbackProcess(m_ADVSkipToggleButton.IsOn());
        }
        /// <summary>
        /// Applies one ADV-skip value to both controls so they always agree, then saves it. Save
        /// runs on every press.
        /// </summary>
        public void OnClickADVSkipToggleButtonCallbackProcess(bool flag)
        {
            m_ADVSkipButton.IsDecided = flag;
            m_ADVSkipToggleButton.SetDecided(flag);

            // The saved value is read back from the button, which was just set to flag; the next
            // SetMode on a cleared quest reloads both controls from it.
            LocalSaveData.Inst.ADVSkipOnBattle = m_ADVSkipButton.IsDecided;
            LocalSaveData.Inst.Save();
        }
    }
}
