namespace Star
{
	public enum eSoundSeListDB
	{
		/// <summary>
		/// システム SE List.
		/// </summary>
		SYS_CANCEL = 10000,                 // キャンセルボタン 1
		/// <summary>
		/// System sounds are in the 1xxxx band and go up by one.
		/// </summary>
		SYS_DECISION_1 = 10001,             // 決定ボタン 1
		SYS_DECISION_2 = 10002,             // 決定ボタン 2
		SYS_EXP_GAUGE = 10003,              // 経験値ゲージ
		SYS_LV_UP = 10004,                  // レベルアップ
		SYS_NG = 10005,                     // NGボタン
		SYS_PURCHASE = 10006,               // 購入 / 入手
		SYS_SELL = 10007,                   // 売却
		SYS_TITLE_DECISION = 10008,         // タイトル ゲームスタート
		SYS_WEAPON_EQUIP = 10009,           // 武器装備 / 強化
		SYS_WINDOW_CLOSE = 10010,           // ウィンドウクローズ
		SYS_WINDOW_OPEN = 10011,            // ウィンドウオープン
		SYS_CHAPTER_OPEN = 10012,           // チャプター解放
		SYS_LOGINBONUS_STAMP = 10013,       // ログインボーナススタンプ
		UI_CRM_BTN_1 = 10014,

