/*
 * Prepares the battle party list and edit group for one of three modes, and handles the
 * recommended-formation action. Setup checks the game system, picks the starting party index
 * (argument, else saved index, else 0), creates a parties controller when none is given, and runs
 * the base setup. It then shows either the standard control panel in its edit or quest variant, or
 * the quest-start panel, depending on mode. ExecuteRecommended runs as the callback of the filter
 * overlay opened by OpenRecommendedOrganizationButton; it writes the recommended characters and
 * weapons into the selected party and sets the group up again. Page changes and ADV-skip presses
 * are passed on to the matching control panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	戦闘パーティ編成画面.パーティ一覧および編集画面.
     */
    //==============================================================================
    public class PartyEditMainGroup : PartyEditMainGroupBase
    {
        //==============================================================================
        /*!
         *	@brief	出撃時パーティ編成画面.画面制御パネル.
         */
        //==============================================================================
        [SerializeField]
        protected BattlePartyEditQuestStartControlPanel m_QuestStartControlPanel = null;

        //==============================================================================
        /*!
         *	@brief	出撃時パーティ編成画面.合計COSTパーツの親.
         */
        //==============================================================================
        [SerializeField]
        private RectTransform m_TotalCostParent = null;

        //==============================================================================
        /*!
         *	@brief	通常編成モード時の決定ボタン.
         */
        //==============================================================================
        [SerializeField]
        private CustomButton m_DecideButton = null;

        //==============================================================================
        /*!
         *	@brief	合計コストパネル親 通常編成モード.
         */
        //==============================================================================
        [SerializeField]
        private RectTransform           m_TotalCostParentEditRect = null;

        //==============================================================================
        /*!
         *	@brief	操作パネル親 通常編成モード.
         */
        //==============================================================================
        [SerializeField]
        private RectTransform           m_ControlPanelEditRect = null;

        //==============================================================================
        /*!
         *	@brief	合計コストパネル親 クエスト編成モード.
         */
        //==============================================================================
        [SerializeField]
        private RectTransform           m_TotalCostParentQuestRect = null;

        //==============================================================================
        /*!
         *	@brief	操作パネル親 クエスト編成モード.
         */
        //==============================================================================
        [SerializeField]
        private RectTransform           m_ControlPanelQuestRect = null;


        //==============================================================================
        /*!
         *	@brief	編成状態に入った際の初期化処理.
         */
        //==============================================================================
        public override void Setup(
            PartyEditUIBase ui,
            PartyEditMainGroupBase.eMode mode = eMode.Edit,
            int startPartyIndex = -1,
            EquipWeaponPartiesController parties = null
            )
        {
            //ゲームシステムが利用可能かどうか.
            if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                // Returns before anything is changed, so the group keeps its previous contents
                // when the game system is missing or not available.
                return;
            }



            //初期化に必要な引数.
            //開始時パーティインデックス.
            if (startPartyIndex < 0)
            {
                // A negative argument means no explicit request, so the last selected index from
                // local save data is used. If that is negative too, the clamp below makes it 0.
                startPartyIndex = LocalSaveData.Inst.SelectedPartyIndex;
            }

            // クランプ.
            if (startPartyIndex < 0)
            {
                startPartyIndex = 0;
            }

            //表示モード
            //デバッグメニュー等からこの編成画面を呼ぶために必要なインスタンスがない場合、
            //初期化時にCharacterDataWrapperBaseなしでインスタンスを生成する.
            if (parties == null)
            {
                // Built with a null character wrapper. PartyEditUI.Setup, by contrast, passes its
                // own controller.
                parties = new EquipWeaponManagedBattlePartiesController().SetupEx(null);
            }
            
            //基底クラスのセットアップ.
            base.Setup(ui, mode, startPartyIndex, parties);

            //スクロールにサポートがいるかどうか.
            this.GetScroll().SetPageSignalActive(mode != eMode.QuestStart);

            //モード別オブジェクトの表示状態の制御.
            switch (mode)
            {
            // In each mode exactly one of the two control panels is active; the other gets the
            // disabled mode -2. Name changing is allowed in every mode except quest start.
            case eMode.Edit:
                {
                    m_ControlPanel.SetMode(BattlePartyEditStandardControlPanel.BATTLEPARTYEDIT_STANDARDCONTROLLPANEL_MODE_EDITSCENE);
                    m_QuestStartControlPanel.SetMode(PartyEditControlPanelObject.PARTYEDIT_CONTROLLPANEL_MODE_DISACTIVE);

                    SetOpenNameChangeButtonInteractive(true);
                }
                break;
            case eMode.Quest:
                {
                    m_ControlPanel.SetMode(BattlePartyEditStandardControlPanel.BATTLEPARTYEDIT_STANDARDCONTROLLPANEL_MODE_QUESTSCENE);
                    m_QuestStartControlPanel.SetMode(PartyEditControlPanelObject.PARTYEDIT_CONTROLLPANEL_MODE_DISACTIVE);

                    SetOpenNameChangeButtonInteractive(true);
                }
                break;
            case eMode.QuestStart:
                {
                    // In quest start the standard panel is hidden, and the quest-start panel gets
                    // the active mode -1, which runs its cost and ADV-skip setup.
                    m_ControlPanel.SetMode(PartyEditControlPanelObject.PARTYEDIT_CONTROLLPANEL_MODE_DISACTIVE);
                    m_QuestStartControlPanel.SetMode(PartyEditControlPanelObject.PARTYEDIT_CONTROLLPANEL_MODE_ACTIVE);

                    SetOpenNameChangeButtonInteractive(false);
                }
                break;
            }

            
            //スクロールにモードを設定.
            this.SetPartyScrollEditMode(mode);
        }

        //==============================================================================
        /*!
         *	@brief	ADVスキップトグルボタン押下のコールバック.
         */
        //==============================================================================
        public void OnClickADVSkipButtonCallBack()
        {
            //戦闘中ADVスキップを有効にするか無効にするかのトグル.
            m_QuestStartControlPanel.OnClickADVSkipButtonCallBack();
        }



        //==============================================================================
        /*!
         *	@brief	編成するパーティを変えた際に読ばれるコールバック.
         */
        //==============================================================================
        public override void OnChangePage()
        {
            // After the base has handled the page change, the standard control panel re-checks its
            // decide and reset buttons. m_ControlPanel must be a
            // BattlePartyEditStandardControlPanel, or the cast throws.
            base.OnChangePage();

            ((BattlePartyEditStandardControlPanel)m_ControlPanel).OnChangePage();
        }

        /// <summary>
        /// 推奨編成ボタン選択時のコールバック.
        /// </summary>
        public void OpenRecommendedOrganizationButton()
        {
            // ExecuteRecommended is passed as the overlay's callback, so nothing in the party
            // changes until the filter overlay calls it.
            SingletonMonoBehaviour<GameSystem>.Inst.OverlayUIMng.Open(
                OverlayUIPlayerManager.eOverlaySceneID.Filter,
                new FilterUIArg(UISettings.eUsingType_Filter.Recommend, ExecuteRecommended));
        }

        /// <summary>
        /// 行う処理.
        /// </summary>
        public void ExecuteRecommended()
        {
            // The recommended characters come from the filter settings held in UISettings.
            List<EditUtility.EquipWeaponCharacterReferenceData> editCharaDatas = EditUtility.GetRecommendedOrganizationEquipWeaponCharacterReferenceDatas(
                SingletonMonoBehaviour<GameSystem>.Inst.UISettings);

            // The party shown in the scroll becomes the saved selected index, and every write
            // below targets that party.
            LocalSaveData.Inst.SelectedPartyIndex = this.GetScroll().SelectPartyIdx;

            // Goes through 5 member slots. Slot i gets the i-th recommended character and weapon,
            // and slots past the end of the list are emptied: 3 recommendations fill slots 0 to 2
            // and clear slots 3 and 4. Recommendations past the fifth are ignored.
            for (int i0 = 0; i0 < 5; i0++)
            {
                if (i0 < editCharaDatas.Count)
                {
                    // 編成キャラ情報の追加.
                    EditUtility.AssignPartyMember(LocalSaveData.Inst.SelectedPartyIndex, i0, editCharaDatas[i0].m_CharaMngId);
                    // パーティ武器データの編成.
                    SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserBattlePartyDatas[LocalSaveData.Inst.SelectedPartyIndex].SetWeaponAt(i0, editCharaDatas[i0].m_WeaponMngId);

                }
                else
                {
                    // 編成キャラ情報の削除.
                    EditUtility.RemovePartyMember(LocalSaveData.Inst.SelectedPartyIndex, i0);
                }
            }

            // Marks the party edit as changed for code that reads this flag. Resetup then redraws
            // the group from the new data.
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalParam.IsDirtyPartyEdit = true;

            this.Resetup();
        }
    }
}
