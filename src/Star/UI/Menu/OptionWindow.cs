using UnityEngine;

namespace Star.UI.Menu
{
	/// <summary>
	/// オプション画面のウインドウ. 閉じるボタンで閉じ, 閉じ終わるとOnEndが呼ばれる.
	/// </summary>
	public class OptionWindow : UIGroup
	{
		[SerializeField]
		private CustomButton m_CloseButton;

		protected override void Start()
		{
			base.Start();
			m_CloseButton.AddListerner(OnClickCloseButton);
		}

		private void OnClickCloseButton()
		{
			if (IsIdle())
			{
				Close();
			}
		}
	}
}
