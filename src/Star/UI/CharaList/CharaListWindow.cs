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
			if (!m_IsAddScrollCallback)
			{
				m_Scroll.OnClickChara += OnClickCharaCallBack;
				m_IsAddScrollCallback = true;
			}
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
			Open();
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
