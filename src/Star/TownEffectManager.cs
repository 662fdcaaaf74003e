/*
 * Pools town effects. CreateEffect makes a player object and looks up, or registers, a
 * reference-counted resource slot for the effect number. It then sets the player up at once if the
 * asset is loaded, or parks the player in a wait list. Loads run one at a time through a queue of
 * slot numbers. m_ResUp goes 0 idle, 1 loading, 2 loaded, and Update takes the finished asset,
 * activates its slot and starts the next queued load. Update also sets up waiting players whose
 * slot became active, and destroys finished players while releasing their resources. SetEffectList
 * must complete first, since loads look up file names in m_EffList by effect number.
 */
using UnityEngine;

namespace Star {
//================================================================
///<summary>
///タウンエフェクト管理マネージャー
///タウンエフェクト新規作成から
///リソースのハンドリングも一括
///</summary>
//================================================================

public class TownEffectManager : MonoBehaviour
{
  //起動エフェクト(エフェクトリストの番号)
  public enum eBootEffect
  {
    /// <summary>
    /// These values are indices into the effect list. CreateEffect takes a plain int, so callers
    /// also pass other indices, such as 4 and 5 from TownTouchEffect.
    /// </summary>
    KRR00,
    UNION,
  }

  //----------------------------------------------------------------
  //インスタンス
  static TownEffectManager ms_Inst;

  //----------------------------------------------------------------
  //リソーステーブル
  private TownEffectManager.EffectResource[] m_ResTable;
  //格納上限数
  private int m_ResMax;

  //----------------------------------------------------------------
  //プレイヤー
  private TownEffectPlayer[] m_Player;
  //個数
  private int m_PlayerNum;
  //格納可能上限数
  private int m_PlayerMax;

  //----------------------------------------------------------------
  //未ロードのリソース
  private int[] m_WaitResTable;
  //個数
  private int m_WaitResNum;
  //格納可能上限数
  private int m_WaitResMax;

  //----------------------------------------------------------------
  //ハンドルの状態
  ///0=アイドル、1=ハンドル作成、2=リソース取得
  private byte m_ResUp;

  //----------------------------------------------------------------
  //Waitのプレイヤー（リソースロード遅延）
  private TownEffectPlayer[] m_WaitPlayerTable;
  //個数
  private int m_WaitPlayerNum;
  //格納可能上限数
  private int m_WaitPlayerMax;

  //----------------------------------------------------------------
  //データ
  private TownEffectManager.EffectDataSet[] m_EffList;

  //----------------------------------------------------------------
  /// <summary>
  //ハンドル
  /// </summary>
  private Galvitia.GalvitiaResource.Handler m_BaseHandle;

  //----------------------------------------------------------------
  /// <summary>
  //生成
  /// </summary>
  //----------------------------------------------------------------
  public static TownEffectManager CreateEffectManager( GameObject plink )
  {
    // Awake runs inside AddComponent, so ms_Inst already points at the new manager when this
    // returns.
    return plink.AddComponent<TownEffectManager>();
  }

  //----------------------------------------------------------------
  /// <summary>
  //削除
  /// </summary>
  //----------------------------------------------------------------
  public static void ReleaseEffectManager( TownEffectManager pmng )
  {
    //外部参照だけ削除
    ms_Inst = null;
    
    //自分自体はオブジェクトが削除されるので不要
  }

  //----------------------------------------------------------------
  /// <summary>
  //エフェクト発動、ここから始めてくれ
  /// </summary>
  //----------------------------------------------------------------
  public static TownEffectPlayer CreateEffect(int feffectno)
  {
    // Depends on ms_Inst being set, which holds between Awake and ReleaseEffectManager.
    return ms_Inst.CreateEffectNode(feffectno);
  }
  
  //----------------------------------------------------------------
  /// <summary>
  //生成直後
  /// </summary>
  //----------------------------------------------------------------
  void Awake()
  {
    // The most recently created manager becomes the target of the static calls.
    ms_Inst = this;

    // Starting capacities are 10 resource slots, 10 players, 5 queued loads and 5 waiting players.
    // When a table is full it is copied into a larger one, 10 larger for players and 5 larger for
    // the other three.
    m_ResTable = new EffectResource[10];
    m_ResMax = 10;

    //プレイヤーの初期作成
    m_Player = new TownEffectPlayer[10];
    m_PlayerMax = 10;
    m_PlayerNum = 0;
    

    //ロード待ち
    m_WaitResTable = new int[5];
    m_WaitResMax = 5;
    m_WaitResNum = 0;

    //----------------------------------------------------------------
    //Waitのプレイヤー（リソースロード遅延）
    m_WaitPlayerTable = new TownEffectPlayer[5];
    m_WaitPlayerNum = 0;
    m_WaitPlayerMax = 5;
  }

