using System;
using WWWTypes;

namespace PlayerResponseTypes
{
		/// <summary>
		///　誕生
		/// </summary>
		public class Signup : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　プレイヤーID
			/// </summary>
			public Int64 playerId;
			/// <summary>
			///　アクセスキー
			/// </summary>
			public string accessToken;
			/// <summary>
			///　Signup文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// playerId is always printed. accessToken adds nothing when null.
				str += playerId.ToString();
				str += accessToken != null?accessToken.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　ログイン
		/// </summary>
		public class Login : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　セッションID
			/// </summary>
			public string sessionId;
			/// <summary>
			///　Login文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// A null sessionId adds nothing to the message.
				str += sessionId != null?sessionId.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　プッシュトークン設定
		/// </summary>
		public class Setpushtoken : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Setpushtoken文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Common fields only.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　引き継ぎ準備
		/// </summary>
		public class Moveget : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　引き継ぎコード
			/// </summary>
			public string moveCode;
			/// <summary>
			///　引き継ぎ期限
			/// </summary>
			public DateTime moveDeadline;
			/// <summary>
			///　Moveget文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// moveDeadline is a DateTime value. When absent it prints as DateTime's default,
				// in culture-dependent form.
				str += moveCode != null?moveCode.ToString():string.Empty;
				str += moveDeadline.ToString();
				return str;
			}
		}
		/// <summary>
		///　引き継ぎ
		/// </summary>
		public class Moveset : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　プレイヤーID
			/// </summary>
			public Int64 playerId;
			/// <summary>
			///　アクセスキー
			/// </summary>
			public string accessToken;
			/// <summary>
			///　Moveset文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// The same output shape as Signup: player id, then access token.
				str += playerId.ToString();
				str += accessToken != null?accessToken.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　引き継ぎ(コードキー連携用)
		/// </summary>
		public class Linkmoveset : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　プレイヤーID
			/// </summary>
			public Int64 playerId;
			/// <summary>
			///　アクセスキー
			/// </summary>
			public string accessToken;
			/// <summary>
			///　Linkmoveset文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// The same output shape as Moveset.
				str += playerId.ToString();
				str += accessToken != null?accessToken.ToString():string.Empty;
				return str;
			}
		}
		/// <summary>
		///　リセット
		/// </summary>
		public class Reset : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　Reset文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				// Common fields only.
				var str = base.ToMessage();
				return str;
			}
		}
		/// <summary>
		///　データ一括取得
		/// </summary>
		public class Getall : CommonResponseTypes.CommonResponse
		{
			/// <summary>
			///　プレイヤー情報
			/// </summary>
			public Player player;
			/// <summary>
			///　キャラリスト
			/// </summary>
			public PlayerCharacter[] managedCharacters;
			/// <summary>
			///　名前付きタイプリスト
			/// </summary>
			public PlayerNamedType[] managedNamedTypes;
			/// <summary>
			///　アイテム概要リスト
			/// </summary>
			public PlayerItemSummary[] itemSummary;
			/// <summary>
			///　武器リスト
			/// </summary>
			public PlayerWeapon[] managedWeapons;
			/// <summary>
			///　アビリティリスト
			/// </summary>
			public PlayerMasterOrb[] managedMasterOrbs;
			/// <summary>
			///　パーティリスト
			/// </summary>
			public PlayerBattleParty[] managedBattleParties;
			/// <summary>
			///　所属リスト
			/// </summary>
			public PlayerFieldPartyMember[] managedFieldPartyMembers;
			/// <summary>
			///　拠点リスト
			/// </summary>
			public PlayerTown[] managedTowns;
			/// <summary>
			///　施設リスト
			/// </summary>
			public PlayerTownFacility[] managedTownFacilities;
			/// <summary>
			///　部屋リスト
			/// </summary>
			public PlayerRoom[] managedRooms;
			/// <summary>
			///　部屋オブジェクトリスト
			/// </summary>
			public PlayerRoomObject[] managedRoomObjects;
			/// <summary>
			///　サポートキャラリスト
			/// </summary>
			public PlayerSupport[] supportCharacters;
			/// <summary>
			/// 閲覧済みADV
			/// </summary>
			public Int32[] advIds;
			/// <summary>
			/// 閲覧済みTIP
			/// </summary>
			public Int32[] tipIds;
			/// <summary>
			/// ステップ
			/// </summary>
			public Int32 stepCode;
			/// <summary>
			/// 本日のミッション完了数
			/// </summary>
			public Int32 missionClearCount;
			/// <summary>
			/// 送ったフレンド申請数
			/// </summary>
			public Int32 friendProposedCount;
			/// <summary>
			/// プレゼントBOX受け取り可能数
			/// </summary>
			public Int32 presentCount;
			/// <summary>
			///　注文ID
			/// </summary>
			public Int64 orderReceiveId;
			/// <summary>
			/// クエストデータ
			/// </summary>
			public string questData;
			/// <summary>
			/// プッシュ通知許可フラグ（0：OFF 1：ON）
			/// </summary>
			public Int32 flagPush;
			/// <summary>
			/// スタミナ自動回復フラグ（0：OFF 1：ON）
			/// </summary>
			public Int32 flagStamina;
			/// <summary>
			/// UI表示フラグ（0：OFF 1：ON）
			/// </summary>
			public Int32 flagUi;
			/// <summary>
			///　Getall文字列化
			/// </summary>
			/// <returns>文字列化</returns>
			public override string ToMessage()
			{
				var str = base.ToMessage();
				// Output follows field declaration order. Reordering fields or these lines changes
				// the message text.
				str += player != null?player.ToString():string.Empty;
				str += managedCharacters != null?managedCharacters.ToString():string.Empty;
				str += managedNamedTypes != null?managedNamedTypes.ToString():string.Empty;
				str += itemSummary != null?itemSummary.ToString():string.Empty;
				str += managedWeapons != null?managedWeapons.ToString():string.Empty;
				str += managedMasterOrbs != null?managedMasterOrbs.ToString():string.Empty;
				str += managedBattleParties != null?managedBattleParties.ToString():string.Empty;
				str += managedFieldPartyMembers != null?managedFieldPartyMembers.ToString():string.Empty;
				str += managedTowns != null?managedTowns.ToString():string.Empty;
				str += managedTownFacilities != null?managedTownFacilities.ToString():string.Empty;
				str += managedRooms != null?managedRooms.ToString():string.Empty;
				str += managedRoomObjects != null?managedRoomObjects.ToString():string.Empty;
				str += supportCharacters != null?supportCharacters.ToString():string.Empty;
				str += advIds != null?advIds.ToString():string.Empty;
				str += tipIds != null?tipIds.ToString():string.Empty;
				// From here on, value-type fields are always printed, as 0 when absent. Only
				// questData can be skipped.
				str += stepCode.ToString();
				str += missionClearCount.ToString();
				str += friendProposedCount.ToString();
				str += presentCount.ToString();
				str += orderReceiveId.ToString();
				str += questData != null?questData.ToString():string.Empty;
				// The three flags use 0 for OFF and 1 for ON. They are printed as three adjacent
				// digits, for example "101".
				str += flagPush.ToString();
				str += flagStamina.ToString();
				str += flagUi.ToString();
				return str;
			}
		}
}
