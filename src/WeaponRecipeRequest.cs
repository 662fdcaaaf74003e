/// <summary>
/// Builds Get request objects for the weapon recipe paths, which sit at weapon_recipe/ rather than
/// under player/. Getall adds no fields, while Get adds weaponId. Each has a typed overload and a
/// raw one that produce the same object.
/// </summary>
public static class WeaponRecipeRequest
{
    /// <summary>
    /// 武器のレシピテーブル取得<br/>
    /// </summary>
    /// <param name = "param" > 入力パラメータ</param>
    public static Galvitia.MeigewwwParam Getall(WeaponRecipeRequestTypes.Getall param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        // The typed Getall never reads param, so a null argument is accepted and the result
        // matches the callback-only overload.
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("weapon_recipe/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
        return __param;
    }
    /// <summary>
    /// 武器のレシピテーブル取得<br/>
    /// </summary>
    public static Galvitia.MeigewwwParam Getall(Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("weapon_recipe/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
        return __param;
    }

    /// <summary>
    /// 武器のレシピテーブル取得(詳細)<br/>
    /// </summary>
    /// <param name = "param" > 入力パラメータ</param>
    public static Galvitia.MeigewwwParam Get(WeaponRecipeRequestTypes.Get param, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("weapon_recipe/get", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
        // weaponId is a string, so IDs are passed as text; for example, Get("W100") adds weaponId
        // "W100".
        __param.Add("weaponId", param.weaponId);
        return __param;
    }
    /// <summary>
    /// 武器のレシピテーブル取得(詳細)<br/>
    /// </summary>
    public static Galvitia.MeigewwwParam Get(string weaponId, Galvitia.MeigewwwParam.Callback callback = null)
    {
        var __param = new Galvitia.MeigewwwParam();
        __param.Init("weapon_recipe/get", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
        __param.Add("weaponId", weaponId);
        return __param;
    }
}