		/// <summary>
		/// バトル SE List.
		/// </summary>
		BTL_ACT_BARRIER = 20000,            // バリア
		/// <summary>
		/// Battle sounds are in the 2xxxx band.
		/// </summary>
		BTL_ACT_BOX_DROP = 20001,           // ボックスドロップ
		BTL_ACT_BUFF = 20002,               // バフ
		BTL_ACT_CHANGE_IN = 20003,          // 登場
		BTL_ACT_CHANGE_OUT = 20004,         // 退場
		BTL_ACT_CRITICAL = 20005,           // クリティカル
		BTL_ACT_DEBUFF = 20006,             // デバフ
		BTL_ACT_DOWN = 20007,               // せんとうふのう
		BTL_ACT_ELEMENT_STRONG = 20008,     // 属性強
		BTL_ACT_ELEMENT_WEAK = 20009,       // 属性弱
		/// <summary>
		/// The hit sounds come in sets of five, slash, blow, magic, bite and scratch, at levels 1
		/// and 2.
		/// </summary>
		BTL_ACT_HIT_1_SLASH = 20010,        // ヒット SE 斬
		BTL_ACT_HIT_1_BLOW = 20011,         // ヒット SE 撃
		BTL_ACT_HIT_1_MAGIC = 20012,        // ヒット SE 魔
		BTL_ACT_HIT_1_BITE = 20013,         // ヒット SE 牙
		BTL_ACT_HIT_1_SCRATCH = 20014,      // ヒット SE 爪
		BTL_ACT_HIT_2_SLASH = 20015,        // ヒット SE 斬
		BTL_ACT_HIT_2_BLOW = 20016,         // ヒット SE 撃
		BTL_ACT_HIT_2_MAGIC = 20017,        // ヒット SE 魔
		BTL_ACT_HIT_2_BITE = 20018,         // ヒット SE 牙
		BTL_ACT_HIT_2_SCRATCH = 20019,      // ヒット SE 爪
		BTL_ACT_RECOVER = 20020,            // 回復
		BTL_CANCEL = 20021,                 // 共通キャンセル
		BTL_DECISION = 20022,               // 共通決定
		BTL_KIRARAJUMP_CHARGE = 20023,      // キラジャンプチャージ
		BTL_KIRARAJUMP_CHARGE_MAX = 20024,  // キラジャンプチャージMAX
		BTL_KIRARAJUMP_CUTIN = 20025,       // キラジャンプカットイン
		BTL_KIRARAJUMP_DECISION = 20026,    // キラジャンプ発動
		BTL_RECAST_COMPLETE = 20027,        // 必殺技発動可能
		BTL_RESULT_ACHIEVE_1 = 20028,       // クエスト達成
		BTL_RESULT_ACHIEVE_2 = 20029,       // クエスト達成
		BTL_RESULT_ACHIEVE_3 = 20030,       // クエスト達成
		BTL_SELECT = 20031,                 // 共通選択
		/// <summary>
		/// Each class has one skill sound, then two weapon sounds starting at 20037.
		/// </summary>
		BTL_SKILL_FIGHTER_ATK_1 = 20032,    // 固有技1 攻撃
		BTL_SKILL_MAGICIAN_ATK_1 = 20033,   // 固有技1 攻撃
		BTL_SKILL_KNIGHT_ATK_1 = 20034,     // 固有技1 攻撃
		BTL_SKILL_PRIEST_ATK_1 = 20035,     // 固有技1 攻撃
		BTL_SKILL_ALCHEMIST_ATK_1 = 20036,  // 固有技1 攻撃
		BTL_ACT_FIGHTER_1 = 20037,          // 武器 攻撃1
		BTL_ACT_FIGHTER_2 = 20038,          // 武器 攻撃2
		BTL_ACT_MAGICIAN_1 = 20039,         // 武器 攻撃1
		BTL_ACT_MAGICIAN_2 = 20040,         // 武器 攻撃2
		BTL_ACT_KNIGHT_1 = 20041,           // 武器 攻撃1
		BTL_ACT_KNIGHT_2 = 20042,           // 武器 攻撃2
		BTL_ACT_PRIEST_1 = 20043,           // 武器 攻撃1
		BTL_ACT_PRIEST_2 = 20044,           // 武器 攻撃2
		BTL_ACT_ALCHEMIST_1 = 20045,        // 武器 攻撃1
		BTL_ACT_ALCHEMIST_2 = 20046,        // 武器 攻撃2
		BTL_SKILLLV_UP = 20047,             // 固有技レベルアップ
		BTL_TIMELINE_MOVE = 20048,          // タイムラインスピン
		BTL_QUEST_START = 20049,			// クエスト開始
		BTL_QUEST_CLEAR = 20050,			// クエストクリア
		BTL_QUEST_FAILED = 20051,			// クエスト失敗
		BTL_MASTERSKILL_CUTIN = 20052,		// 星座発動カットイン
		BTL_FRIEND_CUTIN = 20053,			// 友情発動カットイン
		BTL_KIRARAJUMP_CUTIN_1 = 20054,		// キラジャンプカットイン１
		BTL_KIRARAJUMP_CUTIN_2 = 20055,		// キラジャンプカットイン２
		BTL_KIRARAJUMP_CUTIN_3 = 20056,		// キラジャンプカットイン３
		BTL_RESULT_COMP = 20057,			// クリア・失敗判定後のしぼり音
		BTL_STUN_1 = 20058,					// スタン小
		BTL_STUN_2 = 20059,					// スタン大
		BTL_BOSS_DEAD = 20060,				// ラスボス爆発
		BTL_ENEMY_DEAD = 20061,				// 通常敵撃破音
		BTL_KIRARAJUMP_APPEAR_1 = 20062,
		BTL_KIRARAJUMP_APPEAR_2 = 20063,
		BTL_KIRARAJUMP_APPEAR_3 = 20064,

		/// <summary>
		/// タウン SE List.
		/// </summary>
		TOWN_BUILD_COMPLETE = 30000,        // 建築、改築完了
		/// <summary>
		/// Town sounds are in the 3xxxx band.
		/// </summary>
		TOWN_BUILD_START = 30001,           // 建築、改築開始
		TOWN_CHARA_ICON_SELECT = 30002,     // キャラアイコンを掴む
		TOWN_CHARA_ICON_TAP = 30003,        // キャラアイコンをタップ
		TOWN_BUILD = 30004,                 // 建物選択
		TOWN_EVENT_ICON_SELECT = 30005,     // イベントアイコンを掴む
		TOWN_CHARA_ICON_TAP_2 = 30006,      // キャラアイコンをタップ
		TOWN_REAPING = 30007,               // 報酬回収

