/*
 * Carries one party for a scroll item along with the slot last touched, which GetSelectedMember
 * turns into that party's member. The slot starts at 0.
 */
namespace Star.UI.Edit
{
	/// <summary>
	/// 列挙パネル1枚(1パーティ)の表示情報.
	/// </summary>
	public class EnumerationPanelData : InfiniteScrollItemData
	{
		public EquipWeaponPartyController m_Party;

		/// <summary>
		/// 最後に触ったメンバー枠.
		/// </summary>
		public int m_NowSelectedCharaSlotIndex;

		public EquipWeaponPartyMemberController GetSelectedMember()
		{
			return m_Party.GetMember(m_NowSelectedCharaSlotIndex);
		}
	}
}
