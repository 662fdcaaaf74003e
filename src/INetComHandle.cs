/*
 * Base for one API call. CreateComParam builds a request from ApiName, using POST when Request is
 * true and GET otherwise. It adds every public field that GetFields returns for the runtime type
 * and hands the request to NetworkQueueManager. The response arrives in CommonCallback, which on a
 * successful result deserializes the JSON into ResponseType and calls the delegate set by
 * SetCallback. Subclasses set ApiName, Request and ResponseType in their constructors; SetCallback
 * must come before any response, and IsComEnd needs CreateComParam to have run first.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Galvitia;

public class INetComHandle
{
    public const int RETRYE_COUNT = 3;

    /// <summary> コールバック用 </summary>
    public delegate void ResponseCallbak( INetComHandle presponse );

    protected string                ApiName;
    protected bool                  Request;
    protected MeigewwwParam         WWWParam;
    protected ResponseCallbak       m_CallBack;

    protected Type                  ResponseType;
    protected object                ResponseObject;

    protected int                   m_RertyNum;
    protected ResponseCommon.DialogType m_RetryType = ResponseCommon.DialogType.Retry;

    /// <summary>
    /// 結果を受け取るデリゲートを初期化
    /// </summary>
    public void SetCallback ( ResponseCallbak pcallend )
    {
        m_CallBack = pcallend;
    }

    /// <summary>
    /// サーバーとかに通信を行います
    /// </summary>
    public void CreateComParam ( )
    {
        m_RertyNum = RETRYE_COUNT;
        WWWParam = new MeigewwwParam ( );
        if ( Request )
        {
            WWWParam.Init ( ApiName , MeigewwwParam.eRequestMethod.Post , CommonCallback );
        } else
        {
            WWWParam.Init ( ApiName , MeigewwwParam.eRequestMethod.Get , CommonCallback );
        }

        // 公開フィールドをReflectionでパラメータに追加する
        Type	ptype	=	GetType ();
        var methodInfos = ptype.GetFields ();
        foreach(var methodInfo in methodInfos)
        {
            WWWParam.Add ( methodInfo.Name , methodInfo.GetValue ( this ) );
        }

        NetworkQueueManager.Request ( WWWParam );
    }

    /// <summary> 送信が完了した時呼ばれる </summary>
    public void CommonCallback ( MeigewwwParam pparam )
    {
        // Each call spends one of the three tries set in CreateComParam. The first two responses
        // (count 2, then 1) use m_RetryType as the dialog kind, and the third (count 0) uses the
        // Title kind.
        m_RertyNum--;
        CommonResponseTypes.CommonResponse flg;
        if ( m_RertyNum > 0 )
        {
            flg = ResponseCommon.Func<CommonResponseTypes.CommonResponse> ( pparam , m_RetryType );
        } else
        {
            flg = ResponseCommon.Func<CommonResponseTypes.CommonResponse> ( pparam , ResponseCommon.DialogType.Title );
        }

        // A null result or any code other than SUCCESS leaves ResponseObject and the callback
        // untouched.
        if ( flg != null && flg.GetResult() == WWWTypes.ResultCode.SUCCESS )
        {
            string	responsejson = pparam.GetResponseJson ();
            ResponseObject = JsonConvert.DeserializeObject ( responsejson , ResponseType );
            m_CallBack.Invoke ( this );
        }
    }

    /// <summary> 送信が終わったか確認 </summary>
    public bool IsComEnd ( )
    {
        return WWWParam.GetStatus() == MeigewwwParam.eStatus.Done;
    }

    /// <summary> 結果を返却。   返却前に型を変更しておかないとダメ(微妙)  </summary>
    public object GetResponse ( )
    {
        return ResponseObject;
    }

    /// <summary> サーバへリクエストしないとき用 レスポンスをでっち上げる </summary>
    public void SetDummyResponse ( )
    {
        // The as cast yields null when ResponseType does not derive from CommonResponse.
        ResponseObject = Activator.CreateInstance( ResponseType ) as CommonResponseTypes.CommonResponse;
    }

    /// <summary> CallBackを強制的に呼び出す </summary>
    public void DummyToCallBack ( )
    {
        m_CallBack.Invoke ( this );
    }
}
