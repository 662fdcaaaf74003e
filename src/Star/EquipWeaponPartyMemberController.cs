/*
 * Base for a member sitting at a party and slot index, holding the character wrapper that serves
 * all the inherited character getters. Subclasses call SetupBase to record the indices and
 * ApplyCharacterData to store the wrapper, and they implement ApplyBase to load their data.
 * Refresh reruns ApplyBase with the recorded indices, so it reloads only for subclasses whose
 * ApplyBase actually reads data.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// パーティにいるキャラデータ
	/// </summary>
	public abstract class EquipWeaponPartyMemberController : EquipWeaponCharacterDataController
	{
		/// <summary>
		/// パーティ番号
		/// </summary>
		private int partyIndex;

		/// <summary>
		/// パーティ内でのスロット番号
		/// </summary>
		private int partySlotIndex;

		/// <summary>
		/// 操作対象
		/// </summary>
		private CharacterDataWrapperBase memberData;

		/// <summary>
		/// 外で利用する初期化メソッド
		/// </summary>
		/// <param name="in_partyIndex"></param>
		/// <param name="in_partySlotIndex"></param>
		/// <returns></returns>
		protected abstract EquipWeaponPartyMemberController ApplyBase(int in_partyIndex, int in_partySlotIndex);

		public EquipWeaponPartyMemberController(eCharacterDataControllerType in_type) : base(in_type)
		{
		}

		/// <summary>
		/// パーティ番号とスロット番号を設定する
		/// </summary>
		/// <param name="in_partyIndex"></param>
		/// <param name="in_partySlotIndex"></param>
		/// <returns></returns>
		protected EquipWeaponPartyMemberController SetupBase(int in_partyIndex, int in_partySlotIndex)
		{
			SetIndices(in_partyIndex, in_partySlotIndex);
			return this;
		}

		/// <summary>
		/// キャラクターの構成要素を顕在化させる
		/// </summary>
		/// <param name="in_memberData"></param>
		protected EquipWeaponCharacterDataController ApplyCharacterData(CharacterDataWrapperBase in_memberData)
		{
			// Kept as given, null included; GetDataBaseInternal returns it unchanged.
			memberData = in_memberData;
			return this;
		}

		private void SetIndices(int in_partyIndex, int in_partySlotIndex)
		{
			this.partyIndex = in_partyIndex;
			this.partySlotIndex = in_partySlotIndex;
		}

		public virtual void Refresh()
		{
			// Uses the indices stored by SetupBase; without a prior setup both are 0.
			this.ApplyBase(this.partyIndex, this.partySlotIndex);
		}

		public int GetPartyIndex()
		{
			return partyIndex;
		}

		public int GetPartySlotIndex()
		{
			return partySlotIndex;
		}

		protected override CharacterDataWrapperBase GetDataBaseInternal()
		{
			return memberData;
		}
	}
}
