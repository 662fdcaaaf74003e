using UnityEngine;
using Star;

/// <summary>
/// 暗号化ツール作成用.
/// </summary>
public class MakeEncrypt : MonoBehaviour
{
    /// <summary>
    /// ベース文字の総数.
    /// </summary>
    public int m_BaseStringNum;

    /// <summary>
    /// 文字配列.
    /// </summary>
    public string[] m_BaseStrings;
}
