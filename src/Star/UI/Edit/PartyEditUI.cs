/*
 * Top-level party edit screen that binds the base UI to PartyEditMainGroup and adds the
 * quest-start behaviour. Setup builds a parties controller, wrapped with the support data in
 * quest-start mode when a support is given and with an empty wrapper otherwise. It then runs the
 * base setup and opens the quest-start group in that mode. Prefab button callbacks are passed on
 * to the main group, and in quest-start mode a tap on a character shows a warning instead of
 * editing.
 */
using UnityEngine;
using UnityEngine.UI;
using Galvitia;


namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	パーティ編成画面UI.
     */
    //==============================================================================
    public class PartyEditUI : PartyEditUIBaseExGen<PartyEditMainGroup>
    {
        //==============================================================================
        /*!
         *	@brief	出撃時パーティ編成画面 グルーピングオブジェクト.
         */
        //==============================================================================
        [SerializeField]
        private PartyEditQuestStartGroup        m_QuestStartGroup = null;

        //==============================================================================
        /*!
         *	@brief	パーティ編成画面を呼ぶ際のセットアップ.
         */
        //==============================================================================
        public void Setup(int startPartyIndex, PartyEditUIBase.eMode mode = PartyEditUIBase.eMode.Edit, UserSupportData supportData = null)
        {
            // Stays null outside quest start, so those modes build the controller without a
            // character wrapper.
            CharacterDataWrapperBase targetCharacterDataWrapper = null;
            if (mode == eMode.QuestStart)
            {
                //サポートが受注された際はサポートのwrapperを使用する.
                if (supportData != null)
                {
                    // An accepted support is wrapped so the parties controller can include it with
                    // the party.
                    targetCharacterDataWrapper = new UserSupportDataWrapper(supportData);
                }
                else
                {
                    // Without a support, quest start still gets a non-null empty wrapper.
                    targetCharacterDataWrapper = new CharacterDataEmpty();
                }

            }


            //基底クラスのセットアップ.
            this.Setup(mode, startPartyIndex, new EquipWeaponManagedBattlePartiesController().SetupEx(targetCharacterDataWrapper));

            // Opening the group shows the confirmed image with the warning hidden.
            if (m_Mode == eMode.QuestStart)
            {
                m_QuestStartGroup.Open();
            }
        }

        override protected void RemoveMember(int partyIndex, int memberIndex)
        {
            // Removes the member from the party at the given slot through EditUtility, the same
            // call ExecuteRecommended uses for slots it empties.
            EditUtility.RemovePartyMember(partyIndex, memberIndex);
        }

        //==============================================================================
        /*!
         *	@brief	選択したキャラクターの詳細を開く.
         */
        //==============================================================================
        public override void OpenCharaDetailPlayer()
        {
            // Opens the detail for the party and member slot currently selected in the main group.
            SingletonMonoBehaviour<CharaDetailPlayer>.Inst.OpenManagedBattlePartyMember(m_MainGroupEx.SelectPartyIndex, m_MainGroupEx.SelectCharaIndex, false);
        }

        //==============================================================================
        /*!
         *	@brief	ユーザーデータからパーティ名を取得して返す.
         */
        //==============================================================================
        public override string GetGlobalParamPartyName(long partyMngId)
        {
            // The lookup key is the scroll's selected party management ID.
            return SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserBattlePartyData(m_MainGroupEx.GetScroll().SelectPartyMngID).PartyName;
        }

        //==============================================================================
        /*!
         *	@brief	決定ボタン押下コールバック.
         */
        //==============================================================================
        public void OnClickDecideButtonCallBack()
        {
            // Sets Decide as the pressed button, then hands off to ExecuteOnClickButton in the
            // base UI.
            m_SelectButton = eButton.Decide;
            ExecuteOnClickButton();
        }

        //==============================================================================
        /*!
         *	@brief	ADVスキップトグルボタン押下のコールバック.
         */
        //==============================================================================
        public void OnClickADVSkipButtonCallBack()
        {
            //戦闘中ADVスキップを有効にするか無効にするかのトグル.
            m_MainGroupEx.OnClickADVSkipButtonCallBack();
        }


        //==============================================================================
        /*!
         *	@brief	おすすめ編成ボタン押下のコールバック.
         */
        //==============================================================================
        public void OnClickRecommendedOrganizationButton()
        {
            // The main group opens the filter overlay; the formation changes only when that
            // overlay calls back.
            m_MainGroupEx.OpenRecommendedOrganizationButton();
        }

        //==============================================================================
        /*!
         *	@brief	キャラクターボタン押下時のコールバック.
         */
        //==============================================================================
        public override void OnClickCharaCallBack()
        {
            //出撃時以外はそのまま編成.
            if (m_Mode != eMode.QuestStart)
            {
                // Outside quest start the base edit flow runs. In quest start the party is fixed,
                // and ShowWarning shows the cannot-edit image for 3 seconds.
                base.OnClickCharaCallBack();
            }
            //出撃時は警告文.
            else
            {
                m_QuestStartGroup.ShowWarning();
            }
        }

        //==============================================================================
        /*!
         *	@brief	編成パーティを変更した際に呼ばれるコールバック.
         */
        //==============================================================================
        public override void OnChangePage()
        {
            // Only the main group's page-change handler runs here, which in turn refreshes the
            // standard panel's buttons.
            m_MainGroupEx.OnChangePage();
        }
    }
}
