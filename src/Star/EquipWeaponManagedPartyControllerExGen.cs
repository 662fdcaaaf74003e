/*
 * Generic party base that adds a typed array of the editable member slots next to the untyped
 * array of all members. Setup and SetupEx here only store the party index; subclasses allocate and
 * fill both arrays.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 管理されるバトルパーティコントローラ
	/// 拡張型パターン
	/// </summary>
	public class EquipWeaponManagedPartyControllerExGen<ThisType, EnablePartyMemberType> : EquipWeaponManagedPartyController where ThisType : EquipWeaponManagedPartyControllerExGen<ThisType, EnablePartyMemberType> where EnablePartyMemberType : EquipWeaponManagedPartyMemberController
	{
		/// <summary>
		/// 格納可能な演習済みキャラ情報
		/// </summary>
		protected EnablePartyMemberType[] enablePartyMembers;
		public EquipWeaponManagedPartyControllerExGen(eCharacterDataControllerType memberType) : base (memberType)
		{
		}

		public virtual ThisType Setup(int partyIndex)
		{
			return SetupEx(partyIndex);
		}

		public virtual ThisType SetupEx(int partyIndex)
		{
			SetupBase(partyIndex);
			// The cast goes through object because C# does not convert this directly to a type
			// parameter.
			return (ThisType)(object)this;
		}

		/// <summary>
		/// 格納用のオブジェクトを顕在化させる
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public EnablePartyMemberType GetMemberEx(int index)
		{
			return enablePartyMembers[index];
		}

		/// <summary>
		/// 格納可能キャラクター数を取得
		/// </summary>
		/// <returns></returns>
		public override int HowManyPartyMemberEnable()
		{
			// Needs a setup that has allocated the array; before that the array is null and this
			// throws.
			return enablePartyMembers.Length;
		}
	}
}