  //----------------------------------------------------------------
  /// <summary>
  //組み込むファイル名
  /// </summary>
  //----------------------------------------------------------------
  public void SetEffectList( string pfilename )
  {
    //ヘッダのまとめて読み込みです
    m_BaseHandle = ObjectResourceManager.CreateHandle(pfilename, CallbackHandle);
  }
  /// <summary>
  /// Copies the file names and sizes from the prefab's TownEffectDataBase into m_EffList, dropping
  /// the access key. It then releases the handle so the prefab is not kept loaded. The copy is
  /// written through ms_Inst rather than this.
  /// </summary>
  void CallbackHandle( Galvitia.GalvitiaResource.Handler phandle )
  {
    m_BaseHandle = phandle;

    // A handle that has not finished is not read or released here.
    if(m_BaseHandle.IsDone)
    {
      //データベースからファイルリストを取得する

      GameObject pobj = m_BaseHandle.GetAsset<GameObject>();

      if(pobj!=null)
      {
        TownEffectDataBase module = pobj.GetComponent<TownEffectDataBase>();

        if(module!=null)
        {
          //マネージャーに持っていく
          ms_Inst.m_EffList = new TownEffectManager.EffectDataSet[module.m_List.Length];

          for(int ii=0; ii<module.m_List.Length; ii++ )
          {
            ms_Inst.m_EffList[ii].m_FileName = module.m_List[ii].m_FileName;
            ms_Inst.m_EffList[ii].m_Size = module.m_List[ii].m_Size;
          }
        }
      }

      //アンロード
      ObjectResourceManager.ReleaseHandle(m_BaseHandle);
      m_BaseHandle = null;
    }

  }

  //----------------------------------------------------------------
  /// <summary>
  //エフェクトリソース
  /// </summary>
  //----------------------------------------------------------------
  public class EffectResource
  {
    //実行中のエフェクト番号
    public int m_EffectNo;

    //格納エフェクトオブジェクト
    public Object m_Object;

    //利用しているプレイヤーの個数
    public int m_UseNum;

    //アクティブ状態
    public bool m_Active;

    //ロード終了（Handleは終了時破棄）
    public bool m_ReadWait;
    public Galvitia.GalvitiaResource.Handler m_Handle;
  };

  //----------------------------------------------------------------
  //エフェクトコンテナ
  public struct EffectDataSet
  {    
    ///<summary>
    ///ファイル名
    ///空白時はエラー
    ///</summary>  
    public string m_FileName;

    ///<summary>
    ///ファイルサイズ
    ///</summary>  
    public float m_Size;
  };


  //----------------------------------------------------------------
  //更新
  void Update()
  {
    int ii, jj;

    //リソースロード合致？
    if( m_ResUp!=0 && m_ResUp>=2 )
    {
      //ロード終了した
      int tno = m_WaitResTable[0];

      //リソース取得
      m_ResTable[tno].m_Object = m_ResTable[tno].m_Handle.GetAsset<Object>();
      // Activating the slot lets the waiting-player pass below, in the same Update, set up every
      // player using this slot.
      m_ResTable[tno].m_ReadWait = false;
      m_ResTable[tno].m_Active = true;      //有効化
      m_ResUp = 0;

      //カウンター
      for( ii=1; ii<m_WaitResNum; ++ii )
      {
        // The queue shifts left by one. For example, [3,7,2] becomes [7,2] with m_WaitResNum 2,
        // and slot 7 starts loading next.
        m_WaitResTable[ii-1] = m_WaitResTable[ii];
      }
      m_WaitResNum--;
      
      if(m_WaitResNum!=0)
      {
        //次の待ちをロードする
        StartResLoad( m_WaitResTable[0] );
      }
    }

    //------------------------------------------------
    //待ちエフェクト
    if(m_WaitPlayerNum!=0)
    {
      //コアエフェクトを有効化できるかな？
      bool fsort = false;

      //検索
      for( ii=0; ii<m_WaitPlayerNum; ++ii )
      {
        //エフェクト完成は？
        if(m_ResTable[m_WaitPlayerTable[ii].GetResourceNo()].m_Active)
        {
          //コアエフェクト作成
          m_WaitPlayerTable[ii].SetUpObject( m_ResTable[m_WaitPlayerTable[ii].GetResourceNo()].m_Object );
          // A null entry marks a player as handed its asset. The compaction below then removes it.
          m_WaitPlayerTable[ii] = null;     //現在作成中リストからは外れてくれ

          fsort = true;
        }
      }

      if(fsort)
      {
        //ソート
        ii = 0;
        // The nulls are compacted in place, keeping order. For example, [A,null,B,null] with a
        // count of 4 becomes [A,B] with a count of 2. ii is not advanced after a removal, because
        // the next entry has just moved into that index.
        while( ii<m_WaitPlayerNum )
        {
          if(m_WaitPlayerTable[ii]==null)
          {
            for( jj=ii+1; jj<m_WaitPlayerNum; ++jj )
            {
              m_WaitPlayerTable[jj-1] = m_WaitPlayerTable[jj];
            }
            m_WaitPlayerNum--;
            m_WaitPlayerTable[m_WaitPlayerNum] = null;
          }
          else
          {
            ++ii;
          }
        }
      }
    }

    //------------------------------------------------
    //再生処理
    bool fsort2 = false;

    // A player reports inactive once its play time passes its duration. Its object is destroyed
    // and its slot's use count drops, possibly freeing the resource.
    for( ii=0; ii<m_PlayerNum; ++ii )
    {
      //アクティブ状態をチェック
      if(!m_Player[ii].IsActive())
      {
        //エフェクトを分解
        Destroy(m_Player[ii].gameObject);
        
        //これを消したら、リソースもいるかどうか調べる
        ReleaseEffRes( m_Player[ii].GetResourceNo() );

        //処理終了
        m_Player[ii] = null;

        //入れ物はなくなった
        fsort2 = true;
      }
    }

    if(fsort2)
    {
      //ソート
      ii = 0;
      // Same order-keeping compaction as for the wait list.
      while( ii<m_PlayerNum )
      {
        if(m_Player[ii]==null)
        {
          for( jj=ii+1; jj<m_PlayerNum; ++jj )
          {
            m_Player[jj-1] = m_Player[jj];
          }
          m_PlayerNum--;
          m_Player[m_PlayerNum] = null;
        }
        else
        {
          ++ii;
        }
      }
    }
  }

