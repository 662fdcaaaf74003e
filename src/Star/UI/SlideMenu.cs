using UnityEngine;

namespace Star.UI
{
	/// <summary>
	/// 横から出し入れするメニュー. 開閉で子の表示を切り替える. 最初の子は取っ手 (開閉のボタン) で, そのまま出しておく
	/// </summary>
	public class SlideMenu : MonoBehaviour
	{
		private bool m_IsOpen;

		public bool IsOpen
		{
			get { return m_IsOpen; }
		}

		public void ToggleSlideMenu()
		{
			m_IsOpen = !m_IsOpen;
			for (int i = 1; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(m_IsOpen);
			}
		}
	}
}
