/*
 * Turns finished quest-chapter requests into typed responses by handing each one to
 * ResponseCommon.Func with its own response type. Both methods default dialogType to None, so
 * unhandled error codes come back non-null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Galvitia;
using QuestChapterResponseTypes;

/// <summary>
/// Questchapter レスポンス処理
/// </summary>
public static class QuestChapterResponse
{
    /// <summary>
    /// Null means the request is unfinished or an error window has already been shown.
    /// </summary>
    public static QuestChapterResponseTypes.Get Get(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<QuestChapterResponseTypes.Get>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Same checks as Get, with the body parsed into GetAll.
    /// </summary>
    public static QuestChapterResponseTypes.GetAll GetAll(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<QuestChapterResponseTypes.GetAll>(param, dialogType, acceptableResultCodes);
        return res;
    }
}