  //----------------------------------------------------------------
  /// <summary>
  //エフェクトコンテナを生成
  /// </summary>
  //----------------------------------------------------------------
  private TownEffectPlayer CreateEffectNode(int feffectno)
  {
    // The object name uses the current player count, so names can repeat once earlier players have
    // been removed.
    TownEffectPlayer tpfx;

    //変数定義、構造メモリ領域の確保
    GameObject pobj = new GameObject( "eff_"+m_PlayerNum );

    //エフェクトコンポーネント生成、実行ハンドル
    tpfx = pobj.AddComponent<TownEffectPlayer>();

    //メモリ格納
    int ii;

    //エフェクト領域を作る
    if(m_PlayerNum>=m_PlayerMax)
    {
      // When full, the player table is copied into one 10 entries larger before the new player is
      // stored.
      TownEffectPlayer[] tpadd = new TownEffectPlayer[m_PlayerMax+10];

      for( ii=0; ii<m_PlayerMax; ii++ )
      {
        tpadd[ii] = m_Player[ii];
      }
      m_Player    = null;
      m_Player    = tpadd;
      m_PlayerMax = m_PlayerMax+10;
    }

    //生成
    m_Player[m_PlayerNum] = tpfx;
    m_PlayerNum++;

    //フレームテーブル取得と読み込み指示（出来てない場合）
    int fresno = CreateEffectResource(feffectno);
    // The slot number is kept on the player so that Update can check readiness and release the
    // slot later.
    tpfx.SetResourceNo(fresno);

    // If the slot's asset is already loaded, the player is set up immediately and never enters the
    // wait list.
    if(m_ResTable[fresno].m_Active)
    {
      //即反映可能
      tpfx.SetUpObject( m_ResTable[fresno].m_Object );
    }
    else
    {
      //先に読みを掛けてくれ
      CheckResLoad(fresno);

      //待ちが必要
      if(m_WaitPlayerNum>=m_WaitPlayerMax)
      {
        // When full, the wait table is copied into one 5 entries larger.
        TownEffectPlayer[] tpadd = new TownEffectPlayer[m_WaitPlayerMax+5];

        for( ii=0; ii<m_WaitPlayerMax; ii++ )
        {
          tpadd[ii] = m_WaitPlayerTable[ii];
        }
        m_WaitPlayerTable = null;
        m_WaitPlayerTable = tpadd;
        m_WaitPlayerMax = m_WaitPlayerMax+5;
      }

      // The player stays here until Update finds its slot active.
      m_WaitPlayerTable[m_WaitPlayerNum] = tpfx;

      m_WaitPlayerNum++;
    }

    //メモリ領域およびコンポーネント取得
    return tpfx;
  }

