/*
 * Fills the party detail screen's character information panel through the hooks that the base
 * class calls when a character exists. The resource hook differs from the base in two ways: the
 * weapon icon uses the background-only mode, and the character view loads the icon instead of the
 * illustration. The parameter hook matches the base.
 */
using UnityEngine;

namespace Star.UI.Edit
{
	public class PartyDetailCharacterInformationPanel : PartyEditPartyCharaPanelCharacterInformation
	{

		public PartyDetailCharacterInformationPanel(){}

		/** 実際に運行中のキャラクターがとれているときよばれる. */
		protected override void	ApplyResourceExist( EquipWeaponCharacterDataController cdc )
		{
			// タイトルの表示
			SetTitleImage( cdc.GetCharaId() );

			// 装備している武器
			SetStateWeaponIconMode(WeaponIconWithFrame.eMode.NakedBGOnly);
			SetStateWeaponIcon(cdc);
			SetEnableRenderCharacterView( true );
			// キャラクターの絵を読み込む（表示はLoad完了時）
			RequestLoadCharacterViewCharacterIconOnly(cdc,true);

			SetCharacterIconLimitBreak(cdc.GetCharaLimitBreak());
		}

		/** インターフェースを調整しておく. */
		protected override void	ApplyParameterExist( EquipWeaponCharacterDataController cdc )
		{
			//キャラクター名_レア度_ちいさい武器アイコン

			// キャラクター名設定
			SetCharaInfoTitle(cdc.GetCharaId());
			// 限界突破数
			SetBeforeLimitBreakIconValue(cdc.GetCharaLimitBreak());
			// Before and after get the same current limit break, as do the levels below, so the
			// panel shows no change between them.
			SetAfterLimitBreakIconValue (cdc.GetCharaLimitBreak ());

			// レベル
			SetBeforeLevel( cdc.GetCharaLv(), cdc.GetCharaMaxLv() ) ;
			SetAfterLevel ( cdc.GetCharaLv (), cdc.GetCharaMaxLv () );

			// 経験値
			SetExpData(cdc,true,true);

			// ステータス
			ApplyState(cdc);

			// 使用コスト
			SetCost( cdc.GetCost() );
			SetCharaInfoTitleCost( cdc );
		}
	}
}
