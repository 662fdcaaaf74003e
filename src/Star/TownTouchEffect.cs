/*
 * Spawns touch feedback through TownEffectManager. TouchFirst plays effect 4 at the press point.
 * TouchUp plays effect 5, with a line component, each time the touch has moved at least 20 units
 * from the last spawn point. Points are converted with FldUICamera before placement, and every
 * effect uses sorting order 40.
 */
using UnityEngine;

namespace Star {
//================================================================
///<summary>
///タッチエフェクト
///リビルド！
///</summary>
//================================================================

public class TownTouchEffect : MonoBehaviour
{
  //----------------------------------------------------------------
  //一筆書き
  private Vector2 m_TouchPos;
  private Vector2 m_TouchBack;

  //----------------------------------------------------------------
  //スタート
  public static TownTouchEffect CreateTouchEffect()
  {
    GameObject pobj = new GameObject("Touch_Effect");

    //オブジェクトアタッチ
    return pobj.AddComponent<TownTouchEffect>();
  }

  //----------------------------------------------------------------
  //スタート
  public void TouchFirst( Vector2 fpos )
  {
    m_TouchPos  = fpos;
    // m_TouchBack is the anchor for the distance test in TouchUp.
    m_TouchBack = fpos;
    
    TownEffectPlayer tpoe = TownEffectManager.CreateEffect(4);
    tpoe.SetTrs( FldUICamera.CalcScreenCanvasPos(m_TouchPos), Quaternion.identity, Vector3.one, 40 );
  }

  //----------------------------------------------------------------
  //スタート
  public void TouchUp(Vector2 fpos)
  {
    m_TouchPos = fpos;

    //始点から充分離れていた場合、もう一度エフェクトを発生させる
    if((m_TouchBack - m_TouchPos).magnitude >= 20)
    {
      TownEffectPlayer tpoe = TownEffectManager.CreateEffect(5);
      tpoe.SetTrs(FldUICamera.CalcScreenCanvasPos(m_TouchPos), Quaternion.identity, Vector3.one, 40);
      TownTouchLineEffect teff = tpoe.gameObject.AddComponent<TownTouchLineEffect>();
      // The line starts at the new point and ends at the previous anchor.
      teff.TouchPos(FldUICamera.CalcScreenCanvasPos(m_TouchPos), FldUICamera.CalcScreenCanvasPos(m_TouchBack));
      m_TouchBack = fpos;
    }
  }

  void Update()
  {

  }

  //----------------------------------------------------------------
  //終了リクエスト
  public void DestoryRequest()
  {
    // Only this tracker is destroyed. Effects already spawned belong to TownEffectManager and
    // finish on their own.
    Destroy(gameObject);
  }
}

}
