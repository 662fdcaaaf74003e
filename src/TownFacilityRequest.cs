/// <summary>
/// Builds request objects for the paths under player/town_facility. Each method creates a new
/// Galvitia.MeigewwwParam, calls Init with a fixed path, a request method and the optional
/// callback, then Adds each argument under a named key and returns the object. Every operation
/// comes as a pair of overloads: one reads the fields of a TownFacilityRequestTypes argument
/// object, the other takes the same values as plain parameters, and both use the same path, method
/// and keys. Nothing is kept between calls, so every call yields an independent object.
/// </summary>
public static class TownFacilityRequest
{
    /// <summary>
    /// 拠点施設-追加
    /// </summary>
    public static Galvitia.MeigewwwParam Add(TownFacilityRequestTypes.Add param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        // Each call makes a fresh object, so two requests built one after another share nothing.
        // Init runs first so that the path, method and callback are set before any field is added.
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        // The typed overloads read fields straight from param, so a null param throws
        // NullReferenceException here before anything is returned.
        __param.Add("facilityId", param.facilityId);
        __param.Add("amount", param.amount);
        return __param;
    }
    /// <summary>
    /// 拠点施設-追加
    /// </summary>
    public static Galvitia.MeigewwwParam Add(string facilityId, string amount, Galvitia.MeigewwwParam.Callback callback = null)
    {
        // Uses the same path, method and keys as the typed Add above. For example, Add("F01", "3")
        // gives a Post to player/town_facility/add that carries facilityId "F01" and amount "3".
        // Both values are strings, and this method does no numeric conversion.
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("facilityId", facilityId);
        __param.Add("amount", amount);
        return __param;
    }

    /// <summary>
    /// 拠点施設-建設一括
    /// </summary>
    public static Galvitia.MeigewwwParam Buyall(TownFacilityRequestTypes.Buyall param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/buy_all", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        // The whole array goes under one key, townFacilityBuyStates, rather than one key per
        // element; how it is encoded is left to Add.
        __param.Add("townFacilityBuyStates", param.townFacilityBuyStates);
        return __param;
    }
    /// <summary>
    /// 拠点施設-建設一括
    /// </summary>
    public static Galvitia.MeigewwwParam Buyall(WWWTypes.TownFacilityBuyState[] townFacilityBuyStates, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/buy_all", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        // A null or empty array is passed to Add unchanged, because this method does not check it.
        __param.Add("townFacilityBuyStates", townFacilityBuyStates);
        return __param;
    }

    /// <summary>
    /// 拠点施設-工房作成
    /// </summary>
    public static Galvitia.MeigewwwParam Buildpointset(TownFacilityRequestTypes.Buildpointset param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/build_point/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        // Five fields are sent: the facility ID, build point index, open state, build time and
        // action number. The raw overload below must keep the same five keys, or the two overloads
        // would build different requests.
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        __param.Add("buildPointIndex", param.buildPointIndex);
        __param.Add("openState", param.openState);
        // buildTime is a long, so values beyond int range pass through without truncation.
        __param.Add("buildTime", param.buildTime);
        __param.Add("actionNo", param.actionNo);
        return __param;
    }
    /// <summary>
    /// 拠点施設-工房作成
    /// </summary>
    public static Galvitia.MeigewwwParam Buildpointset(long managedTownFacilityId, int buildPointIndex, int openState, long buildTime, int actionNo, Galvitia.MeigewwwParam.Callback callback = null)
    {
        // Example: Buildpointset(10, 2, 1, t, 5) posts managedTownFacilityId 10, buildPointIndex
        // 2, openState 1, buildTime t and actionNo 5 to build_point/set.
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/build_point/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        __param.Add("buildPointIndex", buildPointIndex);
        __param.Add("openState", openState);
        __param.Add("buildTime", buildTime);
        __param.Add("actionNo", actionNo);
        return __param;
    }

