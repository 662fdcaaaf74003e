/*
 * Bases for member controllers whose character data is a typed part of the member itself.
 * ApplyCharacterDataEx stores the wrapper twice: once as the base wrapper read by the inherited
 * getters, and once through an as-cast as the typed wrapper returned by GetDataEx.
 */
using UnityEngine;

namespace Star {
	public abstract class EquipWeaponCharacterDataControllerExist : EquipWeaponPartyMemberController {
		public EquipWeaponCharacterDataControllerExist(eCharacterDataControllerType in_type) : base(in_type) {
		}
	}

	/// <summary>
	/// 操作対象がキャラクターデータの構成要素として存在しているもの
	/// そのため、他の追加要素はいらない
	/// </summary>
	public abstract class EquipWeaponCharacterDataControllerExistExGen<ThisType, WrapperType> : EquipWeaponCharacterDataControllerExist  where ThisType : EquipWeaponCharacterDataControllerExistExGen<ThisType, WrapperType> where WrapperType: CharacterDataWrapperBase
	{
		/// <summary>
		/// 操作対象
		/// </summary>
		private WrapperType memberData_Ex;

		public EquipWeaponCharacterDataControllerExistExGen(eCharacterDataControllerType in_type) : base(in_type)
		{
		}

		/// <summary>
		/// キャラクターの構成要素を顕在化させる
		/// </summary>
		/// <param name="in_memberDataEx"></param>
		protected ThisType ApplyCharacterDataEx(CharacterDataWrapperBase in_memberDataEx)
		{
			// If the wrapper is of another type, such as an empty or locked slot, the typed copy
			// becomes null while the base copy keeps the wrapper.
			this.memberData_Ex = in_memberDataEx as WrapperType;
			return ApplyCharacterData(in_memberDataEx) as ThisType;
		}

		public WrapperType GetDataEx()
		{
			return memberData_Ex;
		}

		protected WrapperType GetDataInternal()
		{
			return this.memberData_Ex;
		}
	}
}
