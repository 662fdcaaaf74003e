/*
 * Builds, without sending, the MeigewwwParam for the weapon endpoints. Each method makes a new
 * param and calls Init with its path, the GET method and the optional callback; for a single
 * weapon it also adds the weaponId. A fresh object is made per call, so returned params are never
 * shared between callers.
 */
using UnityEngine;

// 武器情報系のリクエストを管理.
public static class WeaponRequest {
	// 全武器のパラメーターを取得する
	public static Galvitia.MeigewwwParam Getall(WeaponRequestTypes.Getall param, Galvitia.MeigewwwParam.Callback callback = null) {
		Galvitia.MeigewwwParam meigewwwParam = new Galvitia.MeigewwwParam();
		// The callback, null by default, is given to Init together with the path and method.
		meigewwwParam.Init("weapon/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
		return meigewwwParam;
	}
	// 全武器のパラメーターを取得する
	public static Galvitia.MeigewwwParam Getall(Galvitia.MeigewwwParam.Callback callback = null) {
		Galvitia.MeigewwwParam meigewwwParam = new Galvitia.MeigewwwParam();
		meigewwwParam.Init("weapon/get_all", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
		return meigewwwParam;
	}
	// 武器IDを指定して各武器のパラメーターを取得する
	public static Galvitia.MeigewwwParam Get(WeaponRequestTypes.Get param, Galvitia.MeigewwwParam.Callback callback = null) {
		Galvitia.MeigewwwParam meigewwwParam = new Galvitia.MeigewwwParam();
		meigewwwParam.Init("weapon/get", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
		// The weapon id from the request object is added under the key weaponId after Init.
		meigewwwParam.Add("weaponId", param.weaponId);
		return meigewwwParam;
	}

	// 武器IDを指定して各武器のパラメーターを取得する
	public static Galvitia.MeigewwwParam Get(string weaponId, Galvitia.MeigewwwParam.Callback callback = null) {
		Galvitia.MeigewwwParam meigewwwParam = new Galvitia.MeigewwwParam();
		meigewwwParam.Init("weapon/get", Galvitia.MeigewwwParam.eRequestMethod.Get, callback);
		// String overload; it builds the same request as the typed one when the string equals
		// param.weaponId.
		meigewwwParam.Add("weaponId", weaponId);
		return meigewwwParam;
	}

}
