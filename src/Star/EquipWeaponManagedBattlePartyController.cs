/*
 * Builds a battle party view from the user's saved battle party: five managed member slots read
 * from global user data, plus an optional sixth slot for a support character. Setup and the
 * one-argument SetupEx both end in the two-argument SetupEx with no support. That method stores
 * the party index first and then builds the member array, because the member controllers are
 * created with that stored index.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// 管理されるバトルパーティコントローラ由来のバトルパーティ
	/// </summary>
	public class EquipWeaponManagedBattlePartyController : EquipWeaponManagedPartyControllerExGen<EquipWeaponManagedBattlePartyController, EquipWeaponManagedBattlePartyMemberController>
	{
		public const int PARTYPANEL_CHARA_ALL = 6;
		/// <summary>
		/// Five editable slots out of six; the last index is kept for the support member.
		/// </summary>
		public const int PARTYPANEL_CHARA_ENABLES = PARTYPANEL_CHARA_ALL-1;
		public EquipWeaponManagedBattlePartyController() : base(eCharacterDataControllerType.ManagedBattleParty)
		{
		}

		public override EquipWeaponManagedBattlePartyController Setup(int partyIndex)
		{
			return SetupEx(partyIndex);
		}

		public override EquipWeaponManagedBattlePartyController SetupEx(int partyIndex)
		{
			return SetupEx(partyIndex, null);
		}

		public EquipWeaponManagedBattlePartyController SetupEx(int partyIndex, CharacterDataWrapperBase supportData)
		{
			// Calls the generic base version directly, which only stores the party index; going
			// through the virtual overload here would loop back into this class.
			base.SetupEx(partyIndex);
			
			return SetupProcess(partyIndex, supportData);
		}
		/// <summary>
		/// Setup関数をベースタイプから呼ばれてしまうことへの逃げ道。
		/// 気をつけて使ってください。
		/// </summary>
		/// <param name="partyIndex"></param>
		/// <returns></returns>
		protected EquipWeaponManagedBattlePartyController SetupProcess(int partyIndex, CharacterDataWrapperBase supportMember = null)
		{
			// Example: no support member gives 5 slots, while an Empty, Lock or UserSupportData
			// wrapper gives 6, and index 5 then holds the support controller.
			int memberNum = SupportMemberToPartyMemberAllsNum(supportMember);

			partyMembers = new EquipWeaponPartyMemberController[memberNum];
			enablePartyMembers = new EquipWeaponManagedBattlePartyMemberController[PARTYPANEL_CHARA_ENABLES];
			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
			// Indexes the user's battle party list directly, so partyIndex has to lie within it.
			UserBattlePartyData pData = userDataMng.UserBattlePartyDatas[partyIndex];
			this.m_MngID = pData.MngID;
			this.m_Name = pData.PartyName;
			for( int i = 0; i < PARTYPANEL_CHARA_ENABLES; i++)
			{
				enablePartyMembers[i] = new EquipWeaponManagedBattlePartyMemberController().SetupEx(this.m_PartyIndex, i);
				partyMembers[i] = enablePartyMembers[i];
			}

			// 編集後の処理を行うとき向けにControllerを増殖させて行く
			for(int i = PARTYPANEL_CHARA_ENABLES; i < memberNum; i++)
			{
				partyMembers[i] = new EquipWeaponUnmanagedSupportPartyMemberController().Setup(supportMember, this.m_PartyIndex, i);
			}
			return this;
		}

		public static int SupportMemberToPartyMemberAllsNum(EquipWeaponCharacterDataController supportMember)
		{
			if(supportMember != null)
			{
				// Only Empty and UnmanagedSupportParty controllers add the sixth slot; null and
				// every other controller type keep five.
				if( supportMember.GetCharacterDataControllerType() == eCharacterDataControllerType.Empty)
				{
					return PARTYPANEL_CHARA_ALL;
				}
				if(supportMember.GetCharacterDataControllerType() == eCharacterDataControllerType.UnmanagedSupportParty)
				{
					return PARTYPANEL_CHARA_ALL;
				}
			}
			return PARTYPANEL_CHARA_ENABLES;
		}

		public static int SupportMemberToPartyMemberAllsNum(CharacterDataWrapperBase supportMember)
		{
			if(supportMember != null)
			{
				if( supportMember.GetCharacterDataType() == eCharacterDataType.Empty)
				{
					return PARTYPANEL_CHARA_ALL;
				}
				if( supportMember.GetCharacterDataType() == eCharacterDataType.Lock)
				{
					return PARTYPANEL_CHARA_ALL;
				}
				if(supportMember.GetCharacterDataType() == eCharacterDataType.UserSupportData)
				{
					return PARTYPANEL_CHARA_ALL;
				}
			}
			return PARTYPANEL_CHARA_ENABLES;
		}
		/// <summary>
		/// セットアップされたキャラコスト
		/// (乱数発生器の取り扱いにて留意すること)
		/// </summary>
		/// <returns></returns>
		public override int GetPartyCost()
		{
			int cost = 0;

			for (int i = 0; i < partyMembers.Length; i++)
			{
				EquipWeaponPartyMemberController member = partyMembers[i];
				// Only UserCharacterData members are summed, so the support slot never adds cost:
				// by construction its data type is Empty, Lock or UserSupportData.
				if ((member != null) && (member.GetCharacterDataType() == eCharacterDataType.UserCharacterData))
				{
					cost += member.GetCost();
				}
			}

			return cost;
		}
	}
}
