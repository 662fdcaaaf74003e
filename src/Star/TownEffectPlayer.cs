/*
 * Runs one effect instance. The manager creates the object and stores its resource slot. Once the
 * asset is loaded, the manager calls SetUpObject, which instantiates it as a child and computes
 * how long it plays. The duration is the longest particle system duration plus its maximum start
 * lifetime, or the anim clip length in seconds if a clip holder is present and that is longer.
 * Update counts time only after setup and clears m_Active when the duration is reached; the
 * manager polls this to destroy the object and release its resource.
 */
using UnityEngine;

namespace Star {
//================================================================
///<summary>
///バトルエフェクトの再生コンテナ
///エフェクトをUnityのシーンへ、
///インスタンス生成して表示するため
///毎フレームごとにコンポーネントを動作制御させる
///</summary>
//================================================================

public class TownEffectPlayer : MonoBehaviour
{

  //----------------------------------------------------------------
  /// <summary>
  ///アクティブ状態（false=役目を終えた状態）
  ///</summary>
  public bool m_Active;

  ///<summary>
  ///リソース番号
  ///</summary>
  public int m_ResourceNo;

  ///<summary>
  ///レイヤーNo
  ///</summary>
  public int m_LayerNo;

  ///<summary>
  ///再生時間
  ///</summary>
  public float m_PlayTime;
  
  ///<summary>
  ///再生しきる時間
  ///</summary>
  public float m_MaxTime;

  ///<summary>
  ///MSBコントローラー
  ///</summary>
  protected GalvitiaAnimCtrl m_GalvitiaAnimCtrl;

  ///<summary>
  ///エフェクト本体リソース
  ///</summary>
  public GameObject m_EffectNode;

  //----------------------------------------------------------------
  /// <summary>
  //起動直後
  /// </summary>
  void Awake()
  {
    // The player is active from creation, so a player still waiting for its asset is not collected
    // by the manager.
    m_Active = true;
  }
  
  //----------------------------------------------------------------
  /// <summary>
  //アクティブか？
  /// </summary>
  public bool IsActive()
  {
    return m_Active;
  }
  
  //----------------------------------------------------------------
  /// <summary>
  //リソースを設定
  /// </summary>
  public void SetResourceNo( int fresno )
  {
    m_ResourceNo = fresno;
  }

  //----------------------------------------------------------------
  /// <summary>
  //リソースを取得
  /// </summary>
  public int GetResourceNo()
  {
    return m_ResourceNo;
  }

  //----------------------------------------------------------------
  /// <summary>
  //作成
  /// </summary>
  public void SetUpObject( Object psetup )
  {
    //インスタンス生成
    //アタッチ
    m_EffectNode = GameObject.Instantiate(psetup) as GameObject;

    // With worldPositionStays false, the prefab keeps its own local transform relative to this
    // player.
    m_EffectNode.transform.SetParent( transform, false );
            
    //パーティクルを取得
    int ii;
    float tstep;
    // Every particle system under the instance counts, including inactive children, which
    // GetComponentsInChildren skips by default.
    ParticleSystem[] pcomplist = m_EffectNode.GetComponentsInChildren<ParticleSystem>();
    for( ii=0; ii<pcomplist.Length; ii++ )
    {
      //パーティクルの動作時間ってどういうことだ？
      tstep = pcomplist[ii].main.duration + pcomplist[ii].main.startLifetime.constantMax;

      // Each system contributes its duration plus its maximum start lifetime; for example, 2 plus
      // 1.5 gives 3.5. The largest value over all systems is kept.
      if(m_MaxTime<tstep)
      {
        m_MaxTime = tstep;
      }
    }

    //MSB生成
    GalvitiaAnimClipHolder tmahold =  m_EffectNode.GetComponentInChildren<GalvitiaAnimClipHolder>();

    // When a clip holder exists, a controller is created and the clip is added with the handler
    // found under the instance. The clip "event_001" is played once from time 0 and evaluated at 0
    // at once.
    if(tmahold!=null)
    {
      //ハンドラあるのかな
      MsbHandler tmshdr = m_EffectNode.GetComponentInChildren<MsbHandler>();

      //エフェクト作ろう
      m_GalvitiaAnimCtrl = m_EffectNode.AddComponent<GalvitiaAnimCtrl>();
      m_GalvitiaAnimCtrl.Open();
      m_GalvitiaAnimCtrl.AddClip( tmshdr, tmahold );
      m_GalvitiaAnimCtrl.Close();
      m_GalvitiaAnimCtrl.Play( "event_001",0.0f,WrapMode.Once);
      m_GalvitiaAnimCtrl.UpdateAnimation(0);

      //MSBの再生時間でボツ
      if(m_MaxTime < tmahold.m_GalvitiaAnimClip.m_AnimTimeBySec)
      {
        // The effect runs until the longer of the particle time and the clip length.
        m_MaxTime = tmahold.m_GalvitiaAnimClip.m_AnimTimeBySec;
      }
    }


    //パーティクルのレイヤーセット
    SetUpRenderLayer();
  }

  //----------------------------------------------------------------
  /// <summary>
  //TRSを設定
  /// </summary>
  public void SetTrs( Vector3 fpos, Quaternion frot, Vector3 fscl, int flayer )
  {
    // Multiplying by (0,1,0,0) turns the effect 180 degrees about its local Y axis on top of the
    // given rotation.
    frot = frot*new Quaternion(0,1,0,0);

    //TRSを操ります
    transform.position   = fpos;
    transform.rotation   = frot;
    transform.localScale = fscl;
    
    //レイヤーNo
    m_LayerNo = flayer;
    // Before setup there are no child renderers to update, and SetUpObject applies m_LayerNo
    // itself after instantiating.
    if(m_EffectNode!=null)
    {
      SetUpRenderLayer();
    }
  }

  //----------------------------------------------------------------
  /// <summary>
  //レイヤーを設定する
  /// </summary>
  public void SetUpRenderLayer()
  {
    // Every renderer under this node, standard and Galvitia, gets the same sortingOrder.
    Renderer[] pcomplist = GetComponentsInChildren<Renderer>();
    // Unity renderers get sortingOrder directly. Galvitia emitters get the same value through
    // SetSortingOrder below.
    for( int jj=0; jj<pcomplist.Length; jj++ )
    {
      //通常レンダラーの描画レイヤーをセットする
      pcomplist[jj].sortingOrder = m_LayerNo;
    }

    //MSBレンダラーのレイヤーをセットする
    Galvitia.GalvitiaParticleEmitter[] mpcomplist = GetComponentsInChildren<Galvitia.GalvitiaParticleEmitter>();
    for ( int jj = 0; jj < mpcomplist.Length; jj++)
    {
      //MSBレンダラーの描画レイヤーをセットする
      mpcomplist[jj].SetSortingOrder(m_LayerNo);
    }
  }
    
  //----------------------------------------------------------------
  //更新
  void Update()
  {
    // Time advances only after setup, so a player waiting for its asset never expires.
    if(m_EffectNode!=null)
    {
      //時間進行
      m_PlayTime+= Time.deltaTime;

      // Only the flag is cleared here. The objects and particles stay until the manager destroys
      // the player in its next Update.
      if(m_PlayTime>=m_MaxTime)
      {
        //パーティクルストップ
        //出しっぱなしは日常だから。
        m_Active = false;

        //MSB再生終了
        m_GalvitiaAnimCtrl = null;
      }
    }
  }
}

}
