/*
 * Reports whether the front-most UI hit under Input.mousePosition is this object, and returns true
 * when nothing is hit at all.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Star.UI
{
	/// <summary>
	/// 指の位置でUIの一番手前に当たるのがこのオブジェクトか(他のUIに覆われていないか)を調べる.
	/// </summary>
	public class UIRaycastChecker : MonoBehaviour
	{
		private List<RaycastResult> m_Results = new List<RaycastResult>();

		public bool Check()
		{
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.position = Input.mousePosition;
			// RaycastAll clears the reused list and sorts hits front-most first.
			EventSystem.current.RaycastAll(pointer, m_Results);
			return m_Results.Count == 0 || m_Results[0].gameObject == gameObject;
		}
	}
}
