/*
 * Provides a draggable debug window base. A subclass must call WindowSetUp from its own Start.
 * WindowSetUp finds the child named BG as the movable panel, attaches an EventTrigger whose
 * PointerDown starts a drag, and wires an optional Close button to destroy the object. The
 * subclass then calls WindowUpdata every frame. While m_Step is 1, it moves the panel by the
 * change in the first touch position, scaled to a 1335x750 virtual screen, until no touch remains.
 * The static hierarchy helpers resolve slash-separated name paths depth-first and are also used by
 * DebugWindowForm.
 */
using UnityEngine;
using System;
using MsgPack;
using MsgPack.Serialization;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Star {
//================================================================
///<summary>
///デバッグコマンドウインドウのベース
///</summary>
//================================================================
public class DebugWindowBase : MonoBehaviour
{
  //----------------------------------------------------------------
  //解像度
  private const float WD = 1335.0f;
  /// <summary>
  /// WD and HI are the virtual resolution that screen coordinates are scaled into, so drag deltas
  /// are measured in the same units on any device size.
  /// </summary>
  private const float HI =  750.0f;
  
  //----------------------------------------------------------------
  //窓
  private Transform m_Window;

  //----------------------------------------------------------------
  //ステップ
  public int m_Step;

  //----------------------------------------------------------------
  //画面タッチ
  public Vector2 m_TouchPos;
  //ウインドウ座標とのズレ
  public Vector2 m_TouchOffset; 

  //MEMO: サブクラスのStartからこの関数を呼ばないと各変数は初期化されない。

  //----------------------------------------------------------------
  //ウインドウの初期計算用
  public void WindowSetUp()
  {
    //本体のpos
    m_Window = FindHrcTransform(this.transform,"BG");

    //点打ち処理
    EventTrigger trigger = this.gameObject.AddComponent<EventTrigger>();
    // A press that reaches this EventTrigger calls PushDown, which records the anchor touch and
    // switches m_Step to the dragging state.
    EventTrigger.Entry evnt_down = new EventTrigger.Entry();
    evnt_down.eventID = EventTriggerType.PointerDown;
    evnt_down.callback.AddListener( (eventData) => { this.PushDown(); } );
    trigger.triggers.Add( evnt_down );

    //閉じる
    Button pbutton = FindHrcObject(transform,"Close",typeof(Button))as Button;
    // The Close button is optional; if the prefab has no child reachable by the name Close,
    // nothing is wired and the window can only be removed from code.
    if(pbutton!=null)
    {
      pbutton.onClick.AddListener(CallbackClose);
    }
  }

  //----------------------------------------------------------------
  //ウインドウの更新
  public void WindowUpdata()
  {
    // m_Step is a two-state drag machine: 0 is idle and 1 is dragging. PushDown moves it to 1, and
    // releasing every touch returns it to 0.
    switch(m_Step)
    {
      case 0: //移動命令なし
        break;

      case 1: //移動命令あり
      {
        // The drag ends as soon as touchCount reaches zero, so GetTouch(0) is read only while at
        // least one touch exists.
        if(Input.touchCount == 0)
        {
          m_Step = 0; //移動終了
        }
        else
        {
          //カレントのタッチ座標
          Vector2 tupos = Input.GetTouch(0).position;
          //バーチャル座標へ変換
          tupos = CalcVirtualScreenPos(tupos);

          //座標を加算
          Vector2 sac = tupos - m_TouchPos;

          //カレントの位置と合成
          Vector2 wpos = m_Window.transform.localPosition;
          // The panel moves by the frame-to-frame delta. For example, a previous virtual touch of
          // (100,200) and a current one of (110,190) give a sac of (10,-10), shifting the panel
          // right 10 and down 10. Assigning the Vector2 back to localPosition sets local z to 0.
          wpos.x += sac.x;
          wpos.y += sac.y;
          m_Window.transform.localPosition = wpos;

          //タッチ位置を更新
          m_TouchPos = tupos;
        }
        break;
      }
    }
  }

  //----------------------------------------------------------------
  //ウインドウ位置を、デフォルトへ戻す
  public void ResetWindowPos()
  {
    // m_Window is assigned in WindowSetUp, so this must not run before that call.
    m_Window.transform.localPosition = Vector3.zero;
  }

  //特殊処理

  //----------------------------------------------------------------
  //閉じる、コールバック
  public void CallbackClose()
  {
    // Destroying the whole window object also runs the OnDestroy of subclasses such as
    // TownDebugCmdWindow, which unloads its resource handle.
    Destroy(gameObject);
  }

  //----------------------------------------------------------------
  //スクロールバーのハンドを押した
  private void PushDown()
  {
    // Presses during an active drag are ignored, so the anchor point is not reset in the middle of
    // a drag.
    if(m_Step == 0)
    {
      //カレントのタッチ座標
      m_TouchPos = Input.GetTouch(0).position;
      //バーチャル座標へ変換
      m_TouchPos = CalcVirtualScreenPos(m_TouchPos);

      //タッチ位置とバーの頭との"ズレ"を保存
      Vector2 tpos = m_Window.position;
      // The offset is the window's world position minus the touch in virtual coordinates.
      // WindowUpdata moves the panel by touch deltas rather than by this offset.
      tpos -= m_TouchPos;
      m_TouchOffset.x = tpos.x;
      m_TouchOffset.y = tpos.y;

      // From the next WindowUpdata call on, the panel follows the touch.
      m_Step = 1;
    }
  }

  //基本処理区

  //----------------------------------------------------------------
  //画面座標をバーチャル解像度の座標へ変換
  private Vector2 CalcVirtualScreenPos( Vector2 finput )
  {
    Vector2 tops = finput;
    
    //画面スケールで割る
    tops.x = finput.x / Screen.width  * WD;
    // Each axis is scaled independently. For example, on a 2670x1500 screen, the touch (1335,750)
    // becomes (667.5,375).
    tops.y = finput.y / Screen.height * HI;
    return tops;
  }

  /// <summary>
  /// 指定されたGameObjectの子階層にあるGameObjects内の名前を検索し、Hit条件にマッチするComponentを返す。
  /// 複数ある場合は、最初にHitしたものを返す
  /// </summary>
  /// <returns>Hit条件にマッチする、見つかったComponent. 対象がなければnull</returns>
  /// <param name="ptarget">走査の起点となったGameObject</param>
  /// <param name="findname">探す名前</param>
  /// <param name="pfindkey">探すComponentタイプ</param>
  public static object FindHrcObject( Transform ptarget, string findname, System.Type pfindkey )
  {
    // If the path resolves but the object lacks the requested component, GetComponent returns
    // null, so callers casting with "as" get null in both cases.
    Transform trans = FindHrcTransform( ptarget, findname );
    
    if(trans!=null)
    {
      //キーの入っているオブジェクトが見つかったのでキー返して終了
      return trans.gameObject.GetComponent( pfindkey );
    }

    //キーの入っているオブジェクトが見つからなかったがnullを返す
    return null;
  }

  /// <summary>
  /// 指定されたGameObjectの子階層にあるGameObjectsの名前を検索する。
  /// 複数ある場合は、最初にHitしたものを返す
  /// </summary>
  /// <returns>見つかったTransform. 対象がなければnull</returns>
  /// <param name="ptarget">走査の起点となったGameObject</param>
  /// <param name="findname">探す名前</param>
  public static Transform FindHrcTransform( Transform ptarget, string findname )
  {
    // A path such as "AreaOpen/GameObject" becomes the segments ["AreaOpen","GameObject"], and a
    // name with no slash is a one-segment path. Segments are matched in order, each at or below
    // the previous match.
    string[] list = findname.Split('/');

    //結果格納
    int findex = 0;

    // findex counts how many segments have matched so far. It starts at 0 and is passed by ref, so
    // every level of the recursion shares and advances the same count.
    Transform trans = FindKeyTransform( ptarget, list, list.Length, ref findex );
    return trans;

  }

  /// <summary>
  /// トランスフォームのツリーから、キー名を検索して、
  /// 見つかってたらそのトランスフォームを返す
  /// </summary>
  public static Transform FindKeyTransform( Transform ptarget, string[] findname, int flength, ref int findex )
  {
    // The start transform itself is compared, so the object the search begins at can match the
    // first segment.
    if(ptarget.name==findname[findex])
    {
      //徐々に一致するなら名前で再検索
      findex++;

      // Matching the last segment makes the current transform the result.
      if(findex>=flength)
      {
        return ptarget;
      }
    }

    //下位検索は継続する

    //キーの入っているオブジェクトを検索
    for(int ii=0, max=ptarget.childCount; ii<max; ++ii )
    {
      // Children are searched depth-first in index order, and the first non-null result is
      // returned. Because findex is passed by ref and never reduced, segments matched inside an
      // earlier sibling's subtree still count while later siblings are searched.
      Transform pfind = FindKeyTransform( ptarget.GetChild(ii), findname, flength, ref findex );
      if(pfind != null)
      {
        return pfind;
      }
    }

    //キーの入っているオブジェクトが見つからなかったがnullを返す
    return null;
  }
}

//================================================================
///<summary>
///デバッグコマンドウインドウのフォーム部分
///</summary>
//================================================================
public class DebugWindowForm : MonoBehaviour
{
  //----------------------------------------------------------------
  //設置ターゲット
  public Transform m_Form;

  //----------------------------------------------------------------
  //修正
  public virtual void SetActive(bool factive){}

  //----------------------------------------------------------------
  //子階層からComponentを探す
  public static object FindHrcObject( Transform ptarget, string findname, System.Type pfindkey )
  {
    // Gives form components, which do not derive from DebugWindowBase, the same slash-path search.
    return DebugWindowBase.FindHrcObject( ptarget, findname, pfindkey );
  }
}

}
