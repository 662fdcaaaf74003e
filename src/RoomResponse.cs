/*
 * Typed entry points for finished room requests. Each parses through ResponseCommon.Func with its
 * own response type and a dialogType default of None, leaving unhandled error codes for the caller
 * to read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Galvitia;
using RoomResponseTypes;

/// <summary>
/// Room レスポンス処理
/// </summary>
public static class RoomResponse
{
    /// <summary>
    /// Example: Set with Ok and an unhandled code opens an Ok window and returns null.
    /// </summary>
    public static RoomResponseTypes.Set Set(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomResponseTypes.Set>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Null means the request is unfinished or Func has already shown a window.
    /// </summary>
    public static RoomResponseTypes.GetAll GetAll(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomResponseTypes.GetAll>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A code in acceptableResultCodes matters only when dialogType is not None; with None the
    /// object comes back anyway.
    /// </summary>
    public static RoomResponseTypes.Remove Remove(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomResponseTypes.Remove>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Parse failures surface only as null, after a title window.
    /// </summary>
    public static RoomResponseTypes.Setactiveroom Setactiveroom(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomResponseTypes.Setactiveroom>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A system error gets a Retry window here, whatever dialogType says.
    /// </summary>
    public static RoomResponseTypes.Getactiveroom Getactiveroom(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<RoomResponseTypes.Getactiveroom>(param, dialogType, acceptableResultCodes);
        return res;
    }
}
