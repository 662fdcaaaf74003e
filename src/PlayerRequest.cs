/*
 * Builds request descriptors for the player endpoints of a game server. Every method creates a
 * fresh MeigewwwParam and calls Init with a fixed relative path, a Get or Post method and the
 * optional callback. It then calls Add once for each request field and returns the object to the
 * caller. Each endpoint comes as a pair of overloads: one reads its values from a
 * PlayerRequestTypes object, the other takes them as loose arguments. Within a pair the path, the
 * method, the keys and the order of keys are the same. No state is shared between calls, and no
 * value is checked for null, empty or range before it is handed to Add.
 */
using Galvitia;

/// <summary>
/// The class is static and holds no fields, so every call works on its own new request object.
/// Adding an endpoint means writing both overloads with the same path literal, method and key
/// spelling, because callers may use either form.
/// </summary>
public static class PlayerRequest
{
    // プレイヤー登録
    public static MeigewwwParam Signup(PlayerRequestTypes.Signup param, MeigewwwParam.Callback callback = null)
    {
        // The typed overloads read fields straight off param. A null param therefore throws
        // NullReferenceException at the first field read, after the new object has already gone
        // through Init.
        MeigewwwParam _req = new MeigewwwParam();
        // The path is a relative literal with no leading slash. The callback is forwarded to Init
        // unchanged and stays null when the caller leaves it out.
        _req.Init("player/signup", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("uuid",param.uuid);
        _req.Add("platform",param.platform);
        _req.Add("name",param.name);
        // The same stepCode key is also sent by the quest-log result request and the
        // present-receipt request, spelled identically in all three.
        _req.Add("stepCode",param.stepCode);
        return _req;
    }
    /// <summary>
    /// プレイヤー登録
    /// </summary>
    /// <param name="uuid">端末固有ID</param>
    /// <param name="platform">プラットフォーム（1=Android、2=iOS）</param>
    /// <param name="name">プレイヤー名</param>
    public static MeigewwwParam Signup(string uuid,int platform,string name,int stepCode, MeigewwwParam.Callback callback = null)
    {
        // The values come from the arguments instead of a param object. The static type of each
        // argument decides which Add overload the compiler binds: string for uuid and name, int
        // for platform and stepCode.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/signup", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("uuid",uuid);
        _req.Add("platform",platform);
        _req.Add("name",name);
        _req.Add("stepCode",stepCode);
        return _req;
    }

    // プレイヤーログイン
    public static MeigewwwParam Login(PlayerRequestTypes.Login param, MeigewwwParam.Callback callback = null)
    {
        // Four keys are added in the order uuid, accessToken, platform, appVersion. The loose
        // overload adds the same keys in the same order, so moving a caller between the two forms
        // changes nothing in what Add receives.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/login", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("uuid",param.uuid);
        _req.Add("accessToken",param.accessToken);
        _req.Add("platform",param.platform);
        _req.Add("appVersion",param.appVersion);
        return _req;
    }
    /// <summary>
    /// プレイヤーログイン
    /// </summary>
    /// <param name="platform">プラットフォーム（1=Android、2=iOS）</param>
    public static MeigewwwParam Login(string uuid,string accessToken,int platform,string appVersion, MeigewwwParam.Callback callback = null)
    {
        // Unlike Signup, Login sends no name and no stepCode. appVersion is a string and reaches
        // Add exactly as given, with no parsing.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/login", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("uuid",uuid);
        _req.Add("accessToken",accessToken);
        _req.Add("platform",platform);
        _req.Add("appVersion",appVersion);
        return _req;
    }

    // プッシュトークン設定
    public static MeigewwwParam Setpushtoken(PlayerRequestTypes.Setpushtoken param, MeigewwwParam.Callback callback = null)
    {
        // This is a single-field POST: only pushToken is added after Init. The key is written in
        // camel case, while the path segment uses push_token.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/push_token/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("pushToken",param.pushToken);
        return _req;
    }
    /// <summary>
    /// プッシュトークン設定
    /// </summary>
    /// <param name="pushToken">プッシュトークン</param>
    public static MeigewwwParam Setpushtoken(string pushToken, MeigewwwParam.Callback callback = null)
    {
        // An empty or null pushToken is still passed to Add, because nothing here tests the value
        // first.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/push_token/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("pushToken",pushToken);
        return _req;
    }

    // 引継ぎコード取得
    public static MeigewwwParam Moveget(PlayerRequestTypes.Moveget param, MeigewwwParam.Callback callback = null)
    {
        // Although the endpoint reads something back, it is initialised as a POST, not a Get like
        // the get_all requests. password is its only field.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/move/get", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("password",param.password);
        return _req;
    }
    /// <summary>
    /// 引継ぎコード取得
    /// </summary>
    /// <param name="password">パスワード</param>
    public static MeigewwwParam Moveget(string password, MeigewwwParam.Callback callback = null)
    {
        // The loose form adds the same single password key, so both overloads produce requests
        // that differ only in where the string came from.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/move/get", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("password",password);
        return _req;
    }

    // 引継ぎ実行
    public static MeigewwwParam Moveset(PlayerRequestTypes.Moveset param, MeigewwwParam.Callback callback = null)
    {
        // Four fields are added: the two move credentials first, then the device's uuid and
        // platform, in the same order as the loose overload.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/move/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("moveCode",param.moveCode);
        _req.Add("movePassword",param.movePassword);
        _req.Add("uuid",param.uuid);
        _req.Add("platform",param.platform);
        return _req;
    }
    /// <summary>
    /// 引継ぎ実行
    /// </summary>
    /// <param name="moveCode">引継コード</param>
    /// <param name="movePassword">パスワード</param>
    /// <param name="uuid">端末固有ID</param>
    /// <param name="platform">プラットフォーム（1=Android、2=iOS）</param>
    public static MeigewwwParam Moveset(string moveCode,string movePassword,string uuid,int platform, MeigewwwParam.Callback callback = null)
    {
        // All four values reach Add unchanged. A platform int outside the documented values is not
        // rejected at this point.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/move/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("moveCode",moveCode);
        _req.Add("movePassword",movePassword);
        _req.Add("uuid",uuid);
        _req.Add("platform",platform);
        return _req;
    }

    // プレイヤー連携ID設定
    public static MeigewwwParam Linkmoveset(PlayerRequestTypes.Linkmoveset param, MeigewwwParam.Callback callback = null)
    {
        // Uses the same uuid and platform fields as Moveset, but a single linkId takes the place
        // of the moveCode and movePassword pair. The path sits under player/move with an extra
        // link segment.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/move/link/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("linkId",param.linkId);
        _req.Add("uuid",param.uuid);
        _req.Add("platform",param.platform);
        return _req;
    }
    /// <summary>
    /// プレイヤー連携ID設定
    /// </summary>
    /// <param name="linkId">連携ID</param>
    /// <param name="uuid">端末固有ID</param>
    /// <param name="platform">プラットフォーム（1=Android、2=iOS）</param>
    public static MeigewwwParam Linkmoveset(string linkId,string uuid,int platform, MeigewwwParam.Callback callback = null)
    {
        // linkId is also one of the keys of Set, so both requests spell it the same way.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/move/link/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("linkId",linkId);
        _req.Add("uuid",uuid);
        _req.Add("platform",platform);
        return _req;
    }

    // プレイヤーデータリセット
    public static MeigewwwParam Reset(PlayerRequestTypes.Reset param, MeigewwwParam.Callback callback = null)
    {
        // Sends the uuid and accessToken pair that Login also sends, without platform or
        // appVersion.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/reset", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("uuid",param.uuid);
        _req.Add("accessToken",param.accessToken);
        return _req;
    }
    /// <summary>
    /// プレイヤーデータリセット
    /// </summary>
    public static MeigewwwParam Reset(string uuid,string accessToken, MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/reset", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("uuid",uuid);
        _req.Add("accessToken",accessToken);
        return _req;
    }

    // 取得(全て)
    public static MeigewwwParam Getall(PlayerRequestTypes.Getall param, MeigewwwParam.Callback callback = null)
    {
        // This is a Get with no fields, and none of param's members are read here. Passing null
        // for param therefore does not throw, unlike the typed overloads that read fields.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// 取得(全て)
    /// </summary>
    public static MeigewwwParam Getall(MeigewwwParam.Callback callback = null)
    {
        // Calling Getall() with no arguments binds to this overload, because the other one
        // requires param. Getall(null) does not compile, since a bare null converts to both the
        // param type and the callback delegate.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // バッジ数取得
    public static MeigewwwParam Getbadgecount(PlayerRequestTypes.Getbadgecount param, MeigewwwParam.Callback callback = null)
    {
        // Like Getall, nothing is added after Init; only the path player/badge/get distinguishes
        // the request.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/badge/get", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// バッジ数取得
    /// </summary>
    public static MeigewwwParam Getbadgecount(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/badge/get", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // プレイ再開情報取得
    public static MeigewwwParam Resumeget(PlayerRequestTypes.Resumeget param, MeigewwwParam.Callback callback = null)
    {
        // This is one of the few Get requests that adds a field. playerId is added after Init in
        // the same way POST fields are, and how it is encoded for a Get is left to MeigewwwParam.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/resume/get", MeigewwwParam.eRequestMethod.Get, callback);
        _req.Add("playerId",param.playerId);
        return _req;
    }
    /// <summary>
    /// プレイ再開情報取得
    /// </summary>
    /// <param name="playerId">プレイヤーID</param>
    public static MeigewwwParam Resumeget(long playerId, MeigewwwParam.Callback callback = null)
    {
        // playerId is a long, so an id above the int range, such as 3000000000, reaches Add
        // without truncation.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/resume/get", MeigewwwParam.eRequestMethod.Get, callback);
        _req.Add("playerId",playerId);
        return _req;
    }

    // プレイヤー設定
    public static MeigewwwParam Set(PlayerRequestTypes.Set param, MeigewwwParam.Callback callback = null)
    {
        // All three fields are added every time, even if a caller means to change only one. A null
        // or empty name, comment or linkId is passed along as given, not skipped.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("name",param.name);
        _req.Add("comment",param.comment);
        _req.Add("linkId",param.linkId);
        return _req;
    }
    /// <summary>
    /// プレイヤー設定
    /// </summary>
    /// <param name="name">ユーザ名</param>
    /// <param name="comment">コメント</param>
    /// <param name="linkId">連携ID</param>
    public static MeigewwwParam Set(string name,string comment,string linkId, MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("name",name);
        _req.Add("comment",comment);
        _req.Add("linkId",linkId);
        return _req;
    }

    // プレイヤー通知設定
    public static MeigewwwParam Setpushnotification(PlayerRequestTypes.Setpushnotification param, MeigewwwParam.Callback callback = null)
    {
        // The three flags are added as separate keys, flag1, flag2 and flag3, rather than packed
        // into one value.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/push_notification/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("flag1",param.flag1);
        _req.Add("flag2",param.flag2);
        _req.Add("flag3",param.flag3);
        return _req;
    }
    /// <summary>
    /// プレイヤー通知設定
    /// </summary>
    /// <param name="flag1">通知フラグ1</param>
    /// <param name="flag2">通知フラグ2</param>
    /// <param name="flag3">通知フラグ3</param>
    public static MeigewwwParam Setpushnotification(int flag1,int flag2,int flag3, MeigewwwParam.Callback callback = null)
    {
        // Each flag is its own int. For example, 1, 0, 1 becomes three Add calls carrying 1, 0 and
        // 1 under their own keys.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/push_notification/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("flag1",flag1);
        _req.Add("flag2",flag2);
        _req.Add("flag3",flag3);
        return _req;
    }

    // プレイヤー年齢設定
    public static MeigewwwParam Setage(PlayerRequestTypes.Setage param, MeigewwwParam.Callback callback = null)
    {
        // age is the single field. The typed overload reads param.age and forwards it with no
        // range check.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/age/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("age",param.age);
        return _req;
    }
    /// <summary>
    /// プレイヤー年齢設定
    /// </summary>
    /// <param name="age">年代（1=10代未満、2=10代、3=20代、4=30代、5=40代、6=50代、7=60代以上）</param>
    public static MeigewwwParam Setage(int age, MeigewwwParam.Callback callback = null)
    {
        // The int is forwarded as it is. No conversion from years to a band code and no bounds
        // check happen before Add.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/age/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("age",age);
        return _req;
    }

    // ログインボーナス取得
    public static MeigewwwParam Loginbonus(PlayerRequestTypes.Loginbonus param, MeigewwwParam.Callback callback = null)
    {
        // Both Loginbonus overloads initialise a Get with no fields, so they produce identical
        // requests and differ only in signature binding.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/login_bonus/get", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// ログインボーナス取得
    /// </summary>
    public static MeigewwwParam Loginbonus(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/login_bonus/get", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // アイテム総数取得
    public static MeigewwwParam Itemgetsummary(PlayerRequestTypes.Itemgetsummary param, MeigewwwParam.Callback callback = null)
    {
        // A field-free Get to player/item/get_summary; no Add call follows Init.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/item/get_summary", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// アイテム総数取得
    /// </summary>
    public static MeigewwwParam Itemgetsummary(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/item/get_summary", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // アイテム売却
    public static MeigewwwParam Itemsale(PlayerRequestTypes.Itemsale param, MeigewwwParam.Callback callback = null)
    {
        // itemId and amount are added in that order. The typed overload forwards whatever types
        // PlayerRequestTypes.Itemsale declares for them.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/item/sale", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("itemId",param.itemId);
        _req.Add("amount",param.amount);
        return _req;
    }
    /// <summary>
    /// アイテム売却
    /// </summary>
    /// <param name="itemId">アイテムID</param>
    /// <param name="amount">数量</param>
    public static MeigewwwParam Itemsale(string itemId,string amount, MeigewwwParam.Callback callback = null)
    {
        // This overload takes amount as a string, so a quantity of 5 is passed as "5". The string
        // reaches Add without being parsed or checked.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/item/sale", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("itemId",itemId);
        _req.Add("amount",amount);
        return _req;
    }

    // 所持武器リスト取得
    public static MeigewwwParam Weapongetall(PlayerRequestTypes.Weapongetall param, MeigewwwParam.Callback callback = null)
    {
        // A field-free Get. The weapon list request carries only its path, method and callback.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// 所持武器リスト取得
    /// </summary>
    public static MeigewwwParam Weapongetall(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // 武器生成
    public static MeigewwwParam Weaponmake(PlayerRequestTypes.Weaponmake param, MeigewwwParam.Callback callback = null)
    {
        // recipeId is the only field. The same key is also added by Characterlimitbreak and
        // Characterevolution.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/make", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("recipeId",param.recipeId);
        return _req;
    }
    /// <summary>
    /// 武器生成
    /// </summary>
    /// <param name="recipeId">レシピID</param>
    public static MeigewwwParam Weaponmake(int recipeId, MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/make", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("recipeId",recipeId);
        return _req;
    }

    // 武器強化
    public static MeigewwwParam Weaponupgrade(PlayerRequestTypes.Weaponupgrade param, MeigewwwParam.Callback callback = null)
    {
        // Three fields are added: the owned weapon id first, then itemId and amount, the same pair
        // of keys that Itemsale uses.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/upgrade", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedWeaponId",param.managedWeaponId);
        _req.Add("itemId",param.itemId);
        _req.Add("amount",param.amount);
        return _req;
    }
    /// <summary>
    /// 武器強化
    /// </summary>
    /// <param name="managedWeaponId">所持武器ID</param>
    /// <param name="itemId">アイテムID</param>
    /// <param name="amount">数量</param>
    public static MeigewwwParam Weaponupgrade(long managedWeaponId,string itemId,string amount, MeigewwwParam.Callback callback = null)
    {
        // managedWeaponId is a long here, while itemId and amount are strings. Upgrading weapon 12
        // with 3 of item 501 therefore means passing 12L, "501" and "3".
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/upgrade", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedWeaponId",managedWeaponId);
        _req.Add("itemId",itemId);
        _req.Add("amount",amount);
        return _req;
    }

    // 武器売却
    public static MeigewwwParam Weaponsale(PlayerRequestTypes.Weaponsale param, MeigewwwParam.Callback callback = null)
    {
        // Selling a weapon sends only its owned id; there is no amount key, unlike Itemsale.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/sale", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedWeaponId",param.managedWeaponId);
        return _req;
    }
    /// <summary>
    /// 武器売却
    /// </summary>
    /// <param name="managedWeaponId">所持武器ID</param>
    public static MeigewwwParam Weaponsale(string managedWeaponId, MeigewwwParam.Callback callback = null)
    {
        // This overload takes managedWeaponId as a string, not the long that Weaponupgrade takes.
        // A weapon id held as the long 12 must be turned into "12" before this call.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/sale", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedWeaponId",managedWeaponId);
        return _req;
    }

    // 武器上限解放
    public static MeigewwwParam Weaponlimitadd(PlayerRequestTypes.Weaponlimitadd param, MeigewwwParam.Callback callback = null)
    {
        // num is forwarded as given. Zero or a negative count is not filtered out before Add.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/limit/add", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("num",param.num);
        return _req;
    }
    /// <summary>
    /// 武器上限解放
    /// </summary>
    /// <param name="num">解放数</param>
    public static MeigewwwParam Weaponlimitadd(int num, MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/weapon/limit/add", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("num",num);
        return _req;
    }

    // 所持キャラクターリスト取得
    public static MeigewwwParam Charactergetall(PlayerRequestTypes.Charactergetall param, MeigewwwParam.Callback callback = null)
    {
        // A field-free Get to player/character/get_all; nothing follows Init.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// 所持キャラクターリスト取得
    /// </summary>
    public static MeigewwwParam Charactergetall(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // キャラクター表示ON／OFF
    public static MeigewwwParam Charactersetshown(PlayerRequestTypes.Charactersetshown param, MeigewwwParam.Callback callback = null)
    {
        // The owned character id comes first, then shown. shown is an int, not a bool, so
        // visibility is sent as a number.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/set_shown", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedCharacterId",param.managedCharacterId);
        _req.Add("shown",param.shown);
        return _req;
    }
    /// <summary>
    /// キャラクター表示ON／OFF
    /// </summary>
    /// <param name="managedCharacterId">所持キャラクターID</param>
    /// <param name="shown">表示可能か</param>
    public static MeigewwwParam Charactersetshown(long managedCharacterId,int shown, MeigewwwParam.Callback callback = null)
    {
        // managedCharacterId is a long and shown an int. Both go straight to Add in the same order
        // as the typed overload.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/set_shown", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedCharacterId",managedCharacterId);
        _req.Add("shown",shown);
        return _req;
    }

    // キャラクター限界突破
    public static MeigewwwParam Characterlimitbreak(PlayerRequestTypes.Characterlimitbreak param, MeigewwwParam.Callback callback = null)
    {
        // The path segment limitBreak is in camel case, unlike the snake-case segments such as
        // set_shown nearby, so it has to be copied exactly when editing.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/limitBreak", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedCharacterId",param.managedCharacterId);
        _req.Add("recipeId",param.recipeId);
        _req.Add("itemIndex",param.itemIndex);
        return _req;
    }
    /// <summary>
    /// キャラクター限界突破
    /// </summary>
    /// <param name="managedCharacterId">所持キャラクターID</param>
    /// <param name="recipeId">レシピID</param>
    /// <param name="itemIndex">アイテムインデックス</param>
    public static MeigewwwParam Characterlimitbreak(long managedCharacterId,int recipeId,int itemIndex, MeigewwwParam.Callback callback = null)
    {
        // All three values are numeric: managedCharacterId is a long, while recipeId and itemIndex
        // are ints. They are added in the same order as in the typed overload.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/limitBreak", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedCharacterId",managedCharacterId);
        _req.Add("recipeId",recipeId);
        _req.Add("itemIndex",itemIndex);
        return _req;
    }

    // キャラクター強化
    public static MeigewwwParam Characterupgrade(PlayerRequestTypes.Characterupgrade param, MeigewwwParam.Callback callback = null)
    {
        // Follows the Weaponupgrade pattern with a character id in place of the weapon id; the
        // same itemId and amount keys come after it.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/upgrade", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedCharacterId",param.managedCharacterId);
        _req.Add("itemId",param.itemId);
        _req.Add("amount",param.amount);
        return _req;
    }
    /// <summary>
    /// キャラクター強化
    /// </summary>
    /// <param name="managedCharacterId">所持キャラクターID</param>
    /// <param name="itemId">アイテムID</param>
    /// <param name="amount">数量</param>
    public static MeigewwwParam Characterupgrade(long managedCharacterId,string itemId,string amount, MeigewwwParam.Callback callback = null)
    {
        // As in Weaponupgrade, itemId and amount are strings, so a count of 10 is passed as "10".
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/upgrade", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedCharacterId",managedCharacterId);
        _req.Add("itemId",itemId);
        _req.Add("amount",amount);
        return _req;
    }

    // キャラクター進化
    public static MeigewwwParam Characterevolution(PlayerRequestTypes.Characterevolution param, MeigewwwParam.Callback callback = null)
    {
        // Only two fields are sent, the owned character id and a recipe id, with no item or amount
        // keys.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/evolution", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedCharacterId",param.managedCharacterId);
        _req.Add("recipeId",param.recipeId);
        return _req;
    }
    /// <summary>
    /// キャラクター進化
    /// </summary>
    /// <param name="managedCharacterId">所持キャラクターID</param>
    /// <param name="recipeId">レシピID</param>
    public static MeigewwwParam Characterevolution(long managedCharacterId,int recipeId, MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/character/evolution", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedCharacterId",managedCharacterId);
        _req.Add("recipeId",recipeId);
        return _req;
    }

    // バトルパーティ名称設定
    public static MeigewwwParam Battlepartysetname(PlayerRequestTypes.Battlepartysetname param, MeigewwwParam.Callback callback = null)
    {
        // The party id and the new name are added in that order. An empty name is forwarded like
        // any other string.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/battle_party/set_name", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedBattlePartyId",param.managedBattlePartyId);
        _req.Add("name",param.name);
        return _req;
    }
    /// <summary>
    /// バトルパーティ名称設定
    /// </summary>
    /// <param name="managedBattlePartyId">所持バトルパーティID</param>
    /// <param name="name">名称</param>
    public static MeigewwwParam Battlepartysetname(long managedBattlePartyId,string name, MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/battle_party/set_name", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedBattlePartyId",managedBattlePartyId);
        _req.Add("name",name);
        return _req;
    }

    // プレイヤーバトルパーティ一括設定情報
    public static MeigewwwParam Battlepartysetall(PlayerRequestTypes.Battlepartysetall param, MeigewwwParam.Callback callback = null)
    {
        // The whole member array is handed to Add as one value under a single key, not one Add per
        // member.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/battle_party/set_all", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("battlePartyMembers",param.battlePartyMembers);
        return _req;
    }
    /// <summary>
    /// プレイヤーバトルパーティ一括設定情報
    /// </summary>
    public static MeigewwwParam Battlepartysetall(WWWTypes.PlayerBattlePartyMember[] battlePartyMembers, MeigewwwParam.Callback callback = null)
    {
        // A null or zero-length array is passed to Add as it is. This method does not count or
        // inspect the members, so nothing here checks the party layout.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/battle_party/set_all", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("battlePartyMembers",battlePartyMembers);
        return _req;
    }

    // プレイヤーバトルパーティ一括取得
    public static MeigewwwParam Battlepartygetall(PlayerRequestTypes.Battlepartygetall param, MeigewwwParam.Callback callback = null)
    {
        // A field-free Get for all battle parties; only the path differs from the other get_all
        // requests.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/battle_party/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// プレイヤーバトルパーティ一括取得
    /// </summary>
    public static MeigewwwParam Battlepartygetall(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/battle_party/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // プレイヤーマスタオーブ一括取得
    public static MeigewwwParam Masterorbgetall(PlayerRequestTypes.Masterorbgetall param, MeigewwwParam.Callback callback = null)
    {
        // A field-free Get to player/master_orb/get_all.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/master_orb/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// プレイヤーマスタオーブ一括取得
    /// </summary>
    public static MeigewwwParam Masterorbgetall(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/master_orb/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // プレイヤーマスタオーブ装備
    public static MeigewwwParam Masterorbset(PlayerRequestTypes.Masterorbset param, MeigewwwParam.Callback callback = null)
    {
        // Equipping sends only the owned orb id; no slot or character key is added.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/master_orb/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedMasterOrbId",param.managedMasterOrbId);
        return _req;
    }
    /// <summary>
    /// プレイヤーマスタオーブ装備
    /// </summary>
    /// <param name="managedMasterOrbId">所持マスタオーブID</param>
    public static MeigewwwParam Masterorbset(long managedMasterOrbId, MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/master_orb/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("managedMasterOrbId",managedMasterOrbId);
        return _req;
    }

    // プレイヤークエスト一括取得
    public static MeigewwwParam Questgetall(PlayerRequestTypes.Questgetall param, MeigewwwParam.Callback callback = null)
    {
        // A field-free Get to player/quest/get_all.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// プレイヤークエスト一括取得
    /// </summary>
    public static MeigewwwParam Questgetall(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // プレイヤークエストログ受注
    public static MeigewwwParam Questlogadd(PlayerRequestTypes.Questlogadd param, MeigewwwParam.Callback callback = null)
    {
        // Five fields are added in order: type, questId, the party id, the support character id,
        // and questData. questData is forwarded as one string, not assembled here.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/add", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("type",param.type);
        _req.Add("questId",param.questId);
        _req.Add("managedBattlePartyId",param.managedBattlePartyId);
        _req.Add("supportCharacterId",param.supportCharacterId);
        _req.Add("questData",param.questData);
        return _req;
    }
    /// <summary>
    /// プレイヤークエストログ受注
    /// </summary>
    /// <param name="type">タイプ（1=通常、2=リアルレイド）</param>
    /// <param name="questId">クエストID</param>
    /// <param name="managedBattlePartyId">所持バトルパーティID</param>
    /// <param name="supportCharacterId">サポートキャラクターID</param>
    /// <param name="questData">クエストデータ</param>
    public static MeigewwwParam Questlogadd(int type,int questId,long managedBattlePartyId,long supportCharacterId,string questData, MeigewwwParam.Callback callback = null)
    {
        // type and questId are ints, while both ids are longs. For example, type 1, quest 100,
        // party 7 and support character 42 become five Add calls with those values, followed by
        // questData.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/add", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("type",type);
        _req.Add("questId",questId);
        _req.Add("managedBattlePartyId",managedBattlePartyId);
        _req.Add("supportCharacterId",supportCharacterId);
        _req.Add("questData",questData);
        return _req;
    }

    // プレイヤークエストログ再挑戦
    public static MeigewwwParam Questlogretry(PlayerRequestTypes.Questlogretry param, MeigewwwParam.Callback callback = null)
    {
        // A retry refers to an existing log entry by orderReceiveId instead of resending type,
        // questId and party, and sends fresh questData with it.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/retry", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("orderReceiveId",param.orderReceiveId);
        _req.Add("questData",param.questData);
        return _req;
    }
    /// <summary>
    /// プレイヤークエストログ再挑戦
    /// </summary>
    /// <param name="questData">クエストデータ</param>
    public static MeigewwwParam Questlogretry(long orderReceiveId,string questData, MeigewwwParam.Callback callback = null)
    {
        // orderReceiveId is a long here, the same type that Questlogset and Questlogsave use for
        // that key.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/retry", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("orderReceiveId",orderReceiveId);
        _req.Add("questData",questData);
        return _req;
    }

    // クエストログ設定
    public static MeigewwwParam Questlogset(PlayerRequestTypes.Questlogset param, MeigewwwParam.Callback callback = null)
    {
        // This is the largest request in the class: eleven fields, all added unconditionally. A
        // caller reporting a failed run still supplies the rank, experience and count values.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("orderReceiveId",param.orderReceiveId);
        _req.Add("state",param.state);
        _req.Add("clearRank",param.clearRank);
        // skillExps, dropItems, killedEnemies and weaponSkillExps are strings in the loose
        // overload. Any structure they hold is encoded by the caller before this call.
        _req.Add("skillExps",param.skillExps);
        _req.Add("dropItems",param.dropItems);
        _req.Add("killedEnemies",param.killedEnemies);
        _req.Add("weaponSkillExps",param.weaponSkillExps);
        // The three usage counters follow the string fields, and stepCode is added last, matching
        // the order of the loose overload.
        _req.Add("friendUseNum",param.friendUseNum);
        _req.Add("masterSkillUseNum",param.masterSkillUseNum);
        _req.Add("uniqueSkillUseNum",param.uniqueSkillUseNum);
        _req.Add("stepCode",param.stepCode);
        return _req;
    }
    /// <summary>
    /// クエストログ設定
    /// </summary>
    /// <param name="state">状態（0=挑戦中、1=クリア、2=失敗）</param>
    /// <param name="clearRank">クリアランク</param>
    /// <param name="skillExps">スキル獲得経験値</param>
    /// <param name="dropItems">獲得アイテム</param>
    /// <param name="killedEnemies">討伐敵</param>
    /// <param name="weaponSkillExps">武器スキル獲得経験値</param>
    /// <param name="friendUseNum">フレンド</param>
    /// <param name="masterSkillUseNum">マスタースキル</param>
    /// <param name="uniqueSkillUseNum">ユニークスキル</param>
    public static MeigewwwParam Questlogset(long orderReceiveId,int state,int clearRank,string skillExps,string dropItems,string killedEnemies,string weaponSkillExps,int friendUseNum,int masterSkillUseNum,int uniqueSkillUseNum,int stepCode, MeigewwwParam.Callback callback = null)
    {
        // Callers pass eleven positional values plus the optional callback. Several neighbouring
        // parameters share a type, so swapping, say, friendUseNum and masterSkillUseNum compiles
        // without error and sends the swapped values.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/set", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("orderReceiveId",orderReceiveId);
        _req.Add("state",state);
        _req.Add("clearRank",clearRank);
        _req.Add("skillExps",skillExps);
        _req.Add("dropItems",dropItems);
        _req.Add("killedEnemies",killedEnemies);
        _req.Add("weaponSkillExps",weaponSkillExps);
        _req.Add("friendUseNum",friendUseNum);
        _req.Add("masterSkillUseNum",masterSkillUseNum);
        _req.Add("uniqueSkillUseNum",uniqueSkillUseNum);
        _req.Add("stepCode",stepCode);
        return _req;
    }

    // プレイヤークエストログ一括取得
    public static MeigewwwParam Questloggetall(PlayerRequestTypes.Questloggetall param, MeigewwwParam.Callback callback = null)
    {
        // A Get that adds one filter field, state. As in Resumeget, the field is added after Init
        // the same way POST fields are.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        _req.Add("state",param.state);
        return _req;
    }
    /// <summary>
    /// プレイヤークエストログ一括取得
    /// </summary>
    /// <param name="state">状態（0=受注中、1=挑戦中、2=クリア、3＝失敗）</param>
    public static MeigewwwParam Questloggetall(int state, MeigewwwParam.Callback callback = null)
    {
        // state is an int forwarded as it is; a value outside the documented codes is not rejected
        // here.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        _req.Add("state",state);
        return _req;
    }

    // プレイヤークエストログ保存
    public static MeigewwwParam Questlogsave(PlayerRequestTypes.Questlogsave param, MeigewwwParam.Callback callback = null)
    {
        // Uses the same two keys as Questlogretry, orderReceiveId and then questData, but sends
        // them to the save path.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/save", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("orderReceiveId",param.orderReceiveId);
        _req.Add("questData",param.questData);
        return _req;
    }
    /// <summary>
    /// プレイヤークエストログ保存
    /// </summary>
    /// <param name="questData">クエストデータ</param>
    public static MeigewwwParam Questlogsave(long orderReceiveId,string questData, MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/save", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("orderReceiveId",orderReceiveId);
        _req.Add("questData",questData);
        return _req;
    }

    // プレイヤークエストログ読込
    public static MeigewwwParam Questlogload(PlayerRequestTypes.Questlogload param, MeigewwwParam.Callback callback = null)
    {
        // Loading is a Get that adds no orderReceiveId, so the request names no particular log
        // entry.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/load", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// プレイヤークエストログ読込
    /// </summary>
    public static MeigewwwParam Questlogload(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/load", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // クエストログリセット
    public static MeigewwwParam Questlogreset(PlayerRequestTypes.Questlogreset param, MeigewwwParam.Callback callback = null)
    {
        // A POST with no fields: nothing is added after Init, so no key from this class goes with
        // the reset.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/reset", MeigewwwParam.eRequestMethod.Post, callback);
        return _req;
    }
    /// <summary>
    /// クエストログリセット
    /// </summary>
    public static MeigewwwParam Questlogreset(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/quest_log/reset", MeigewwwParam.eRequestMethod.Post, callback);
        return _req;
    }

    // プレゼント一括取得
    public static MeigewwwParam Presentgetall(PlayerRequestTypes.Presentgetall param, MeigewwwParam.Callback callback = null)
    {
        // A field-free Get for all presents.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/present/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// プレゼント一括取得
    /// </summary>
    public static MeigewwwParam Presentgetall(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/present/get_all", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // プレゼント受け取り済み一括取得
    public static MeigewwwParam Presentreceived(PlayerRequestTypes.Presentreceived param, MeigewwwParam.Callback callback = null)
    {
        // A field-free Get to player/present/get_received, separate from the get_all request
        // above.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/present/get_received", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }
    /// <summary>
    /// プレゼント受け取り済み一括取得
    /// </summary>
    public static MeigewwwParam Presentreceived(MeigewwwParam.Callback callback = null)
    {
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/present/get_received", MeigewwwParam.eRequestMethod.Get, callback);
        return _req;
    }

    // プレゼント受け取り
    public static MeigewwwParam Presentget(PlayerRequestTypes.Presentget param, MeigewwwParam.Callback callback = null)
    {
        // Receiving a present is initialised as a Get, yet it adds two fields, managedPresentId
        // and then stepCode.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/present/get", MeigewwwParam.eRequestMethod.Get, callback);
        _req.Add("managedPresentId",param.managedPresentId);
        _req.Add("stepCode",param.stepCode);
        return _req;
    }
    /// <summary>
    /// プレゼント受け取り
    /// </summary>
    /// <param name="managedPresentId">所持プレゼントID</param>
    public static MeigewwwParam Presentget(string managedPresentId,int stepCode, MeigewwwParam.Callback callback = null)
    {
        // managedPresentId is a string here, so a numeric present id such as 55 is passed as "55".
        // stepCode stays an int.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/present/get", MeigewwwParam.eRequestMethod.Get, callback);
        _req.Add("managedPresentId",managedPresentId);
        _req.Add("stepCode",stepCode);
        return _req;
    }

    // スタミナ増加
    public static MeigewwwParam Staminaadd(PlayerRequestTypes.Staminaadd param, MeigewwwParam.Callback callback = null)
    {
        // type, num and itemId are added in that order. All three are ints in the loose overload,
        // unlike Itemsale, where itemId is a string.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/stamina/add", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("type",param.type);
        _req.Add("num",param.num);
        _req.Add("itemId",param.itemId);
        return _req;
    }
    /// <summary>
    /// スタミナ増加
    /// </summary>
    /// <param name="type">タイプ（1=アイテム）</param>
    /// <param name="num">数</param>
    /// <param name="itemId">アイテムID</param>
    public static MeigewwwParam Staminaadd(int type,int num,int itemId, MeigewwwParam.Callback callback = null)
    {
        // For example, type 1, num 2 and item 300 become three Add calls with exactly those ints.
        // Nothing here checks that num is positive or that the item fits the type.
        MeigewwwParam _req = new MeigewwwParam();
        _req.Init("player/stamina/add", MeigewwwParam.eRequestMethod.Post, callback);
        _req.Add("type",type);
        _req.Add("num",num);
        _req.Add("itemId",itemId);
        return _req;
    }
}
