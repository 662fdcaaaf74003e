using System;
using WWWTypes;

namespace ItemTradeResponseTypes
{
		/// <summary>
		///　交換実行
		/// </summary>
		public class Trade : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　プレイヤーリスト
			/// </summary>
			public Player player;
			/// <summary>
			///　アイテム概要リスト
			/// </summary>
			public PlayerItemSummary[] itemSummary;
			/// <summary>
			///　武器リスト
			/// </summary>
			public PlayerWeapon[] managedWeapons;
			/// <summary>
			///　キャラクターリスト
			/// </summary>
			public PlayerCharacter[] managedCharacters;
			/// <summary>
			///　名前付きタイプリスト
			/// </summary>
			public PlayerNamedType[] managedNamedTypes;
			/// <summary>
			/// 交換総回数
			/// </summary>
			public Int32 totalTradeCount;
			/// <summary>
			/// 月間の交換総回数
			/// </summary>
			public Int32 monthlyTradeCount;
			/// <summary>
			///　Trade文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Reference fields are skipped when null. The two counts are always printed, as 0
				// if they are absent.
				str += player != null?player.ToString():string.Empty;
				str += itemSummary != null?itemSummary.ToString():string.Empty;
				str += managedWeapons != null?managedWeapons.ToString():string.Empty;
				str += managedCharacters != null?managedCharacters.ToString():string.Empty;
				str += managedNamedTypes != null?managedNamedTypes.ToString():string.Empty;
				// totalTradeCount and monthlyTradeCount are printed back to back with no
				// separator. For example, 12 and 3 read as "123".
				str += totalTradeCount.ToString();
				str += monthlyTradeCount.ToString();
				return str;
			}
		}
}
