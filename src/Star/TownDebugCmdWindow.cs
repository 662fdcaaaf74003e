/*
 * Implements the town debug command window. OpenCheck asks the resource manager to load the window
 * prefab. The load callback instantiates the prefab and attaches this component. Start wires each
 * button found by name (room unlock, town reset, area open, time advance, mission rebuild) and a
 * time-speed dropdown. Update runs the inherited drag logic, applies a pending position reset and
 * refreshes the clock label. The loaded handle is kept in a static field so a repeat open skips
 * loading, and OnDestroy unloads it and clears the field so the next OpenCheck loads again.
 */
using UnityEngine;
using System;
using MsgPack;
using MsgPack.Serialization;
using UnityEngine.EventSystems;
using Galvitia;
using Star;

using UnityEngine.UI;

namespace Star {
public class TownDebugCmdWindow : Star.DebugWindowBase {
  //----------------------------------------------------------------
  //格納ハンドラ
  static GalvitiaResource.Handler ms_Handle;
  /// <summary>
  /// Static so that OpenCheck, which has no instance, can ask the live window to recenter. Update
  /// consumes the flag once.
  /// </summary>
  static bool ms_ResetPos;
  
  //----------------------------------------------------------------
  //スクリプトによる計算時間キャッチしたか？
  private bool m_TimeStep;
  
  //----------------------------------------------------------------
  //時間表示ラベル
  private Text m_TimeUp;

  //----------------------------------------------------------------
  //ウインドウを開く
  public static void OpenCheck()
  {
    //まだウインドウがないかな？
    if(ms_Handle==null)
    {
      //リソース読み込み指示
      GalvitiaResourceManager.LoadHandler( "Prefab/UI/TownDebugCmdWindow.muast", CallbackWindowMake, GalvitiaResource.Option.ResourceKeep );
    }
    // The flag is set on every call, so reopening while the window exists recenters it. If the
    // prefab is still loading, the flag waits for the new window's first Update.
    ms_ResetPos = true;
  }

  //----------------------------------------------------------------
  //リソース読み込み完了コールバック
  static void CallbackWindowMake( GalvitiaResource.Handler phandle )
  {
    // Storing the handle is what makes later OpenCheck calls skip loading.
    ms_Handle = phandle;

    //Component追加のためのひな形のインスタンス生成
    GameObject source = phandle.GetAsset<GameObject>();
    GameObject obj = (GameObject)GameObject.Instantiate(source);
    // The component is added to the instantiated copy, so Start, and with it WindowSetUp, runs on
    // this new object.
    obj.AddComponent<TownDebugCmdWindow>();
  }

  void Start()
  {
    //ドラッグ系の準備
    WindowSetUp();

    //ボタン系処理の登録
    Button pbutton = FindHrcObject(transform,"RoomButton", typeof(Button))as Button;
    if(pbutton!=null)
    {
      pbutton.onClick.AddListener(CallbackRoomMake);

      // The room unlock button stays clickable only while the current user has no sub room.
      if(UserRoomUtil.IsHaveSubRoom(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.ID))
      {
        pbutton.interactable = false;
      }
    }

    pbutton = FindHrcObject(transform,"TownInit", typeof(Button))as Button;
    if(pbutton!=null)
    {
      pbutton.onClick.AddListener(CallbackTownClear);
    }

    pbutton = FindHrcObject(transform,"AreaOpen", typeof(Button))as Button;
    if(pbutton!=null)
    {
      pbutton.onClick.AddListener(CallbackAreaOpen);

      Text ptext = FindHrcObject(transform,"AreaOpen/GameObject", typeof(Text))as Text;
      if(ptext!=null)
      {
        // The label shows the next level, because Level+1 is added as an int before the string is
        // appended. For example, Level 2 gives "3章 仮開放".
        ptext.text = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.Level+1+"章 仮開放";     //これで商店街や畑以外を開放できる。
      }
    }

    pbutton = FindHrcObject(transform,"TimeUp", typeof(Button))as Button;
    if(pbutton!=null)
    {
      pbutton.onClick.AddListener(CallbackTimeUp);
    }

    //.ミッションの再構築をします
    pbutton = FindHrcObject(transform,"MissionRebuild", typeof(Button))as Button;
    if(pbutton!=null)
    {
      pbutton.onClick.AddListener(CallbackMissionRebuild);
    }

    // If schedule debug mode is already on, the window starts in the stepping state and shows the
    // clock label at once. Otherwise m_TimeUp stays null until TimeUp is pressed, and Update skips
    // the label.
    if(ScheduleTimeUtil.m_DebugSetUp)
    {
      //時間更新が可能です
      m_TimeStep = true;

      //イベント更新時間
      m_TimeUp = FindHrcObject(transform, "TimeUp/GameObject",typeof(Text)) as Text;
    }

    //ドロップダウン
    Dropdown pdrop = FindHrcObject(transform, "Dropdown",typeof(Dropdown)) as Dropdown;

    if(pdrop!=null)
    {
      pdrop.onValueChanged.AddListener( OnTimeValueChanged );

      // The options are rebuilt in code. Their indices 0 to 4 are decoded by the switch in
      // OnTimeValueChanged, so the order here must match that switch.
      pdrop.options.Clear();

      pdrop.options.Add( new Dropdown.OptionData("x1") );
      pdrop.options.Add( new Dropdown.OptionData("x60") );
      pdrop.options.Add( new Dropdown.OptionData("x600") );
      pdrop.options.Add( new Dropdown.OptionData("x3600") );
      pdrop.options.Add( new Dropdown.OptionData("x7200") );
      

      // The dropdown stays hidden until CallbackTimeUp turns debug time on and shows it.
      if(ScheduleTimeUtil.m_DebugSetUp==false)
      {
        pdrop.gameObject.SetActive(false);
      }
    }
  }

