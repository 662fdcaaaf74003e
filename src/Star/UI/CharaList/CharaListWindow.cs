/*
 * Lets the user pick a character for one party slot. Open(long[], int) preselects the slot's
 * current occupant, fills the list and takes over the global back button. Clicks on the list or
 * the remove button only update the selection and raise events. DecideChara closes with IsCanceled
 * false; any other close leaves it true, and Close restores the saved back button handler.
 */
using UnityEngine;

namespace Star.UI.CharaList
{
	/// <summary>
	/// キャラを1人選ぶウィンドウ. 「外す」も選べる(管理IDは-1).
	/// </summary>
	public class CharaListWindow : UIGroup
	{
		[SerializeField]
		private CharaListScroll m_Scroll;

		private bool m_IsAddScrollCallback;

		private long m_SelectCharaMngID = -1;

		private bool m_IsCanceled = true;

		/// <summary>
		/// 開いている間に差し替えた戻るボタンの元の処理. 閉じるときに戻す.
		/// </summary>
		private System.Action<bool> m_SavedBackButtonCallBack;

		/// <summary>
		/// キャラを押したとき.
		/// </summary>
		public event System.Action<long> OnClickChara;

		/// <summary>
		/// 「外す」を押したとき.
		/// </summary>
		public event System.Action OnClickRemove;

		/// <summary>
		/// キャラか「外す」を選んだとき. 外すなら-1. 確定は DecideChara.
		/// </summary>
		public event System.Action<long> OnSelect;

		public long SelectCharaMngID { get { return m_SelectCharaMngID; } }

		/// <summary>
		/// 確定せずに閉じたならtrue.
		/// </summary>
		public bool IsCanceled { get { return m_IsCanceled; } }

		public override void Open()
		{
			// The flag stops a reopen from adding the same handler again, which would raise each
			// click twice.
			if (!m_IsAddScrollCallback)
			{
				m_Scroll.OnClickChara += OnClickCharaCallBack;
				m_IsAddScrollCallback = true;
			}
			// Reset on every open, so only a DecideChara call during this opening counts as a
			// confirmed choice.
			m_IsCanceled = true;
			base.Open();
		}

		/// <summary>
		/// charaMngIDs[memberIdx] の枠に入れるキャラを選ぶ.
		/// </summary>
		public void Open(long[] charaMngIDs, int memberIdx)
		{
			m_SelectCharaMngID = charaMngIDs[memberIdx];
			m_Scroll.SetViewMode(charaMngIDs, memberIdx);
			// This must be read before the next line installs this window's handler, or the saved
			// handler would be this window's own.
			m_SavedBackButtonCallBack = GameSystem.Inst.GlobalUI.GetBackButtonCallBack();
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack(OnClickBackButtonCallBack);
			Open();
		}

		public override void Close()
		{
			// This is null when the window was opened through the parameterless Open, which never
			// replaced the handler. It is cleared after restoring so a second Close does not
			// restore it again.
			if (m_SavedBackButtonCallBack != null)
			{
				GameSystem.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);
				m_SavedBackButtonCallBack = null;
			}
			base.Close();
		}

		/// <summary>
		/// 戻るボタン. 確定せずに閉じる.
		/// </summary>
		private void OnClickBackButtonCallBack(bool isCallFromShortCut)
		{
			Close();
		}

		/// <summary>
		/// 選んだキャラで確定して閉じる.
		/// </summary>
		public void DecideChara()
		{
			m_IsCanceled = false;
			Close();
		}

		private void OnClickCharaCallBack(long charaMngID)
		{
			m_SelectCharaMngID = charaMngID;
			OnClickChara.Call(charaMngID);
			OnSelect.Call(charaMngID);
		}

		public void OnClickRemoveButtonCallBack()
		{
			m_SelectCharaMngID = -1;
			OnClickRemove.Call();
			OnSelect.Call(-1L);
		}
	}
}
