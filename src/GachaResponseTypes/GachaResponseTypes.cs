using System;
using WWWTypes;

namespace GachaResponseTypes
{
		/// <summary>
		///　GetAll
		/// </summary>
		public class GetAll : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　ガチャリスト
			/// </summary>
			public GachaList[] gachas;
			/// <summary>
			///　ガチャステップ情報リスト
			/// </summary>
			public GachaStepList[] gachaSteps;
			/// <summary>
			///　GetAll文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// gachas comes before gachaSteps. A null in either list is skipped.
				str += gachas != null?gachas.ToString():string.Empty;
				str += gachaSteps != null?gachaSteps.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　Draw
		/// </summary>
		public class Draw : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　ガチャ結果リスト
			/// </summary>
			public GachaResult[] gachaResults;
			/// <summary>
			///　プレイヤーリスト
			/// </summary>
			public Player player;
			/// <summary>
			///　アイテム概要リスト
			/// </summary>
			public PlayerItemSummary[] itemSummary;
			/// <summary>
			///　キャラクターリスト
			/// </summary>
			public PlayerCharacter[] managedCharacters;
			/// <summary>
			///　名前付きタイプリスト
			/// </summary>
			public PlayerNamedType[] managedNamedTypes;
			/// <summary>
			///　Draw文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Draw and Stepdraw share the same fields and the same order of output.
				str += gachaResults != null?gachaResults.ToString():string.Empty;
				str += player != null?player.ToString():string.Empty;
				str += itemSummary != null?itemSummary.ToString():string.Empty;
				str += managedCharacters != null?managedCharacters.ToString():string.Empty;
				str += managedNamedTypes != null?managedNamedTypes.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　ステップアップガチャ
		/// </summary>
		public class Stepdraw : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　ガチャ結果リスト
			/// </summary>
			public GachaResult[] gachaResults;
			/// <summary>
			///　プレイヤーリスト
			/// </summary>
			public Player player;
			/// <summary>
			///　アイテム概要リスト
			/// </summary>
			public PlayerItemSummary[] itemSummary;
			/// <summary>
			///　キャラクターリスト
			/// </summary>
			public PlayerCharacter[] managedCharacters;
			/// <summary>
			///　名前付きタイプリスト
			/// </summary>
			public PlayerNamedType[] managedNamedTypes;
			/// <summary>
			///　Stepdraw文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Kept in the same order as Draw so that messages from the two compare line for
				// line.
				str += gachaResults != null?gachaResults.ToString():string.Empty;
				str += player != null?player.ToString():string.Empty;
				str += itemSummary != null?itemSummary.ToString():string.Empty;
				str += managedCharacters != null?managedCharacters.ToString():string.Empty;
				str += managedNamedTypes != null?managedNamedTypes.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　取得済みボックス情報
		/// </summary>
		public class GetBox : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			/// ガチャ内の取得済みフラグ(0:有効、1:無効)
			/// </summary>
			public Int32[] characters;
			/// <summary>
			/// ガチャ内のピックアップ取得済みフラグ(0:有効、1:無効)
			/// </summary>
			public Int32[] pickups;
			/// <summary>
			///　GetBox文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Flag arrays use 0 for valid and 1 for invalid, per the field comments. Only the
				// array type name appears here.
				str += characters != null?characters.ToString():string.Empty;
				str += pickups != null?pickups.ToString():string.Empty;
				return str;
			}
		}
}
