/*
 * Subclasses implement the show, hide and end-check steps. The base adds only an input switch that
 * sets IsEnableInput on a CustomButtonGroup.
 */
using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 各画面のUIの基底. 状態側が PlayIn で出し, PlayOut で閉じ, IsMenuEnd で終わりを待つ.
	/// </summary>
	public abstract class MenuUIBase : MonoBehaviour
	{
		protected GameObject m_GameObject;

		protected int m_State;

		private CustomButtonGroup m_CustomButtonGroup;

		public abstract void PlayIn();

		public abstract void PlayOut();

		public abstract bool IsMenuEnd();

		public virtual void Destroy()
		{
		}

		/// <summary>
		/// 画面内のボタンの入力をまとめて切り替える.
		/// </summary>
		public void SetEnableInput(bool flg)
		{
			// The group is looked up on first use and added if it is missing, so the call works on
			// an object without one; later calls reuse the cached reference.
			if (m_CustomButtonGroup == null)
			{
				m_CustomButtonGroup = GetComponent<CustomButtonGroup>();
				if (m_CustomButtonGroup == null)
				{
					m_CustomButtonGroup = gameObject.AddComponent<CustomButtonGroup>();
				}
			}
			m_CustomButtonGroup.IsEnableInput = flg;
		}
	}
}
