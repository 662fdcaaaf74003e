/*
 * Battle menu window. Setup stores the battle options and PlayIn opens the window. Each button
 * callback raises its matching event. Cancel and retire close the window before raising theirs,
 * while auto leaves it open.
 */
using System;

namespace Star.UI.Battle
{
	// バトル中のメニュー(オート切替・リタイア).
	public class BattleMenuWindow : UIGroup
	{
		private BattleOption m_Option;

		public event Action OnAuto;
		public event Action OnCancel;
		public event Action OnRetire;

		public void Setup(BattleOption option)
		{
			m_Option = option;
		}

		public void PlayIn()
		{
			Open();
		}

		public void OnClickAutoButtonCallBack()
		{
			OnAuto.Call();
		}

		public void OnClickCancelButtonCallBack()
		{
			Close();
			OnCancel.Call();
		}

		public void OnClickRetireButtonCallBack()
		{
			Close();
			OnRetire.Call();
		}
	}
}