    /// <summary>
    /// 拠点施設-工房作成一括
    /// </summary>
    public static Galvitia.MeigewwwParam Buildpointsetall(TownFacilityRequestTypes.Buildpointsetall param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/build_point/set_all", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        // This is the batch form of Buildpointset. The per-facility states travel as one array
        // under townFacilitySetStates and are posted to build_point/set_all.
        __param.Add("townFacilitySetStates", param.townFacilitySetStates);
        return __param;
    }
    /// <summary>
    /// 拠点施設-工房作成一括
    /// </summary>
    public static Galvitia.MeigewwwParam Buildpointsetall(WWWTypes.TownFacilitySetState[] townFacilitySetStates, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/build_point/set_all", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("townFacilitySetStates", townFacilitySetStates);
        return __param;
    }

    /// <summary>
    /// 拠点施設-工房解除
    /// </summary>
    public static Galvitia.MeigewwwParam Buildpointremove(TownFacilityRequestTypes.Buildpointremove param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/build_point/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        // Unlike Buildpointset, this sends no buildPointIndex, buildTime or actionNo; only the ID
        // and openState go to build_point/remove.
        __param.Add("openState", param.openState);
        return __param;
    }
    /// <summary>
    /// 拠点施設-工房解除
    /// </summary>
    public static Galvitia.MeigewwwParam Buildpointremove(long managedTownFacilityId, int openState, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/build_point/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        __param.Add("openState", openState);
        return __param;
    }

