/*
 * Lays the particles of one effect along a line. After TouchPos sets the start and end points,
 * LateUpdate waits until the first particle system under the object has live particles. It then
 * spreads them evenly from start toward end, rotates each velocity by the line angle plus or minus
 * 90 degrees in turn, writes them back and removes itself.
 */
using UnityEngine;

namespace Star {
//================================================================
///<summary>
///タッチエフェクト
///リビルド！
///</summary>
//================================================================

public class TownTouchLineEffect : MonoBehaviour
{
  //始点位置取得
  Vector2 m_TouchSt;
  Vector2 m_TouchEnd;

  //位置設定
  public void TouchPos(Vector2 fpos, Vector2 ftarget)
  {
    m_TouchSt = fpos;
    m_TouchEnd = ftarget;
  }

  //パーティクルの具体的な処理はTransformコンポーネントが変更された直後に発動する
  //そのため、エフェクトの発動場所が全体的にずれている場合は、初期化時に適用したとしても
  //パーティクルのStartとLifeTimeを取得してからずらしていたとしても1Fでずれてしまう
  //そのため変更直後で、一フレームで正確なパーティクル位置の演算を行うことで
  //パーティクルを正確な位置に表示させる方式に変更する
  void LateUpdate()
  { 
    ParticleSystem foo = gameObject.GetComponentInChildren<ParticleSystem>();

    if(foo!=null)
    {
      // The buffer is sized to maxParticles, so GetParticles can copy every live particle.
      ParticleSystem.Particle[] list = new ParticleSystem.Particle[foo.main.maxParticles];

      //取得数？
      int jj = foo.GetParticles(list);

      // With no live particles yet, nothing is changed and the work is retried on the next
      // LateUpdate.
      if(jj>0)
      {  
        float t;             //割合
        float ang;           //角度
        float rot;           //発射角度

        //計算
        Vector2 dist = m_TouchEnd - m_TouchSt; //始点から終点までのベクトル
        ang = Mathf.Atan2(dist.y, dist.x);     //画面の左から右が角度0,右から左が角度180になる

        //パーティクル全部に対して
        for (int ii=0; ii<jj; ii++)
        {
          //始点・終点に対するパーティクルの発生位置を求める
          t = (float)ii / (float)jj;
          // t runs over ii/jj, so four particles sit at 0, 0.25, 0.5 and 0.75 of the way, and none
          // lands exactly on the end point.
          list[ii].position = (m_TouchEnd - m_TouchSt) * t + m_TouchSt;

          //発射位置を結んだベクトルに対して垂直に上下90度に加算させる
          if((ii & 1) == 0)
          {
            // 90/(180/π) is π/2 radians. Even indices get the line angle plus 90 degrees and odd
            // indices minus 90, splitting the particles to either side of the line.
            rot = ang + (90f / (180f / Mathf.PI)); //角度を増やしたら下にいく
          }
          else
          {
            rot = ang - (90f / (180f / Mathf.PI));
          }

          //最後に現在の発射方向に合成
          Quaternion qut = Quaternion.Euler(0, 0, rot * 180f / Mathf.PI);
          // The angle is converted back to degrees for a Z rotation of the existing velocity. For
          // example, with a line along +x (ang 0), even particles are turned +90 degrees and odd
          // ones −90.
          list[ii].velocity = qut * (list[ii].velocity);
        }

        //パーティクル情報を適用する
        foo.SetParticles(list, jj);

        //パーティクル情報をセットしたらこのコンポーネントは必要ないため削除
        Destroy(this);
      }
    }
  }
}
}
