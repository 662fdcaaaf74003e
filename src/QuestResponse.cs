/*
 * Passes a finished quest request through ResponseCommon.Func and parses it as Getall.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Galvitia;
using QuestResponseTypes;

/// <summary>
/// Quest レスポンス処理
/// </summary>
public static class QuestResponse
{
    /// <summary>
    /// Defaults to None; pass another dialogType to have unhandled codes shown and turned into
    /// null.
    /// </summary>
    public static QuestResponseTypes.Getall Getall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<QuestResponseTypes.Getall>(param, dialogType, acceptableResultCodes);
        return res;
    }
}
