/*
 * Base character information panel for party editing. Its sealed ApplyResource and ApplyParameter
 * each pick an exist or a no-exist virtual hook, and treat a null controller the same as an empty
 * slot. The exist hooks first load the title, equipped weapon, illustration and limit break, then
 * set the name, level, experience, status and cost. The no-exist hooks hide the character view,
 * clear the weapon icon and blank every Text. Subclasses change only the hooks and keep the
 * dispatch.
 */
using UnityEngine;
using UnityEngine.UI;
using UIDefines;

namespace Star.UI.Edit
{
	public class PartyEditPartyCharaPanelCharacterInformation : EditAdditiveSceneCharacterInformationPanel
	{
		public    PartyEditPartyCharaPanelCharacterInformation(){}

		protected sealed override void ApplyResource ( EquipWeaponCharacterDataController cdc )
		{
			// cdc is only dereferenced when it is non-null, so the no-exist hooks may receive null
			// and must not use it.
			var	exist = cdc != null ? cdc.IsExistCharacter ( ) : false ;
			if  ( exist )
			{
				this.ApplyResourceExist  ( cdc ) ;
			}
			else
			{
				this.ApplyResourceNoExist( cdc ) ;
		}
		}

		/** 実際に運行中のキャラクターがとれているときよばれる. */
		protected virtual void ApplyResourceExist( EquipWeaponCharacterDataController cdc )
		{
			// タイトルの表示
			SetTitleImage( cdc.GetCharaId() );

			// 装備している武器
			SetStateWeaponIcon(cdc);
			
			SetEnableRenderCharacterView( true );
			// キャラクターの絵を読み込む（表示はLoad完了時）
			RequestLoadCharacterViewCharacterIllustOnly(cdc,true);


			SetCharacterIconLimitBreak(cdc.GetCharaLimitBreak());
		}

		/** キャラクターがとれていないとき. */
		protected virtual void ApplyResourceNoExist( EquipWeaponCharacterDataController cdc )
		{
			SetEnableRenderCharacterView(false);

			SetStateWeaponIcon(-1);
		}

		protected sealed override void ApplyParameter ( EquipWeaponCharacterDataController cdc )
		{
			var	exist = cdc != null ? cdc.IsExistCharacter ( ) : false ;
			if  ( exist )
			{
				this.ApplyParameterExist  ( cdc ) ;
			}
			else
			{
				this.ApplyParameterNoExist( cdc ) ;
		}
		}

		/** インターフェースを調整しておく. */
		protected virtual void ApplyParameterExist( EquipWeaponCharacterDataController cdc )
		{
			//キャラクター名_レア度_ちいさい武器アイコン

			// キャラクター名設定
			SetCharaInfoTitle(cdc.GetCharaId());
			// 限界突破数
			SetBeforeLimitBreakIconValue(cdc.GetCharaLimitBreak());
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

		/** キャラクターがとれていないとき. 開いたときの空き枠と同じく, 前のキャラの名前, レベル, コスト, ステータスを出さない. */
		protected virtual void ApplyParameterNoExist( EquipWeaponCharacterDataController cdc )
		{
			// The true argument includes inactive children, so text that is hidden now is also
			// blank when it is shown later.
			foreach ( Text text in GetComponentsInChildren<Text>( true ) )
			{
				text.text = string.Empty ;
			}
		}
	}
}
