/*
 * Exposes two static calls that each pass the request param, the dialog type and the optional
 * acceptable result codes unchanged to ResponseCommon.Func. The generic type argument picks
 * WeaponRecipeResponseTypes.Getall or Get as the result. The defaults are DialogType.None and a
 * null code list.
 */
using System;
using System.Collections.Generic;
using WWWTypes;

/// <summary>
/// 武器精錬レシピ　武器精錬レシピのセットをすべて取得します
/// </summary>
public static class WeaponRecipeResponse
{
	public static WeaponRecipeResponseTypes.Getall Getall(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
	{
        return ResponseCommon.Func<WeaponRecipeResponseTypes.Getall>(param, dialogType, acceptableResultCodes);
	}

    public static WeaponRecipeResponseTypes.Get Get(Galvitia.MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<ResultCode> acceptableResultCodes = null)
    {
        return ResponseCommon.Func<WeaponRecipeResponseTypes.Get>(param, dialogType, acceptableResultCodes);
    }


}
