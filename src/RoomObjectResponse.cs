/*
 * Typed entry points for finished room-object requests; each is a direct call to
 * ResponseCommon.Func and differs only in the response type parsed. All default dialogType to
 * None, so the caller sees unhandled result codes on a non-null object and must check the result.
 * Null means the request is unfinished or has already been reported.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Galvitia;
using RoomObjectResponseTypes;

/// <summary>
/// 家具 レスポンス処理
/// </summary>
public static class RoomObjectResponse
{
    /// <summary>
    /// Example: Add with Retry and an unhandled code shows a Retry window and returns null.
    /// </summary>
    public static RoomObjectResponseTypes.Add Add(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomObjectResponseTypes.Add>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Buy responses meet the same fixed title-window codes as any other request.
    /// </summary>
    public static RoomObjectResponseTypes.Buy Buy(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomObjectResponseTypes.Buy>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A non-null GetAll has passed the completion, system-error and parse checks.
    /// </summary>
    public static RoomObjectResponseTypes.GetAll GetAll(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomObjectResponseTypes.GetAll>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// acceptableResultCodes is ignored unless dialogType is something other than None.
    /// </summary>
    public static RoomObjectResponseTypes.Remove Remove(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomObjectResponseTypes.Remove>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// ServerTime is updated from this response even if its result is an error.
    /// </summary>
    public static RoomObjectResponseTypes.Sale Sale(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomObjectResponseTypes.Sale>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Returns null with no side effects until param reports done.
    /// </summary>
    public static RoomObjectResponseTypes.GetList GetList(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomObjectResponseTypes.GetList>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// MAINTENANCE and OUTDATED still produce their own windows and null here.
    /// </summary>
    public static RoomObjectResponseTypes.Limitadd Limitadd(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomObjectResponseTypes.Limitadd>(param, dialogType, acceptableResultCodes);
        return res;
    }
}
