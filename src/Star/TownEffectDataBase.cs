using UnityEngine;
using System;

namespace Star {
//================================================================
///<summary>
///タウンエフェクトのデータベースです
///</summary>
//================================================================

public class TownEffectDataBase : MonoBehaviour
{
  //----------------------------------------------------------------
  //データ
  [Serializable]
  public struct EffectDataSet
  {
    ///<summary>
    ///ファイル名
    ///空白時はエラー
    ///</summary>  
    public string m_FileName;

    ///<summary>
    ///コントロールキー:未検査エラー
    ///</summary>  
    public uint m_AccessKey;

    ///<summary>
    ///ファイルサイズ
    ///</summary>  
    public float m_Size;
  };

  //----------------------------------------------------------------
  //テーブル
  [SerializeField]
  //----------------------------------------------------------------
  ///<summary>
  ///テーブル
  ///</summary>  
  public EffectDataSet[] m_List;

}

}
