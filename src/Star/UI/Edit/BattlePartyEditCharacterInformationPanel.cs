/*
 * Fills the battle party edit screen's character information panel from one
 * EquipWeaponCharacterDataController by overriding two hooks of its base panel. One hook draws the
 * parts that need loaded resources: title image, weapon element icon, standing illustration and
 * limit-break icon. The other writes values: title, limit break, level, experience, stats and
 * cost. The base class decides when each hook runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Galvitia;

namespace Star.UI.Edit
{
    //==============================================================================
    /*!
     *	@brief	戦闘パーティ編成画面  キャラ情報パネル.
     */
    //==============================================================================
    public class BattlePartyEditCharacterInformationPanel : PartyEditPartyCharaPanelCharacterInformation
    {
        //==============================================================================
        /*!
         *	@brief	リソース読み込み完了に伴う描画処理.
         */
        //==============================================================================
        protected override void ApplyResourceExist(EquipWeaponCharacterDataController cdc)
        {
            //キャラクターのサムネイル情報.
            SetTitleImage(cdc.GetCharaId());

            //武器属性アイコンの適応
            this.SetStateWeaponIcon(cdc);

            //スタンド表示を有効にする
            this.SetEnableRenderCharacterView(true);

            //----------
            //立ち絵のロード依頼
            this.RequestLoadCharacterViewCharacterIllustOnly(cdc, true);

            //リミットブレイク表示
            SetCharacterIconLimitBreak(cdc.GetCharaLimitBreak());
        }

        //==============================================================================
        /*!
         *	@brief	パラメータ適応.
         */
        //==============================================================================
        protected override void ApplyParameterExist(EquipWeaponCharacterDataController cdc)
        {
            // The same limit-break value goes to both the before and after setters, so this panel
            // shows no change between them. The level pair below works the same way, taking the
            // current and max level twice.
            SetCharaInfoTitle(cdc.GetCharaId());
            SetBeforeLimitBreakIconValue(cdc.GetCharaLimitBreak());
            SetAfterLimitBreakIconValue(cdc.GetCharaLimitBreak());

            SetBeforeLevel(cdc.GetCharaLv(), cdc.GetCharaMaxLv());
            SetAfterLevel(cdc.GetCharaLv(), cdc.GetCharaMaxLv());
            SetExpData(cdc);

            //各パラメータのセット
            ApplyState(cdc);

            //コスト表示
            SetCost(cdc.GetCost());

            //コストアイコンの表記
            SetCharaInfoTitleCost(cdc);
        }

    }
}