  //----------------------------------------------------------------
  //更新
  void Update()
  {
    //ウインドウ基本更新
    WindowUpdata();

    // The reset runs after WindowUpdata, so a pending reset overrides any drag movement in the
    // same frame.
    if(ms_ResetPos)
    {
      ResetWindowPos();
      ms_ResetPos = false;
    }

    //時間更新中
    if(m_TimeUp!=null)
    {
      DateTime dato = ScheduleTimeUtil.GetManageUnixTime();
      // Debug mode shows hours, minutes and seconds, and normal mode shows only the hour. For
      // example, 9:05:03 is shown as "09時 05分 03秒" in debug mode and "9時" otherwise.
      if(ScheduleTimeUtil.m_DebugSetUp)
      {
        m_TimeUp.text = string.Format("{0:00}時 {1:00}分 {2:00}秒",
                                                dato.Hour,
                                                dato.Minute,
                                                dato.Second);
      }
      else
      {
        m_TimeUp.text = string.Format("{0}時",
                                        dato.Hour);
      }
    }
  }

  //特殊処理
  
  //----------------------------------------------------------------
  //ボタンを押した
  public void CallbackRoomMake()
  {
    RoomComUnlockDefault tct = new RoomComUnlockDefault(1);
    tct.PlaySend();
  }

  //----------------------------------------------------------------
  //タウン初期化
  public void CallbackTownClear()
  {
    TownComAllDelete tct = new TownComAllDelete();
    tct.PlaySend();
  }
  
  //----------------------------------------------------------------
  //エリア開放
  public void CallbackAreaOpen()
  {
    // Level is raised locally and clamped to 10, so further presses at 10 leave it at 10 and the
    // label stays at "11章".
    SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.Level++; //これで商店街や畑以外を開放できる。
    if(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.Level >= 10)
    {
      SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.Level = 10;    //データ上ここまでしか生成できない。
    }

    Text ptext = FindHrcObject(transform,"AreaOpen/GameObject", typeof(Text))as Text;
    if(ptext!=null)
    {
      ptext.text = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.Level+1+"章 仮開放";     //これで商店街や畑以外を開放できる。
    }

    // The debug setup command is sent, and the buildings are then rebuilt locally without waiting
    // for any reply.
    TownComDebugSetUp tct = new TownComDebugSetUp(0);
    tct.PlaySend();    

    //サーバはどうでもいいので、ここで建物の再配置。
    GameObject pobj = GameObject.Find("TownBuilder");
    // If no object named TownBuilder is found, or it lacks the component, the local rebuild is
    // skipped.
    if(pobj!=null)
    {
      TownBuilder ptown = pobj.GetComponent<TownBuilder>();
      if(ptown!=null)
      {
        ptown.ResetBuildPoint();
      }
    }
  }

  //----------------------------------------------------------------
  //時間を進める
  public void CallbackTimeUp()
  {
    //手動で時間制御に干渉しても、元の時間取得には影響が出ません
    //UnityEditor上でのデバッグコマンドでのみ、時刻操作してください
    m_TimeUp = FindHrcObject(transform, "TimeUp/GameObject",typeof(Text)) as Text;
    
    // The first press enables debug time, adds one step of time, marks the window as stepping and
    // shows the speed dropdown. Later presses only add the same step. m_TimeUp is looked up on
    // every press, so Update starts refreshing the label from then on.
    if(m_TimeStep==false)
    {
      //手動で時間を進める
      ScheduleTimeUtil.SetDebugMode(true);
      ScheduleTimeUtil.SetDebugAddTime(0, 1, 0);

      //これから進められます
      m_TimeStep = true;

      Dropdown pdrop = FindHrcObject(transform, "Dropdown",typeof(Dropdown)) as Dropdown;
      

      if(pdrop!=null)
      {
        pdrop.gameObject.SetActive(true);
      }
    }
    else
    {
      //手動で時間を進める
      //何回押しても、1分しか進まないです
      ScheduleTimeUtil.SetDebugAddTime(0, 1, 0);
    }
  }

  //----------------------------------------------------------------
  //ミッション再構築
  public void CallbackMissionRebuild()
  {
    MissionManager.RebuildMissionList();
  }

  //----------------------------------------------------------------
  //時間のスピードを変更しました
  public void OnTimeValueChanged( int fresult )
  {
    // Each index maps to the multiplier in its option label; for example, index 3 ("x3600") sets
    // 3600.0f. Indices outside 0 to 4 leave the speed unchanged.
    switch(fresult)
    {
      case 0:
        ScheduleTimeUtil.SetDebugSpeed(1.0f);
        break;
      case 1:
        ScheduleTimeUtil.SetDebugSpeed(60.0f);
        break;
      case 2:
        ScheduleTimeUtil.SetDebugSpeed(600.0f);
        break;
      case 3:
        ScheduleTimeUtil.SetDebugSpeed(3600.0f);
        break;
      case 4:
        ScheduleTimeUtil.SetDebugSpeed(7200.0f);
        break;
    }
  }

  //リソース関係のコールバック
  private void OnDestroy()
  {
    //----------------------------------------------------------------
    //リソース解放
    if(ms_Handle!=null)
    {
      //Meige終了していないか？
      if(GalvitiaResourceManager.Instance!=null)
      {
        // The handle is unloaded only while the resource manager instance still exists. ms_Handle
        // is cleared either way, so the next OpenCheck loads the prefab again.
        GalvitiaResourceManager.UnloadHandler(ms_Handle, false);
      }
      ms_Handle = null;
    }
  }
}

}
