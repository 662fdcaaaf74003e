/*
 * Turns a finished request into a typed response or null. Func closes the connecting icon, rejects
 * system errors and unparsable JSON, and records the server time. It then sends the result code
 * either to a fixed error window or to the dialog the caller chose. ShowDialog maps a DialogType
 * to the matching APIUtility window. Deserialize wraps JSON parsing so that failures are logged
 * and yield null instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galvitia;
using Newtonsoft.Json;
using WWWTypes;
using Star;

// note: 共通処理
public static class ResponseCommon
{
    // 送信失敗時のダイアログ
    public enum DialogType
    {
        None,       // 無し
        Ok,         // OKダイアログ
        Retry,      // リトライ選択ダイアログ
        Title,      // タイトルに戻るダイアログ

    };

    /// <summary>
    /// Returns null while the request is running and whenever an error window has been shown. A
    /// non-null result is either SUCCESS or a code let through by dialogType None or
    /// acceptableResultCodes.
    /// </summary>
    public static T Func<T>(MeigewwwParam wwwParam, ResponseCommon.DialogType dialogType = DialogType.Retry, List<ResultCode> acceptableResultCodes = null)
        where T : CommonResponseTypes.CommonResponse
    {
        var response = default(T);

        // This check comes before the icon is touched, so polling an unfinished request has no
        // side effects.
        if (!wwwParam.IsDone())
        {
            return response;
        }

        if (SingletonMonoBehaviour<GameSystem>.Inst != null)
        {
            SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
        }

        if (wwwParam.IsSystemError())
        {
            Debug.Log("www system error : " + wwwParam.GetSystemError());
            // Always a Retry window with no message text, whatever dialogType the caller passed.
            ShowDialog(wwwParam, null, DialogType.Retry);
            return null;
        }

        var responseJson = wwwParam.GetResponseJson();

        response = Deserialize<T>(responseJson);
        // Null here covers both a caught parse exception and a body that is the JSON literal null.
        if (response == null)
        {
            APIUtility.ShowErrorWindowTitle(wwwParam, "通信エラーが発生しました。");
            return null;
        }

        // Server time is stored before the result is checked, so error responses update it too.
        if (SingletonMonoBehaviour<GameSystem>.Inst != null)
        {
            SingletonMonoBehaviour<GameSystem>.Inst.ServerTime = response.serverTime;
        }

        var result = response.GetResult();
        switch ( result )
        {
            case ResultCode.SUCCESS:
                break;
            case ResultCode.MAINTENANCE:
                {
                    // The server's message wins; a null or empty one falls back to the code's
                    // mapped text.
                    var msg = string.IsNullOrEmpty(response.message) ? result.ToMessageString() : response.message;
                    APIUtility.ShowErrorWindowOk("メンテナンス中", msg, ApplicationQuit);
                    response = null;
                }
                break;
            // These codes always send the player to the title and cannot be accepted through
            // acceptableResultCodes, which only the default branch reads.
            case ResultCode.INVALID_REQUEST_HASH:
            case ResultCode.INVALID_PARAMETERS:
            case ResultCode.INSUFFICIENT_PARAMETERS:
            case ResultCode.INVALID_JSON_SCHEMA:
            case ResultCode.DB_ERROR:
            case ResultCode.ERROR:
            case ResultCode.ACCESS_LIMITATION:
            case ResultCode.PLAYER_SUSPENDED:
            case ResultCode.PLAYER_STOPPED:
            case ResultCode.UNAVAILABLE:
            case ResultCode.UNKNOWN_ERROR:
                ShowDialog(wwwParam, result.ToMessageString(), DialogType.Title);
                response = null;
                break;
            case ResultCode.PLAYER_DELETED:
                {
                    // Save data is reset and saved before the window opens, so it is already
                    // cleared when the window appears.
                    if (AccessSaveData.Inst != null)
                    {
                        AccessSaveData.Inst.Reset();
                        AccessSaveData.Inst.Save();
                    }

                    APIUtility.ShowErrorWindowTitle(wwwParam, "アプリの更新", result.ToMessageString());
                    response = null;
                }
                break;
            case ResultCode.PLAYER_SESSION_EXPIRED:
                APIUtility.ShowErrorWindowTitle(wwwParam, result.ToMessageString());
                response = null;
                break;
            case ResultCode.OUTDATED_AB_VERSION:
                APIUtility.ShowErrorWindowTitle(wwwParam, "データの更新", result.ToMessageString());
                response = null;
                break;
            case ResultCode.OUTDATED:
                APIUtility.ShowErrorWindowOk_NoClose("アプリの更新", result.ToMessageString(), APIUtility.OpenStore);
                response = null;
                break;
            // Example: with Retry and a list holding the result, the response is returned
            // untouched; with the code absent, a Retry window shows and null is returned.
            default:
                {
                    // 任意のダイアログを表示
                    if (dialogType == DialogType.None)
                    {
                        // リトライダイアログを表示しない設定時は成功扱い
                        break;
                    }
                    else if (acceptableResultCodes != null && acceptableResultCodes.Contains(result))
                    {
                        break;
                    }

                    ShowDialog(wwwParam, response.GetResult().ToMessageString(), dialogType);
                    response = null;
                }
                break;
        }

        return response;
    }

    /// <summary>
    /// Passed as the maintenance window's callback.
    /// </summary>
    private static void ApplicationQuit()
    {
        UnityEngine.Application.Quit();
    }

    // 任意のダイアログを表示
    public static void ShowDialog(MeigewwwParam wwwParam, string errMsg, DialogType dialogType)
    {
        // None and unlisted values show nothing; only Retry and Title receive wwwParam, and Ok
        // gets no callback.
        switch (dialogType)
        {
            case DialogType.None:
                break;
            case DialogType.Ok:
                APIUtility.ShowErrorWindowOk(errMsg, null);
                break;
            case DialogType.Retry:
                APIUtility.ShowErrorWindowRetry(wwwParam, errMsg);
                break;
            case DialogType.Title:
                APIUtility.ShowErrorWindowTitle(wwwParam, errMsg);
                break;
            default:
                break;
        }
    }

    // 逆シリアライズ
    public static T Deserialize<T>(string json)
        where T : CommonResponseTypes.CommonResponse
    {
        var response = default(T);
        try
        {
            // Any exception is logged with the raw JSON and swallowed, leaving response null.
            response = JsonConvert.DeserializeObject<T>(json);
        }
        catch (Exception e)
        {
            Debug.Log("Deserialize json : " + json);
            Debug.Log("Deserialize Exception : " + e);
        }
        return response;
    }
}
