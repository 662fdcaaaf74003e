/*
 * Activates the object in m_TargetObjs at the given index and deactivates the rest;
 * IgnoreCustomButton only exposes a serialized flag for other code to read.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 登録したオブジェクトのうち一つだけを表示して切り替える.
	/// </summary>
	public class SwapObj : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] m_TargetObjs;

		/// <summary>親のCustomButtonの状態で切り替えない.</summary>
		[SerializeField]
		private bool m_IgnoreCustomButton;

		public bool IgnoreCustomButton
		{
			get { return m_IgnoreCustomButton; }
		}

		public int GetTargetObjNum()
		{
			return m_TargetObjs.Length;
		}

		public void Swap(int idx)
		{
			// An idx outside 0..Length-1, such as -1, matches no element, so every target ends up
			// inactive.
			for (int i = 0; i < m_TargetObjs.Length; i++)
			{
				m_TargetObjs[i].SetActive(i == idx);
			}
		}
	}
}