		/// <summary>
		/// ルーム SE List.
		/// </summary>
		ROOM_ACT_CATCH_BOOK = 40000,        // 本を取る
		/// <summary>
		/// Room sounds are in the 4xxxx band.
		/// </summary>
		ROOM_ACT_INTERPHONE = 40001,        // インターフォン
		ROOM_ACT_LIFT = 40002,              // 持ち上げる
		ROOM_ACT_SIT = 40003,               // 椅子に座る
		ROOM_ACT_TURN_OVER_BOOK = 40004,    // 本をめくる
		ROOM_ACT_WALK = 40005,              // 歩行
		ROOM_OBJ_SELECT = 40006,            // 背景をタップ
		ROOM_ACT_KEYBOARD = 40007,          // キーボード
		ROOM_ACT_BEDIN = 40008,             // ベッドに飛び込む
		ROOM_ACT_STANDLIGHT = 40009,        // スタンドライト点灯
		ROOM_ACT_COPIER_BUTTON = 40010,    // 複合機印刷ボタン押下
		ROOM_ACT_COPIER_PRINT = 40011,     // 複合機印刷物排出
		ROOM_ACT_COFFEE = 40012,       		// コーヒー
		ROOM_ACT_WATERSERVER = 40013,       // ウォーターサーバー
		ROOM_ACT_VENDING_MONEY = 40014,     // 自販機小銭
		ROOM_ACT_VENDING_BUTTON = 40015,    // 自販機ボタン
		ROOM_ACT_JUICE_DROP = 40016,        // ジュース落下
		ROOM_ACT_JUICE_DRINK = 40017,       // ジュース飲む
		ROOM_ACT_WATERING = 40018,          // 水やり

		/// <summary>
		/// ADV SE List.
		/// </summary>
		//打撃.
		ADV_BLOW = 50000,
		//斬撃.
		ADV_SLASH = 50001,
		//魔法.
		ADV_MAGIC = 50002,
		//勢い良く置く.
		ADV_LETTER_00 = 50003,
		//書類を置く.
		ADV_LETTER_01 = 50004,
		//チラシを置く.
		ADV_LETTER_02 = 50005,
		//カバンを置く.
		ADV_LETTER_04 = 50006,
		//メモを置く.
		ADV_LETTER_05 = 50007,
		//携帯電話.
		ADV_TEXT = 50008,
		//ガサガサ.
		ADV_BUSHES = 50009,
		//お腹が鳴る.
		ADV_HUNGRY = 50010,
		//口笛.
		ADV_DORRIVIK_PASS = 50011,
		//ボロいドア開ける.
		ADV_OPEN_DOOR_1 = 50012,
		//ドアを閉める.
		ADV_CLOSE_DOOR_1 = 50013,
		//鍵付きドアを開ける.
		ADV_OPEN_LOCK_DOOR = 50014,
		//ドアを開ける・閉める.
		ADV_OPEN_CLOSE_DOOR = 50015,
		//走る.
		ADV_RUN_FAST_1 = 50016,
		//走る2.
		ADV_RUN_FAST_2 = 50017,
		//岩を砕く.
		ADV_ROCK_BREAK = 50018,
		//ジャベリンでヒット(そんなに大きくない岩).
		ADV_SHOVEL_HIT = 50019,
		//落下した時.
		ADV_FELL_OBJ = 50020,
		//キック.
		ADV_KICK_GROUND = 50021,
		//ジャベリンが弾かれる.
		ADV_SHOVEL_REPELLED = 50022,
		//ひたっ.
		ADV_TAP_HAND = 50023,
		//鍵を開ける.
		ADV_LOCK_KEY = 50024,
		//ノック2回.
		ADV_KNOCK_2 = 50025,
		//ドアを開ける(壊れかけ).
		ADV_OPEN_DOOR_2 = 50026,
		//ノック1回.
		ADV_KNOCK_1 = 50027,
		//風.
		ADV_WIND = 50028,
		//地面を踏む.
		ADV_STEP_ON = 50029,
		//何かを殴る.
		ADV_HITTING = 50030,
		//手に力を入れる.
		ADV_TIGHTEN_1 = 50031,
		//橋が壊れる.
		ADV_BRIDGE_CREAK = 50032,
		//落下(石畳み).
		ADV_FELL_HIGH = 50033,
		//水が流れる.
		ADV_POUR = 50034,
		//ビリビリ.
		ADV_ELECTRIC = 50035,
		//「うっ」って声が出たときくらいの力で手を閉じる音.
		ADV_TIGHTEN_2 = 50036,
		//ぽん.
		ADV_SKIN_TAP_1 = 50037,
		//ぽちゃん.
		ADV_SKIN_TAP_2 = 50038,
		//ドアを閉める音.
		ADV_CLOSE_DOOR_2 = 50039,
		//キルミー.ガグ(やられる).
		ADV_KILLME_GAG = 50040,
		//キルミータイムアタック.
		ADV_KILLME_BLOW = 50041,
		//キルミーの頭がはじけて無くなるやつ.
		ADV_KILLME_EXPLODE = 50042,
		//ステラ.サンダー.
		ADV_STELLA_THUNDER = 50043,
		//ステラ.トランス.
		ADV_STELLA_SHOUT = 50044,
		//ステラ.SUPERWING.
		ADV_STELLA_IBIS = 50045,
		//4話 ギャプを崩すSE.
		ADV_CAGE_BREAK = 50046,
		//クリスマスダッシュ開始.
		ADV_XMAS_RUN = 50047,
		//クリスマス 軽くぶつかったとき.
		ADV_XMAS_SOFTSTEPPED = 50048,
		//クリスマス 召喚.
		ADV_SUMMON = 50049,
		//クリスマス 帰還.
		ADV_MATE_RETURN = 50050,
		//クリスマス 帰還2.
		ADV_MATE_RETURN_2 = 50051,
		//呪文1 ST.
		ADV_MAGIC_2_ST = 50052,
		//呪文1 LP.
		ADV_MAGIC_2_LP = 50053,
		//呪文1 ED.
		ADV_MAGIC_2_ED = 50054,
		//ドラゴンファイヤー ST.
		ADV_DRAGON_FIRE_ST = 50055,
		//ドラゴンファイヤー LP.
		ADV_DRAGON_FIRE_LP = 50056,
		//ドラゴンファイヤー ED.
		ADV_DRAGON_FIRE_ED = 50057,
		//テレポート.
		ADV_TELEPORT = 50058,

