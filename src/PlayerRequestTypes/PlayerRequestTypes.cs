namespace PlayerRequestTypes
{

	/// <summary>
	/// Signup用引数
	/// </summary>
	public class Signup
	{
		/// <summary>
		/// uuid
		/// </summary>
		public string uuid;

		/// <summary>
		/// 0=ios,1=android/0=ios,1=android/セットしてステータスコード720を返されたらセットしてください
		/// </summary>
		public int platform;

		/// <summary>
		/// プレイヤー名
		/// </summary>
		public string name;

		/// <summary>
		/// step番号
		/// </summary>
		public int stepCode;
	}

	/// <summary>
	/// Login用引数
	/// </summary>
	public class Login
	{
		/// <summary>
		/// uuid
		/// </summary>
		public string uuid;

		/// <summary>
		/// アクセストークン
		/// </summary>
		public string accessToken;

		/// <summary>
		/// 0=ios,1=android/0=ios,1=android
		/// </summary>
		public int platform;

		/// <summary>
		/// クライアントのバージョン
		/// </summary>
		public string appVersion;
	}

	/// <summary>
	/// Setpushtoken用引数
	/// </summary>
	public class Setpushtoken
	{
		/// <summary>
		/// プッシュノーティフィケーショントークンID
		/// </summary>
		public string pushToken;
	}

	/// <summary>
	/// Moveget用引数
	/// </summary>
	public class Moveget
	{
		/// <summary>
		/// パスワード
		/// </summary>
		public string password;
	}

	/// <summary>
	/// Moveset用引数
	/// </summary>
	public class Moveset
	{
		/// <summary>
		/// 移行コード
		/// </summary>
		public string moveCode;

		/// <summary>
		/// 移行パスワード
		/// </summary>
		public string movePassword;

		/// <summary>
		/// uuid
		/// </summary>
		public string uuid;

		/// <summary>
		/// 0=ios,1=android
		/// </summary>
		public int platform;
	}

	/// <summary>
	/// Linkmoveset用引数
	/// </summary>
	public class Linkmoveset
	{
		/// <summary>
		/// GALVITIA ID
		/// </summary>
		public string linkId;

		/// <summary>
		/// uuid
		/// </summary>
		public string uuid;

		/// <summary>
		/// 0=ios,1=android
		/// </summary>
		public int platform;
	}

	/// <summary>
	/// Reset用引数
	/// </summary>
	public class Reset
	{
		/// <summary>
		/// uuid
		/// </summary>
		public string uuid;

		/// <summary>
		/// アクセストークン
		/// </summary>
		public string accessToken;
	}

	/// <summary>
	/// Getall用引数
	/// </summary>
	public class Getall
	{
	}

	/// <summary>
	/// Getbadgecount用引数
	/// </summary>
	public class Getbadgecount
	{
	}

	/// <summary>
	/// Resumeget用引数
	/// </summary>
	public class Resumeget
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public long playerId;
	}

	/// <summary>
	/// Set用引数
	/// </summary>
	public class Set
	{
		/// <summary>
		/// プレイヤー名
		/// </summary>
		public string name;

		/// <summary>
		/// プレイヤーコメント
		/// </summary>
		public string comment;

		/// <summary>
		/// リンクID
		/// </summary>
		public string linkId;
	}

	/// <summary>
	/// Setpushnotification用引数
	/// </summary>
	public class Setpushnotification
	{
		/// <summary>
		/// 体力回復
		/// </summary>
		public int flag1;

		/// <summary>
		/// お知らせ
		/// </summary>
		public int flag2;

		/// <summary>
		/// 恒常貸しアバター返却
		/// </summary>
		public int flag3;
	}

	/// <summary>
	/// Setage用引数
	/// </summary>
	public class Setage
	{
		/// <summary>
		/// 年齢
		/// </summary>
		public int age;
	}

	/// <summary>
	/// Loginbonus用引数
	/// </summary>
	public class Loginbonus
	{
	}

	/// <summary>
	/// Itemgetsummary用引数
	/// </summary>
	public class Itemgetsummary
	{
	}

	/// <summary>
	/// Itemsale用引数
	/// </summary>
	public class Itemsale
	{
		/// <summary>
		/// アイテムID
		/// </summary>
		public string itemId;

		/// <summary>
		/// アイテムの個数
		/// </summary>
		public string amount;
	}

	/// <summary>
	/// Weapongetall用引数
	/// </summary>
	public class Weapongetall
	{
	}

	/// <summary>
	/// Weaponmake用引数
	/// </summary>
	public class Weaponmake
	{
		/// <summary>
		/// 武器レシピID
		/// </summary>
		public int recipeId;
	}

	/// <summary>
	/// Weaponupgrade用引数
	/// </summary>
	public class Weaponupgrade
	{
		/// <summary>
		/// 管理武器ID
		/// </summary>
		public long managedWeaponId;

		/// <summary>
		/// アイテムID
		/// </summary>
		public string itemId;

		/// <summary>
		/// アイテムの個数
		/// </summary>
		public string amount;
	}

	/// <summary>
	/// Weaponsale用引数
	/// </summary>
	public class Weaponsale
	{
		/// <summary>
		/// 管理武器ID
		/// </summary>
		public string managedWeaponId;
	}

	/// <summary>
	/// Weaponlimitadd用引数
	/// </summary>
	public class Weaponlimitadd
	{
		/// <summary>
		/// 追加する数
		/// </summary>
		public int num;
	}

	/// <summary>
	/// Charactergetall用引数
	/// </summary>
	public class Charactergetall
	{
	}

	/// <summary>
	/// Charactersetshown用引数
	/// </summary>
	public class Charactersetshown
	{
		/// <summary>
		/// 管理キャラクターID
		/// </summary>
		public long managedCharacterId;

		/// <summary>
		/// 表示のON/OFF
		/// </summary>
		public int shown;
	}

	/// <summary>
	/// Characterlimitbreak用引数
	/// </summary>
	public class Characterlimitbreak
	{
		/// <summary>
		/// 管理キャラクターID
		/// </summary>
		public long managedCharacterId;

		/// <summary>
		/// キャラクターレシピID
		/// </summary>
		public int recipeId;

		/// <summary>
		/// 限界突破におけるアイテム番号
		/// </summary>
		public int itemIndex;
	}

	/// <summary>
	/// Characterupgrade用引数
	/// </summary>
	public class Characterupgrade
	{
		/// <summary>
		/// 管理キャラクターID
		/// </summary>
		public long managedCharacterId;

		/// <summary>
		/// アイテムID
		/// </summary>
		public string itemId;

		/// <summary>
		/// アイテムの個数
		/// </summary>
		public string amount;
	}

	/// <summary>
	/// Characterevolution用引数
	/// </summary>
	public class Characterevolution
	{
		/// <summary>
		/// 管理キャラクターID
		/// </summary>
		public long managedCharacterId;

		/// <summary>
		/// キャラクターレシピID
		/// </summary>
		public int recipeId;
	}

	/// <summary>
	/// Battlepartysetname用引数
	/// </summary>
	public class Battlepartysetname
	{
		/// <summary>
		/// バトル編成ID
		/// </summary>
		public long managedBattlePartyId;

		/// <summary>
		/// バトル編成名
		/// </summary>
		public string name;
	}

	/// <summary>
	/// Battlepartysetall用引数
	/// </summary>
	public class Battlepartysetall
	{
		/// <summary>
		/// バトル編成
		/// </summary>
		public WWWTypes.PlayerBattlePartyMember[] battlePartyMembers;
	}

	/// <summary>
	/// Battlepartygetall用引数
	/// </summary>
	public class Battlepartygetall
	{
	}

	/// <summary>
	/// Masterorbgetall用引数
	/// </summary>
	public class Masterorbgetall
	{
	}

	/// <summary>
	/// Masterorbset用引数
	/// </summary>
	public class Masterorbset
	{
		/// <summary>
		/// 管理オーブID
		/// </summary>
		public long managedMasterOrbId;
	}

	/// <summary>
	/// Questgetall用引数
	/// </summary>
	public class Questgetall
	{
	}

	/// <summary>
	/// Questlogadd用引数
	/// </summary>
	public class Questlogadd
	{
		/// <summary>
		/// クエストタイプ
		/// </summary>
		public int type;

		/// <summary>
		/// クエストID
		/// </summary>
		public int questId;

		/// <summary>
		/// バトル編成ID
		/// </summary>
		public long managedBattlePartyId;

		/// <summary>
		/// サポーターキャラクターID
		/// </summary>
		public long supportCharacterId;

		/// <summary>
		/// クエストログに保存するデータ
		/// </summary>
		public string questData;
	}

	/// <summary>
	/// Questlogretry用引数
	/// </summary>
	public class Questlogretry
	{
		/// <summary>
		/// 受注ID
		/// </summary>
		public long orderReceiveId;

		/// <summary>
		/// クエストログに保存するデータ
		/// </summary>
		public string questData;
	}

	/// <summary>
	/// Questlogset用引数
	/// </summary>
	public class Questlogset
	{
		/// <summary>
		/// 受注ID
		/// </summary>
		public long orderReceiveId;

		/// <summary>
		/// クエスト結果
		/// </summary>
		public int state;

		/// <summary>
		/// クリアランク
		/// </summary>
		public int clearRank;

		/// <summary>
		/// スキル経験値
		/// </summary>
		public string skillExps;

		/// <summary>
		/// 得たドロップ
		/// </summary>
		public string dropItems;

		/// <summary>
		/// 倒した敵
		/// </summary>
		public string killedEnemies;

		/// <summary>
		/// 武器のスキル経験値
		/// </summary>
		public string weaponSkillExps;

		/// <summary>
		/// 救助フレンド使用数
		/// </summary>
		public int friendUseNum;

		/// <summary>
		/// マスタースキル使用数
		/// </summary>
		public int masterSkillUseNum;

		/// <summary>
		/// ユニークスキル使用数
		/// </summary>
		public int uniqueSkillUseNum;

		/// <summary>
		/// step番号
		/// </summary>
		public int stepCode;
	}

	/// <summary>
	/// Questloggetall用引数
	/// </summary>
	public class Questloggetall
	{
		/// <summary>
		/// クエスト状態
		/// </summary>
		public int state;
	}

	/// <summary>
	/// Questlogsave用引数
	/// </summary>
	public class Questlogsave
	{
		/// <summary>
		/// 受注ID
		/// </summary>
		public long orderReceiveId;

		/// <summary>
		/// クエストログに保存するデータ
		/// </summary>
		public string questData;
	}

	/// <summary>
	/// Questlogload用引数
	/// </summary>
	public class Questlogload
	{
	}

	/// <summary>
	/// Questlogreset用引数
	/// </summary>
	public class Questlogreset
	{
	}

	/// <summary>
	/// Presentgetall用引数
	/// </summary>
	public class Presentgetall
	{
	}

	/// <summary>
	/// Presentreceived用引数
	/// </summary>
	public class Presentreceived
	{
	}

	/// <summary>
	/// Presentget用引数
	/// </summary>
	public class Presentget
	{
		/// <summary>
		/// 管理プレゼンID
		/// </summary>
		public string managedPresentId;

		/// <summary>
		/// step番号
		/// </summary>
		public int stepCode;
	}

	/// <summary>
	/// Staminaadd用引数
	/// </summary>
	public class Staminaadd
	{
		/// <summary>
		/// タイプ
		/// </summary>
		public int type;

		/// <summary>
		/// 数
		/// </summary>
		public int num;

		/// <summary>
		/// アイテムID
		/// </summary>
		public int itemId;
	}
}
