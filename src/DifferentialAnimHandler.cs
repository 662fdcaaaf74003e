/*
 * Returns the Animation on the same GameObject, or null if there is none.
 */
using UnityEngine;

/// <summary>
/// 差分アニメーション(表情など)を持つオブジェクトの目印. Helper.GetShapeAndDifferentialAnimationが探す.
/// </summary>
public class DifferentialAnimHandler : MonoBehaviour
{
	public Animation GetAnimation()
	{
		return GetComponent<Animation>();
	}
}