		/// <summary>
		/// GACHA SE List.
		/// </summary>
		GACHA_00 = 60000,                   // 1　1回召喚ボタン押下
		/// <summary>
		/// Gacha sounds are in the 6xxxx band. GACHA_09A and GACHA_09B take two values, so GACHA_10
		/// is 60011.
		/// </summary>
		GACHA_01 = 60001,                   // 2　強制SR時間停止
		GACHA_02 = 60002,                   // 3　SR以上演出
		GACHA_03 = 60003,                   // 4　10回召喚ボタン押下
		GACHA_04 = 60004,                   // 5　演出ボタン押下
		GACHA_05 = 60005,                   // 6　虹 演出
		GACHA_06 = 60006,                   // 7　金 演出
		GACHA_07 = 60007,                   // 8　通常演出
		GACHA_08 = 60008,                   // 9　カード引く
		GACHA_09A = 60009,                  // 10　カーテン引く
		GACHA_09B = 60010,                  // 10-B カーテン開く
		GACHA_10 = 60011,                   // 11　カーテン引く遅い

		/// <summary>
		/// 合成SE用.
		/// </summary>
		MIX_UPGRADE = 70000,        // 合成 強化SE
		/// <summary>
		/// Mix sounds are in the 7xxxx band.
		/// </summary>
		MIX_LIMITBREAK = 70001,     // 合成 限界突破SE
		MIX_EVOLUTION = 70002,      // 合成 進化SE
		MIX_WEAPON = 70003,         // 合成 武器錬成SE

		/// <summary>
		/// Max is one past the last mix sound, not a count of entries.
		/// </summary>
		Max = 70004,
	}
}
