/*
 * One character frame in the turn-order display. Setup stores the shared StateIconOwner and clears
 * the cursor and stun icon. ApplyPL or ApplyEN fill the icon and mark the side. SetAbnormal
 * borrows at most one state icon from the owner, shows the first active abnormal state, and
 * returns the icon once none are active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	// 行動順フレーム(キャラ).
	public class BattleOrderFrame : BattleOrderFrameBase
	{
		[SerializeField]
		private OrderIcon m_OrderIcon = null;
		// 敵の参加位置(A,B,C).
		[SerializeField]
		private Text m_TypeText = null;
		[SerializeField]
		private GameObject m_TargetCursor = null;
		[SerializeField]
		private GameObject m_StunIcon = null;
		// 状態異常アイコンを置く場所.
		[SerializeField]
		private RectTransform m_AbnormalIconRoot = null;

		private StateIconOwner m_StateIconOwner;
		// 表示中の状態異常アイコン(StateIconOwner から借りる).
		private StateIcon m_AbnormalIcon;

		/// <summary>
		/// Set from outside; it is not read in this class.
		/// </summary>
		public CharacterHandler CharaHandler { get; set; }

		public override bool IsChara() { return true; }

		public void Setup(StateIconOwner stateIconOwner)
		{
			base.Setup();
			m_StateIconOwner = stateIconOwner;
			SetTargetCursor(false);
			SetStunIcon(false);
		}

		public void ApplyPL(int charaID)
		{
			m_OrderIcon.ApplyPL(charaID);
			// Marks the frame as player side and clears the current-turn highlight.
			m_IsPlayer = true;
			SetCurrent(false);
		}

		public void ApplyEN(int resourceID)
		{
			m_OrderIcon.ApplyEN(resourceID);
			m_IsPlayer = false;
			SetCurrent(false);
		}

		public void SetType(BattleDefine.eJoinMember join)
		{
			if (join == BattleDefine.eJoinMember.None)
			{
				// None clears the label.
				m_TypeText.text = string.Empty;
				return;
			}
			// Letters count up from 'A' by the member's value; for example, a value of 1 shows
			// "B".
			m_TypeText.text = ((char)('A' + (int)join)).ToString();
		}

		public void SetTargetCursor(bool flg)
		{
			m_TargetCursor.SetActive(flg);
		}

		public void SetStunIcon(bool flg)
		{
			m_StunIcon.SetActive(flg);
		}

		// eStateAbnormal 順のフラグ. かかっている最初の状態異常を1つ表示する.
		public void SetAbnormal(bool[] flags)
		{
			// Only the lowest set index is used; for example, flags {false, true, true} give index
			// 1.
			int index = System.Array.IndexOf(flags, true);
			if (index < 0)
			{
				if (m_AbnormalIcon != null)
				{
					// Returns the icon to the owner's pool so that other frames can use it.
					m_StateIconOwner.SinkEmptyIcon(m_AbnormalIcon);
					m_AbnormalIcon = null;
				}
				return;
			}
			if (m_AbnormalIcon == null)
			{
				// Taken once and kept while any state stays active, so a change of state only
				// re-skins it.
				m_AbnormalIcon = m_StateIconOwner.ScoopEmptyIcon().GetComponent<StateIcon>();
				// Passing false keeps the icon's local layout rather than its world position.
				m_AbnormalIcon.RectTransform.SetParent(m_AbnormalIconRoot, false);
				m_AbnormalIcon.GameObject.SetActive(true);
			}
			// Requires eStateIconType to list the abnormal icons from Confusion onward in the same
			// order as the flags.
			m_AbnormalIcon.Apply(eStateIconType.Confusion + index);
		}
	}
}