  //----------------------------------------------------------------
  //エフェクトリソースを取得
  private int CreateEffectResource( int feffno )
  {
    //テーブルから入っているかチェック
    for( int ii=0; ii<m_ResMax; ii++ )
    {
      //きのフレーム管理に入っている？
      if(m_ResTable[ii]!=null && m_ResTable[ii].m_EffectNo==feffno)
      {
        //使用カウンタ+1
        m_ResTable[ii].m_UseNum++;
        //あったぉ
        return ii;
      }
    }

    //エントリーかけてあげて、リソース読み込み
    return EntryResource( feffno );
  }

  //----------------------------------------------------------------
  //リソースを登録して読み込み指示
  private int EntryResource( int feffno )
  {
    int ii;

    //未登録を先に探しておく
    int fentno = -1;
    // The first empty slot is reused, including slots emptied by ReleaseEffRes.
    for( ii=0; ii<m_ResMax; ii++ )
    {
      if(m_ResTable[ii]==null)
      {
        fentno = ii;
        break;
      }
    }

    // With no empty slot, the table grows by 5 and the first new index is used. For example, a
    // full table of 10 becomes 15, and the new entry goes at index 10.
    if(fentno<0)
    {
      //配列数が足りない
      EffectResource[] newtable = new EffectResource[m_ResMax+5];

      for( ii=0; ii<m_ResMax; ii++ )
      {
        newtable[ii] = m_ResTable[ii];
      }
      m_ResTable = null;
      m_ResTable = newtable;

      //これで空き領域ができたよ
      fentno  = m_ResMax;
      m_ResMax += 5;
    }

    //情報生成
    m_ResTable[fentno] = new EffectResource();
    m_ResTable[fentno].m_EffectNo = feffno;
    // The use count starts at 1 for the requesting player. The slot is neither active nor loading
    // until CheckResLoad queues it.
    m_ResTable[fentno].m_UseNum   = 1;

    //読み込み指示は始まるまで未実施

    return fentno;
  }

  //----------------------------------------------------------------
  //リソースの解放
  private void ReleaseEffRes( int fresno )
  {
    //アクティブ状態をチェック
    m_ResTable[fresno].m_UseNum--;
    // At zero uses the asset reference is dropped, the handle is released and the slot becomes
    // null. A later request for the same effect then registers and loads it again.
    if(m_ResTable[fresno].m_UseNum<=0)
    {
      //データを消したい
      m_ResTable[fresno].m_Active = false;
      m_ResTable[fresno].m_Object = null;

      if(m_ResTable[fresno].m_Handle!=null)
      {
        ObjectResourceManager.ReleaseHandle(m_ResTable[fresno].m_Handle);
      }

      m_ResTable[fresno] = null;
    }
  }

  //----------------------------------------------------------------
  //リソースロード指示
  private void StartResLoad( int fresno )
  {
    //ロードをかける
    m_ResUp = 1;
    // The file name comes from m_EffList by effect number. m_ResUp stays 1 until CallbackResObj
    // sets it to 2.
    m_ResTable[fresno].m_Handle = ObjectResourceManager.CreateHandle(m_EffList[m_ResTable[fresno].m_EffectNo].m_FileName, CallbackResObj);
  }

  //----------------------------------------------------------------
  //リソースロードキック
  private void CheckResLoad( int fresno )
  {
    // m_ReadWait keeps a slot from being queued twice. It is set whether the load starts now or
    // later, and Update clears it when the asset arrives.
    if(!m_ResTable[fresno].m_ReadWait)
    {
      // When idle, this slot becomes the queue head and starts loading now. When busy, it is
      // appended, and Update starts it after the loads ahead of it.
      if(m_ResUp==0)
      {
        //ロード開始
        m_ResTable[fresno].m_ReadWait = true;

        //ロード待ちに登録
        m_WaitResTable[m_WaitResNum] = fresno;
        m_WaitResNum++;

        //読み込み指示
        StartResLoad(fresno);
      }
      else
      {
        //ロード待ち
        m_ResTable[fresno].m_ReadWait = true;

        //待ちが必要
        if(m_WaitResNum>=m_WaitResMax)
        {
          // When full, the load queue is copied into one 5 entries larger.
          int[] tpadd = new int[m_WaitResMax+5];

          for( int ii=0; ii<m_WaitResMax; ii++ )
          {
            tpadd[ii] = m_WaitResTable[ii];
          }
          m_WaitResTable = null;
          m_WaitResTable = tpadd;

          m_WaitResMax = m_WaitResMax+5;
        }

        m_WaitResTable[m_WaitResNum] = fresno;
        m_WaitResNum++;
      }
    }
  }

  //----------------------------------------------------------------
  //リソースロードコールバック
  private void CallbackResObj( Galvitia.GalvitiaResource.Handler phandle)
  {
    //ロード終了
    m_ResUp = 2;
  }
}

}
