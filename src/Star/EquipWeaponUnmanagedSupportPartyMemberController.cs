/*
 * Support character placed into a battle party from outside the user's managed data, built around
 * a support data wrapper passed in directly. Its weapon fields come from that wrapper rather than
 * from a UserWeaponData. ApplyBase does nothing, so Refresh keeps whatever Setup stored.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// バトル用パーティに組み込まれているキャラクター
	/// 特別にお仕着せられてきた表例キャラを追加させるクラス
	/// </summary>
	public class EquipWeaponUnmanagedSupportPartyMemberController : EquipWeaponCharacterDataControllerExistExGen<EquipWeaponUnmanagedSupportPartyMemberController, UserSupportDataWrapper>
	{
		public EquipWeaponUnmanagedSupportPartyMemberController() : base(eCharacterDataControllerType.UnmanagedSupportParty)
		{
		}

		/// <summary>
		/// Null when the wrapper given to Setup is not a UserSupportDataWrapper, such as the Empty
		/// or Lock data that can fill the battle party's support slot.
		/// </summary>
		private UserSupportDataWrapper memberDataEx { get { return GetDataInternal(); } }
		/// <summary>
		/// ベースデータを顕在化させる
		/// 武器セットはけっこうきをつけようね☆
		/// </summary>
		/// <param name="supportData"></param>
		public EquipWeaponUnmanagedSupportPartyMemberController Setup(CharacterDataWrapperBase supportData, int in_partyIndex = -1, int in_partySlotIndex = -1)
		{
			// Indices default to -1 for use outside a party; the battle party passes its own index
			// and slot 5.
			SetupBase(in_partyIndex, in_partySlotIndex);
			
			return Apply(supportData, in_partyIndex, in_partySlotIndex);
		}

		public EquipWeaponUnmanagedSupportPartyMemberController Setup(UserSupportData userSupportData)
		{
			// This overload leaves both indices at -1.
			return Setup(new UserSupportDataWrapper(userSupportData));
		}

		private EquipWeaponUnmanagedSupportPartyMemberController Apply(CharacterDataWrapperBase supportData, int in_partyIndex, int in_partySlotIndex)
		{
			ApplyCharacterDataEx(supportData);
			return ApplyBase(in_partyIndex, in_partySlotIndex) as EquipWeaponUnmanagedSupportPartyMemberController;
		}

		protected override EquipWeaponPartyMemberController ApplyBase(int in_partyIndex, int in_partySlotIndex)
		{
			return this;
		}

		//Override-----------------------------------------

		/// <summary>
		/// 武器のIDを取得（未装備時は-1）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponIdNaked()
		{
			int weaponId = -1;
			// Without typed support data the id is -1, which makes GetWeaponId fall back to the
			// class default.
			if(this.memberDataEx != null)
			{
				weaponId = memberDataEx.GetWeaponIdNaked();
			}
			return weaponId;
		}
		/// <summary>
		/// 武器スキルIDを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponSkillID()
		{
			int weaponSkillId = -1;
			if(this.memberDataEx != null)
			{
				weaponSkillId = memberDataEx.GetWeaponSkillID();
			}
			return weaponSkillId;
		}

		/// <summary>
		/// 武器スキルExpTableIDを取得（未装備時は-1）
		/// </summary>
		/// <returns></returns>
		public override sbyte GetWeaponSkillExpTableID()
		{
			sbyte expTableId = -1;
			if(this.memberDataEx != null)
			{
				expTableId = memberDataEx.GetWeaponSkillExpTableID();
			}
			return expTableId;
		}

		/// <summary>
		/// 武器レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponLv()
		{
			// Here the fallback is 1, not -1: with no support data the level, maximum level,
			// experience and both skill levels report 1, while the id, skill id and exp table id
			// report -1.
			int weaponLv = 1;
			if(this.memberDataEx != null)
			{
				// This level also feeds the inherited GetWeaponParam, together with the display id
				// from GetWeaponId.
				weaponLv = memberDataEx.GetWeaponLv();
			}
			return weaponLv;
		}

		/// <summary>
		/// 武器最大レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponMaxLv()
		{
			int weaponMaxLv = 1;
			if(this.memberDataEx != null)
			{
				weaponMaxLv = memberDataEx.GetWeaponMaxLv();
			}
			return weaponMaxLv;
		}

		/// <summary>
		/// 武器経験値を取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public override long GetWeaponExp()
		{
			long weaponExp = 1L;
			if (this.memberDataEx != null) {
				weaponExp = memberDataEx.GetWeaponExp();
			}
			return weaponExp;
		}

		/// <summary>
		/// 武器スキルレベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponSkillLv()
		{
			int weaponSkillLv = 1;
			if(this.memberDataEx != null)
			{
				weaponSkillLv = memberDataEx.GetWeaponSkillLv();
			}
			return weaponSkillLv;
		}
		
		/// <summary>
		/// 武器スキル最大レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponSkillMaxLv()
		{
			int weaponSkillLv = 1;
			if(this.memberDataEx != null)
			{
				weaponSkillLv = memberDataEx.GetWeaponSkillMaxLv();
			}
			return weaponSkillLv;
		}

	}
}
