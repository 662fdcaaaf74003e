/*
 * Keeps a set of objects that ask for input to be blocked; input counts as blocked while any
 * registered object still exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 入力を止めたいオブジェクトを登録し, 一つでも残っている間は入力を止める.
	/// </summary>
	public class UIInputBlock : MonoBehaviour
	{
		private List<GameObject> m_BlockObjs = new List<GameObject>();

		public void SetBlockObj(GameObject obj, bool flg)
		{
			if (flg)
			{
				// Duplicates are ignored, so one false call unregisters an object however often it
				// was set.
				if (!m_BlockObjs.Contains(obj))
				{
					m_BlockObjs.Add(obj);
				}
			}
			else
			{
				m_BlockObjs.Remove(obj);
			}
		}

		public bool IsBlockInput()
		{
			// 登録したまま破棄されたものは数えない.
			m_BlockObjs.RemoveAll(obj => obj == null);
			return m_BlockObjs.Count > 0;
		}
	}
}
