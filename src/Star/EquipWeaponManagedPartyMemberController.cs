/*
 * Party member whose character and weapon come from global user data, looked up by party and slot
 * index through two virtual hooks that subclasses override. Setup stores the indices, then
 * ApplyBase calls both hooks and stores their results. The inherited Refresh repeats ApplyBase
 * with the stored indices, so the member picks up changes to the user's party. Weapon getters read
 * the stored UserWeaponData and return -1 for every field when it is null.
 */
using UnityEngine;

namespace Star {
	/// <summary>
	/// パーティにいるキャラデータ
	/// </summary>
	public abstract class EquipWeaponManagedPartyMemberController : EquipWeaponCharacterDataControllerExistExGen<EquipWeaponManagedPartyMemberController, UserCharacterDataWrapper> {
		/// <summary>
		/// 武器データ
		/// </summary>
		protected UserWeaponData weaponData;

		public EquipWeaponManagedPartyMemberController(eCharacterDataControllerType in_type) : base( in_type) {
		}

		public EquipWeaponManagedPartyMemberController Setup(int in_partyIndex, int in_partySlotIndex)
		{
			// Stores the indices first, because ApplyBase takes them as arguments and Refresh
			// later reuses the stored pair.
			SetupBase(in_partyIndex, in_partySlotIndex);
			return Apply(in_partyIndex, in_partySlotIndex);
		}

		/// <summary>
		/// PartyDataから値をセットする内部用の初期化メソッド
		/// </summary>
		/// <param name="in_partyIndex"></param>
		/// <param name="in_partySlotIndex"></param>
		/// <returns></returns>
		private EquipWeaponManagedPartyMemberController Apply(int in_partyIndex, int in_partySlotIndex)
		{
			return ApplyBase(in_partyIndex, in_partySlotIndex) as EquipWeaponManagedPartyMemberController;
		}

		/// <summary>
		/// 各位が決められたPartyDataから値をセットしていく
		/// </summary>
		protected override EquipWeaponPartyMemberController ApplyBase(int in_partyIndex, int in_partySlotIndex)
		{
			// The character data is kept as typed data only if it is a UserCharacterDataWrapper;
			// otherwise GetDataEx returns null while the inherited getters still read the wrapper.
			ApplyCharacterDataEx(GetManagedCharacterDataFromGlobal(in_partyIndex, in_partySlotIndex));
			ApplyWeaponData(GetManagedWeaponDataFromGlobal(in_partyIndex, in_partySlotIndex));
			return this;
		}

		/// <summary>
		/// 武器データを顕在化させる
		/// ※武器データとキャラクターデータ、インデックスの初期化はこのメソッドたちを使うこと
		/// </summary>
		/// <param name="in_uwd"></param>
		private EquipWeaponManagedPartyMemberController ApplyWeaponData(UserWeaponData in_uwd)
		{
			weaponData = in_uwd;
			return this;
		}

		/// <summary>
		/// 管理されるキャラクター情報を取得（得られるデータはベース部分）
		/// 各位が決められたPartyDataから値をセットしていく
		/// </summary>
		protected virtual CharacterDataWrapperBase GetManagedCharacterDataFromGlobal(int in_partyIndex, int in_partySlotIndex)
		{
			// The base hooks return null, so a subclass that overrides neither leaves the member
			// without a wrapper, and the unguarded character getters would then throw.
			return null;
		}

		/// <summary>
		/// 管理されている武器の情報を取得
		/// 各位が決められたPartyDataから値をセットしていく
		/// </summary>
		protected virtual UserWeaponData GetManagedWeaponDataFromGlobal(int in_partyIndex, int in_partySlotIndex)
		{
			return null;
		}

		/// <summary>
		/// 武器データを取得
		/// </summary>
		/// <returns></returns>
		public UserWeaponData GetWeaponData()
		{
			return weaponData;
		}

		//Override----------------------------------------

		/// <summary>
		/// 武器のIDを取得（未装備時は-1また、サポートガチャメンバーも-1が返却される）
		/// </summary>
		public override int GetWeaponIdNaked()
		{
			int weaponId = -1;
			if(this.weaponData != null)
			{
				// A null weaponData means no weapon; GetWeaponId then falls back to the class
				// default.
				weaponId = this.weaponData.Param.WeaponID;
			}
			return weaponId;
		}

		/// <summary>
		/// 武器スキルIDを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public override int GetWeaponSkillID()
		{
			int weaponSkillId = -1;
			if(this.weaponData != null)
			{
				weaponSkillId = this.weaponData.Param.SkillLearnData.SkillID;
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
			if(this.weaponData != null)
			{
				expTableId = this.weaponData.Param.SkillLearnData.ExpTableID;
			}
			return expTableId;
		}

		/// <summary>
		/// 武器レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponLv()
		{
			int weaponLv = -1;
			if(this.weaponData != null)
			{
				weaponLv = this.weaponData.Param.Lv;
			}
			return weaponLv;
		}

		/// <summary>
		/// 武器最大レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponMaxLv()
		{
			int weaponMaxLv = -1;
			if(this.weaponData != null)
			{
				weaponMaxLv = this.weaponData.Param.MaxLv;
			}
			return weaponMaxLv;
		}

		/// <summary>
		/// 武器経験値を取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		public override long GetWeaponExp()
		{
			// Like the getters above this one returns -1 when nothing is
			// equipped. The same holds for the two skill-level getters below.
			long weaponCurrentExp = this.weaponData != null ? this.weaponData.Param.Exp : -1;
			return weaponCurrentExp;
		}

		/// <summary>
		/// 武器スキルレベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponSkillLv()
		{
			int weaponSkillLv = this.weaponData != null ? this.weaponData.Param.SkillLearnData.SkillLv : -1;
			return weaponSkillLv;
		}
		
		/// <summary>
		/// 武器スキル最大レベルを取得（未装備時は-1。Resultは1を返却する）
		/// </summary>
		/// <returns></returns>
		public override int GetWeaponSkillMaxLv()
		{
			int weaponSkillMaxLv = this.weaponData != null ? this.weaponData.Param.SkillLearnData.SkillMaxLv : -1;
			return weaponSkillMaxLv;
		}

		/// <summary>
		/// 装備武器由来のキャラ素の能力値（スキル込みしてない）を取得
		/// </summary>
		public override EditUtility.OutputCharaParam GetWeaponParam()
		{
			// Passes the stored weapon data, null included, instead of the base version's display
			// id and level, so no default weapon is substituted here.
			return EditUtility.CalcWeaponParam(this.weaponData);
		}
	}
}
