/*
 * Exposes two static calls that hand param, dialogType and acceptableResultCodes directly to
 * ResponseCommon.Func. The type argument decides whether a WeaponResponseTypes.Getall or Get is
 * returned. The optional arguments default to DialogType.None and null.
 */
using System;
using System.Collections.Generic;
using WWWTypes;

/// <summary>
/// 武器　武器情報のセットをすべて取得します
/// </summary>
public static class WeaponResponse
{
	public static WeaponResponseTypes.Getall Getall(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
        return ResponseCommon.Func<WeaponResponseTypes.Getall>(param, dialogType, acceptableResultCodes);
	}
    
    /// <summary>
    /// 武器情報取得「一部取得」
    /// </summary>
    public static WeaponResponseTypes.Get Get(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
    {
        return ResponseCommon.Func<WeaponResponseTypes.Get>(param, dialogType, acceptableResultCodes);
    }


}
