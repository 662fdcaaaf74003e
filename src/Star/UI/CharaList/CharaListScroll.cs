/*
 * Fills a scroll list with the user's characters for the current mode. Each Set*Mode call stores
 * the mode and rebuilds the list from user data, leaving out characters in the exclusion list and,
 * in Evolution mode, those that EditUtility rejects. Item clicks come back through OnClickItem and
 * are raised again as OnClickChara with the management ID.
 */
using System.Collections.Generic;

namespace Star.UI.CharaList
{
	/// <summary>
	/// 所持キャラの一覧. モードに合うキャラだけを並べる.
	/// </summary>
	public class CharaListScroll : ScrollViewBase
	{
		private Star.UI.Edit.CharaListUI.eMode m_Mode = Star.UI.Edit.CharaListUI.eMode.View;

		private bool m_IsSetup;

		/// <summary>
		/// 他の枠に入っているキャラの管理ID. 一覧に出さない.
		/// </summary>
		private List<long> m_OtherMemberMngIDs = new List<long>();

		/// <summary>
		/// キャラを選んだとき. 引数は管理ID.
		/// </summary>
		public event System.Action<long> OnClickChara;

		/// <summary>
		/// Leaves the exclusion list as the last SetViewMode(long[], int) call set it.
		/// </summary>
		public void SetViewMode() { SetMode(Star.UI.Edit.CharaListUI.eMode.View); }
		public void SetViewMode(long[] charaMngIDs, int memberIdx)
		{
			// Copying the array leaves the caller's data untouched, and removing the edited slot's
			// own entry keeps its current occupant in the list. For {10, 20, -1} with memberIdx 1,
			// the excluded IDs are {10, -1}, so 20 stays listed.
			m_OtherMemberMngIDs = new List<long>(charaMngIDs);
			m_OtherMemberMngIDs.RemoveAt(memberIdx);
			SetMode(Star.UI.Edit.CharaListUI.eMode.View);
		}
		public void SetPartyEditMode(int partyIndex, int memberIndex) { SetMode(Star.UI.Edit.CharaListUI.eMode.PartyEdit); }
		public void SetSupportEditMode(int supportPartyIndex, int supportMemberIndex) { SetMode(Star.UI.Edit.CharaListUI.eMode.PartyEdit); }
		public void SetUpgradeMode() { SetMode(Star.UI.Edit.CharaListUI.eMode.Upgrade); }
		public void SetEvolutionMode() { SetMode(Star.UI.Edit.CharaListUI.eMode.Evolution); }
		public void SetLimitBreakMode() { SetMode(Star.UI.Edit.CharaListUI.eMode.LimitBreak); }

		private void SetMode(Star.UI.Edit.CharaListUI.eMode mode)
		{
			m_Mode = mode;
			Refresh(GetCharaMngIDs());
		}

		/// <summary>
		/// モードに合い, 他の枠にいない所持キャラ.
		/// </summary>
		private List<long> GetCharaMngIDs()
		{
			List<long> list = new List<long>();
			List<UserCharacterData> charas = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserCharaDatas;
			// The list keeps the order of the user data list.
			for (int i = 0; i < charas.Count; i++)
			{
				if (m_Mode == Star.UI.Edit.CharaListUI.eMode.Evolution && !EditUtility.CanEvolutionListup(charas[i].MngID))
				{
					continue;
				}
				if (m_OtherMemberMngIDs.Contains(charas[i].MngID))
				{
					continue;
				}
				list.Add(charas[i].MngID);
			}
			return list;
		}

		/// <summary>
		/// 並べるキャラを入れ替える.
		/// </summary>
		private void Refresh(IList<long> charaMngIDs)
		{
			// The base Setup runs once, on the first rebuild, whichever mode call comes first.
			if (!m_IsSetup)
			{
				Setup();
				m_IsSetup = true;
			}

			RemoveAll();
			for (int i = 0; i < charaMngIDs.Count; i++)
			{
				// Entries of -1 are skipped, so empty-slot IDs never become items.
				if (charaMngIDs[i] != -1)
				{
					AddItem(new CharaListScrollItemData(charaMngIDs[i], OnClickItem));
				}
			}
		}

		private void OnClickItem(long charaMngID)
		{
			OnClickChara.Call(charaMngID);
		}
	}
}
