/*
 * Turns finished player requests into typed responses. Each public method hands its arguments
 * straight to ResponseCommon.Func with its own response type, so completion checks, JSON parsing,
 * the server-time update and error windows all happen there. Func's own dialogType default is
 * Retry, but these methods default to None. A result code that Func's switch does not handle
 * therefore comes back as a non-null object, and the caller must read its result. A null return
 * means the request was not yet done, or Func has already shown a window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Galvitia;
using PlayerResponseTypes;

/// <summary>
/// Player レスポンス処理
/// </summary>
public static class PlayerResponse
{
    /// <summary>
    /// Arguments reach Func unchanged. Leaving dialogType at None means any unhandled error code
    /// arrives here as a non-null Signup, whose result the caller must inspect.
    /// </summary>
    public static PlayerResponseTypes.Signup Signup(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Signup>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Returns null with no side effects while param is not yet done, so it can be called again
    /// once the request completes.
    /// </summary>
    public static PlayerResponseTypes.Login Login(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Login>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A system error always shows a Retry window and returns null, even when dialogType is None.
    /// </summary>
    public static PlayerResponseTypes.Setpushtoken Setpushtoken(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Setpushtoken>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// If the body cannot be parsed into Moveget, a title error window appears and null comes back.
    /// </summary>
    public static PlayerResponseTypes.Moveget Moveget(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Moveget>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Example: dialogType Ok with an unhandled error code shows an Ok window with that code's
    /// message and returns null.
    /// </summary>
    public static PlayerResponseTypes.Moveset Moveset(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Moveset>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Example: dialogType Retry plus an acceptableResultCodes list containing the returned code
    /// gives back the Linkmoveset object and shows no window.
    /// </summary>
    public static PlayerResponseTypes.Linkmoveset Linkmoveset(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Linkmoveset>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// acceptableResultCodes only matters when dialogType is not None; with None, every unhandled
    /// code is returned anyway.
    /// </summary>
    public static PlayerResponseTypes.Reset Reset(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Reset>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// The game's ServerTime is copied from this response before its result code is examined, so it
    /// changes even when the call fails.
    /// </summary>
    public static PlayerResponseTypes.Getall Getall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Getall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// The connecting icon is closed as soon as a finished request reaches Func, before any error
    /// handling.
    /// </summary>
    public static PlayerResponseTypes.Getbadgecount Getbadgecount(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Getbadgecount>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A MAINTENANCE result always yields null after an Ok window whose callback quits the
    /// application; acceptableResultCodes cannot override it.
    /// </summary>
    public static PlayerResponseTypes.Resumeget Resumeget(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Resumeget>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Codes such as INVALID_PARAMETERS or DB_ERROR always lead to a title window and null,
    /// whatever dialogType is passed.
    /// </summary>
    public static PlayerResponseTypes.Set Set(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Set>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// PLAYER_SESSION_EXPIRED has its own case in Func with a title window, so this returns null
    /// for it even with dialogType None.
    /// </summary>
    public static PlayerResponseTypes.Setpushnotification Setpushnotification(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Setpushnotification>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// PLAYER_DELETED makes Func reset and save the local save data before returning null.
    /// </summary>
    public static PlayerResponseTypes.Setage Setage(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Setage>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// OUTDATED returns null after a window whose callback opens the store; no dialogType changes
    /// that.
    /// </summary>
    public static PlayerResponseTypes.Loginbonus Loginbonus(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Loginbonus>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A non-null return does not prove SUCCESS: with the default None, the caller reads the result
    /// itself.
    /// </summary>
    public static PlayerResponseTypes.Itemgetsummary Itemgetsummary(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Itemgetsummary>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Example: passing Title sends any unhandled failure to the title window and returns null
    /// instead of an Itemsale.
    /// </summary>
    public static PlayerResponseTypes.Itemsale Itemsale(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Itemsale>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// OUTDATED_AB_VERSION is always turned into a title window and null, whatever the arguments.
    /// </summary>
    public static PlayerResponseTypes.Weapongetall Weapongetall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Weapongetall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Passing a list together with dialogType None has no effect, because Func's default branch
    /// checks for None first.
    /// </summary>
    public static PlayerResponseTypes.Weaponmake Weaponmake(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Weaponmake>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Example: Retry with an empty list behaves like a null list, so every unhandled code shows a
    /// Retry window.
    /// </summary>
    public static PlayerResponseTypes.Weaponupgrade Weaponupgrade(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Weaponupgrade>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A Retry or Title window is given param itself, while an Ok window gets only the message
    /// text.
    /// </summary>
    public static PlayerResponseTypes.Weaponsale Weaponsale(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Weaponsale>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Null is also returned when the response body is JSON null, since Func treats that like a
    /// parse failure.
    /// </summary>
    public static PlayerResponseTypes.Weaponlimitadd Weaponlimitadd(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Weaponlimitadd>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Nothing is cached: calling again with the same finished param repeats the icon close, the
    /// server-time update and any window.
    /// </summary>
    public static PlayerResponseTypes.Charactergetall Charactergetall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Charactergetall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Parse exceptions are logged with the raw JSON and never reach this caller; they surface only
    /// as null.
    /// </summary>
    public static PlayerResponseTypes.Charactersetshown Charactersetshown(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Charactersetshown>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Example: Ok with the failing code in acceptableResultCodes returns the object silently. Drop
    /// the code from the list and an Ok window appears, with null returned.
    /// </summary>
    public static PlayerResponseTypes.Characterlimitbreak Characterlimitbreak(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Characterlimitbreak>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// When no GameSystem instance exists, the icon and ServerTime steps are skipped, but parsing
    /// and result handling still run.
    /// </summary>
    public static PlayerResponseTypes.Characterupgrade Characterupgrade(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Characterupgrade>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// On SUCCESS the parsed Characterevolution is returned as is; Func only reads its result and
    /// serverTime.
    /// </summary>
    public static PlayerResponseTypes.Characterevolution Characterevolution(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Characterevolution>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// ACCESS_LIMITATION, PLAYER_SUSPENDED and PLAYER_STOPPED are among the fixed title-window
    /// codes, so they never reach the caller.
    /// </summary>
    public static PlayerResponseTypes.Battlepartysetname Battlepartysetname(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Battlepartysetname>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Func's own default is Retry, but this method overrides it with None, so callers who want a
    /// dialog must pass one explicitly.
    /// </summary>
    public static PlayerResponseTypes.Battlepartysetall Battlepartysetall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Battlepartysetall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// With Title selected, any unhandled code sends the player to the title window, just like the
    /// fixed error codes.
    /// </summary>
    public static PlayerResponseTypes.Battlepartygetall Battlepartygetall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Battlepartygetall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Every null return except the unfinished case comes after Func has already shown a window, so
    /// callers need not report it again.
    /// </summary>
    public static PlayerResponseTypes.Masterorbgetall Masterorbgetall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Masterorbgetall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// UNKNOWN_ERROR and UNAVAILABLE are in the fixed title set too, so acceptableResultCodes
    /// cannot let them through.
    /// </summary>
    public static PlayerResponseTypes.Masterorbset Masterorbset(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Masterorbset>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Example: Ok with a null list and an unhandled code opens the Ok window with that code's
    /// message and no callback, then returns null.
    /// </summary>
    public static PlayerResponseTypes.Questgetall Questgetall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Questgetall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// For an unhandled code, the window text comes from the code's ToMessageString, not from the
    /// server's message field.
    /// </summary>
    public static PlayerResponseTypes.Questlogadd Questlogadd(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Questlogadd>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Choosing None keeps Func silent for unhandled codes, but not for system errors or parse
    /// failures, which still open windows.
    /// </summary>
    public static PlayerResponseTypes.Questlogretry Questlogretry(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Questlogretry>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// INVALID_REQUEST_HASH and INVALID_JSON_SCHEMA lead to the title window and null, regardless
    /// of the list passed.
    /// </summary>
    public static PlayerResponseTypes.Questlogset Questlogset(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Questlogset>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A non-null Questloggetall has always passed the IsDone, system-error and parse checks.
    /// </summary>
    public static PlayerResponseTypes.Questloggetall Questloggetall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Questloggetall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// SUCCESS ignores both dialogType and acceptableResultCodes; they only shape what happens for
    /// unhandled codes.
    /// </summary>
    public static PlayerResponseTypes.Questlogsave Questlogsave(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Questlogsave>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// While param is unfinished, not even the connecting icon is touched; it is left as it is
    /// until a later call after completion.
    /// </summary>
    public static PlayerResponseTypes.Questlogload Questlogload(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Questlogload>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// INSUFFICIENT_PARAMETERS and ERROR are fixed title-window codes, so a list containing them is
    /// ignored for those results.
    /// </summary>
    public static PlayerResponseTypes.Questlogreset Questlogreset(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Questlogreset>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Passing Retry gives a Retry window on unhandled codes, the same window that a system error
    /// always produces.
    /// </summary>
    public static PlayerResponseTypes.Presentgetall Presentgetall(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Presentgetall>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// A body that fails to deserialize into Presentreceived yields null after a title window
    /// reporting a communication error.
    /// </summary>
    public static PlayerResponseTypes.Presentreceived Presentreceived(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Presentreceived>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// For MAINTENANCE, the server's message is shown when present, so the window text depends on
    /// the body that came back.
    /// </summary>
    public static PlayerResponseTypes.Presentget Presentget(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Presentget>(param, dialogType, acceptableResultCodes);
        return res;
    }

    /// <summary>
    /// Like every other method here, it adds no handling of its own; changes to error behaviour
    /// belong in ResponseCommon.Func.
    /// </summary>
    public static PlayerResponseTypes.Staminaadd Staminaadd(MeigewwwParam param, ResponseCommon.DialogType dialogType = ResponseCommon.DialogType.None, List<WWWTypes.ResultCode> acceptableResultCodes = null)
    {
        var res = ResponseCommon.Func<PlayerResponseTypes.Staminaadd>(param, dialogType, acceptableResultCodes);
        return res;
    }
}
