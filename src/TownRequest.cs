/// <summary>
/// Builds request objects for the paths under player/town. Each method creates a
/// Galvitia.MeigewwwParam, calls Init with a path, a request method and the optional callback, Adds
/// its fields and returns the object. Every operation has a typed overload that reads a
/// TownRequestTypes object and a raw overload that takes the values directly, and both produce the
/// same path and keys.
/// </summary>
public static class TownRequest
{
    /// <summary>
    /// 拠点-配置設備データ保存
    /// </summary>
    public static Galvitia.MeigewwwParam Set(TownRequestTypes.Set param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownId", param.managedTownId);
        // gridData is a single string added as given; this method neither builds nor checks any
        // structure inside it.
        __param.Add("gridData", param.gridData);
        return __param;
    }
    /// <summary>
    /// 拠点-配置設備データ保存
    /// </summary>
    public static Galvitia.MeigewwwParam Set(long managedTownId, string gridData, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town/set", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownId", managedTownId);
        __param.Add("gridData", gridData);
        return __param;
    }

    /// <summary>
    /// 拠点-取得
    /// </summary>
    public static Galvitia.MeigewwwParam GetAll(TownRequestTypes.GetAll param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
        // Unlike TownFacilityRequest.GetAll, this Get request carries a field, playerId. A null
        // typed param throws NullReferenceException here.
        __param.Add("playerId", param.playerId);
        return __param;
    }
    /// <summary>
    /// 拠点-取得
    /// </summary>
    public static Galvitia.MeigewwwParam GetAll(long playerId, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
        __param.Add("playerId", playerId);
        return __param;
    }

    /// <summary>
    /// 拠点-配置解除
    /// </summary>
    public static Galvitia.MeigewwwParam Remove(TownRequestTypes.Remove param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownId", param.managedTownId);
        return __param;
    }
    /// <summary>
    /// 拠点-配置解除
    /// </summary>
    public static Galvitia.MeigewwwParam Remove(long managedTownId, Galvitia.MeigewwwParam.Callback callback = null)
    {
        // Remove sends only managedTownId; gridData plays no part in it.
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("player/town/remove", Galvitia.MeigewwwParam.eRequestMethod.Post, callback);
        __param.Add("managedTownId", managedTownId);
        return __param;
    }
}
