/*
 * Generic adapter base that holds a serialized reference to the object it drives. In the editor,
 * an empty reference is filled with a component of that type from the same GameObject.
 */
using UnityEngine;

/// <summary>
/// ActionAggregationChildActionExの拡張。
/// </summary>
[System.Serializable]
public class ActionAggregationChildActionAdapterExGen<GenType> : ActionAggregationChildActionAdapter where GenType : UnityEngine.Object
{
	/// <summary>
	/// 再生するアクション。
	/// </summary>
	[SerializeField]
	[Tooltip("再生するアクション.")]
	protected GenType m_Action = null;

	/// <summary>
	/// Unity calls OnValidate in the editor when the component is loaded or edited. An assigned
	/// reference is never overwritten.
	/// </summary>
	void OnValidate()
	{
		if( m_Action == null )
		{
			m_Action = this.gameObject.GetComponent<GenType>();
		}
	}
}