    /// <summary>
    /// 拠点施設-レベルアップ準備
    /// </summary>
    public static Galvitia.MeigewwwParam Preparelevelup(TownFacilityRequestTypes.Preparelevelup param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        // Preparelevelup and Levelup share the ID, nextLevel and openState keys. This one sends
        // buildTime where Levelup sends actionTime, so a time value must go under the key its
        // endpoint is built with.
        __param.Init("player/town_facility/prepare_level_up", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        __param.Add("nextLevel", param.nextLevel);
        __param.Add("openState", param.openState);
        __param.Add("buildTime", param.buildTime);
        return __param;
    }
    /// <summary>
    /// 拠点施設-レベルアップ準備
    /// </summary>
    public static Galvitia.MeigewwwParam Preparelevelup(long managedTownFacilityId, int nextLevel, int openState, long buildTime, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/prepare_level_up", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        __param.Add("nextLevel", nextLevel);
        __param.Add("openState", openState);
        __param.Add("buildTime", buildTime);
        return __param;
    }

    /// <summary>
    /// 拠点施設-レベルアップ
    /// </summary>
    public static Galvitia.MeigewwwParam Levelup(TownFacilityRequestTypes.Levelup param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        // Levelup posts to level_up, a path separate from prepare_level_up. Nothing in this class
        // makes one call depend on the other, so any ordering between them is left to the caller.
        __param.Init("player/town_facility/level_up", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        __param.Add("nextLevel", param.nextLevel);
        __param.Add("openState", param.openState);
        __param.Add("actionTime", param.actionTime);
        return __param;
    }
    /// <summary>
    /// 拠点施設-レベルアップ
    /// </summary>
    public static Galvitia.MeigewwwParam Levelup(long managedTownFacilityId, int nextLevel, int openState, long actionTime, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/level_up", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        __param.Add("nextLevel", nextLevel);
        __param.Add("openState", openState);
        __param.Add("actionTime", actionTime);
        return __param;
    }

    /// <summary>
    /// 拠点施設-ジェムレベルアップ
    /// </summary>
    public static Galvitia.MeigewwwParam Gemlevelup(TownFacilityRequestTypes.Gemlevelup param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        // Gemlevelup is Levelup plus remainingTime: it sends five keys instead of four and posts
        // them to gem_level_up.
        __param.Init("player/town_facility/gem_level_up", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        __param.Add("nextLevel", param.nextLevel);
        __param.Add("openState", param.openState);
        __param.Add("actionTime", param.actionTime);
        // remainingTime is a long sent exactly as given; this method does not derive it from
        // actionTime.
        __param.Add("remainingTime", param.remainingTime);
        return __param;
    }
    /// <summary>
    /// 拠点施設-ジェムレベルアップ
    /// </summary>
    public static Galvitia.MeigewwwParam Gemlevelup(long managedTownFacilityId, int nextLevel, int openState, long actionTime, long remainingTime, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/gem_level_up", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        __param.Add("nextLevel", nextLevel);
        __param.Add("openState", openState);
        __param.Add("actionTime", actionTime);
        __param.Add("remainingTime", remainingTime);
        return __param;
    }

    /// <summary>
    /// 拠点施設-アイテム上昇
    /// </summary>
    public static Galvitia.MeigewwwParam Itemup(TownFacilityRequestTypes.Itemup param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        // Here itemNo and amount are ints, while Add sends amount as a string. Each overload hands
        // Add its value with the type it received.
        __param.Init("player/town_facility/item_up", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        __param.Add("itemNo", param.itemNo);
        __param.Add("amount", param.amount);
        __param.Add("actionTime", param.actionTime);
        return __param;
    }
    /// <summary>
    /// 拠点施設-アイテム上昇
    /// </summary>
    public static Galvitia.MeigewwwParam Itemup(long managedTownFacilityId, int itemNo, int amount, long actionTime, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/item_up", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        __param.Add("itemNo", itemNo);
        __param.Add("amount", amount);
        __param.Add("actionTime", actionTime);
        return __param;
    }

    /// <summary>
    /// 拠点施設-所持一覧取得
    /// </summary>
    public static Galvitia.MeigewwwParam GetAll(TownFacilityRequestTypes.GetAll param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        // GetAll uses the Get method and adds no fields. The typed overload never reads param, so
        // even a null argument yields the same object as the callback-only overload.
        __param.Init("player/town_facility/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
        return __param;
    }
    /// <summary>
    /// 拠点施設-所持一覧取得
    /// </summary>
    public static Galvitia.MeigewwwParam GetAll(Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
        return __param;
    }

    /// <summary>
    /// 拠点施設-施設の状態の設定
    /// </summary>
    public static Galvitia.MeigewwwParam SetState(TownFacilityRequestTypes.SetState param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        // Sends the same two keys as Buildpointremove, but to state/set.
        __param.Init("player/town_facility/state/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        __param.Add("openState", param.openState);
        return __param;
    }
    /// <summary>
    /// 拠点施設-施設の状態の設定
    /// </summary>
    public static Galvitia.MeigewwwParam SetState(long managedTownFacilityId, int openState, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/state/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        __param.Add("openState", openState);
        return __param;
    }

    /// <summary>
    /// 拠点施設-売却
    /// </summary>
    public static Galvitia.MeigewwwParam Sale(TownFacilityRequestTypes.Sale param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        // Sale passes managedTownFacilityId as a string, whereas Remove and SetState pass it as a
        // long. A caller holding a long must convert it first, for example 42L to "42", to use the
        // raw overload.
        __param.Init("player/town_facility/sale", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        return __param;
    }
    /// <summary>
    /// 拠点施設-売却
    /// </summary>
    public static Galvitia.MeigewwwParam Sale(string managedTownFacilityId, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/sale", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        return __param;
    }

    /// <summary>
    /// 拠点施設-所持上限増加
    /// </summary>
    public static Galvitia.MeigewwwParam Limitadd(TownFacilityRequestTypes.Limitadd param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/limit/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        // num is forwarded without checks; this method does not reject zero or negative values.
        __param.Add("num", param.num);
        return __param;
    }
    /// <summary>
    /// 拠点施設-所持上限増加
    /// </summary>
    public static Galvitia.MeigewwwParam Limitadd(int num, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/limit/add", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("num", num);
        return __param;
    }

    /// <summary>
    /// 拠点施設-配置解除
    /// </summary>
    public static Galvitia.MeigewwwParam Remove(TownFacilityRequestTypes.Remove param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        // Remove posts only the ID to player/town_facility/remove, while Sale posts to sale.
        __param.Init("player/town_facility/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", param.managedTownFacilityId);
        return __param;
    }
    /// <summary>
    /// 拠点施設-配置解除
    /// </summary>
    public static Galvitia.MeigewwwParam Remove(long managedTownFacilityId, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town_facility/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownFacilityId", managedTownFacilityId);
        return __param;
    }
}
