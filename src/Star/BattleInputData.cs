/*
 * Holds the player's latest battle input. Result names the kind of input, and the other properties
 * carry that input's selections. Reset puts everything back to None, -1 or false. Each Input*
 * method sets Result to its kind and touches only its own fields, so values from earlier inputs
 * stay until Reset or that kind's Start method clears them. Cancel methods set IsCancel and leave
 * Result as that input's kind, so a reader can tell which input was cancelled.
 */
using UnityEngine;

namespace Star
{
	public class BattleInputData
	{
		// ==================================================================================================================================
		// public 定数(const)宣言

		// ==================================================================================================================================
		// public static class

		// ==================================================================================================================================
		// const define 

		// ==================================================================================================================================
		// public 変数宣言

		// ==================================================================================================================================
		// SerializeField 変数宣言

		// ==================================================================================================================================
		// private 変数宣言

		// ==================================================================================================================================
		// MonoBehaviour functions

		// ==================================================================================================================================
		// public メソッド

		public eResult Result { get; private set; }

		/// <summary>
		/// Publicly settable, unlike Result. It is cleared only by Reset.
		/// </summary>
		public bool IsCancel { get; set; }

		public int SelectCommandIndex { get; set; }

		public bool SelectIsUniqueSkill { get; set; }

		public int SelectBenchIndex { get; private set; }

		public int SelectMasterSkillIndex { get; private set; }

		public BattleDefine.eJoinMember SelectSingleTargetIndex { get; private set; }

		public BattleDefine.eJoinMember InterruptJoin { get; private set; }

		public bool IsDecideInterruptJoin { get; private set; }

		/// <summary>
		/// -1 and None mean nothing has been selected.
		/// </summary>
		public void Reset()
		{
			Result = eResult.None;

			IsCancel = false;
			SelectCommandIndex = -1;
			SelectIsUniqueSkill = false;

			SelectBenchIndex = -1;
			SelectMasterSkillIndex = -1;
			SelectSingleTargetIndex = BattleDefine.eJoinMember.None;

			InterruptJoin = BattleDefine.eJoinMember.None;
			IsDecideInterruptJoin = false;
		}

		/// <summary>
		/// The command index itself is set by callers through SelectCommandIndex. This method
		/// records only the kind and whether the unique skill was chosen.
		/// </summary>
		public void InputCommand_Decide(bool selectIsUniqueSkill = false)
		{
			Result = eResult.Command;
			SelectIsUniqueSkill = selectIsUniqueSkill;
		}

		/// <summary>
		/// Start and Decide have the same effect: both mark a together attack that uses the unique
		/// skill.
		/// </summary>
		public void InputTogetherAttack_Start()
		{
			Result = eResult.TogetherAttack;
			SelectIsUniqueSkill = true;
		}

		public void InputTogetherAttack_Decide()
		{
			Result = eResult.TogetherAttack;
			SelectIsUniqueSkill = true;
		}

		public void InputTogetherAttack_Cancel()
		{
			Result = eResult.TogetherAttack;
			IsCancel = true;
		}

		/// <summary>
		/// Clears the bench, skill and target selections so a following decide leaves exactly one
		/// of them set. IsCancel is left unchanged.
		/// </summary>
		public void InputMaster_Start()
		{
			Result = eResult.Master;
			SelectBenchIndex = -1;
			SelectMasterSkillIndex = -1;
			SelectSingleTargetIndex = BattleDefine.eJoinMember.None;
		}

		/// <summary>
		/// After InputMaster_Start, a bench index other than -1 while the skill index stays -1
		/// marks a member change.
		/// </summary>
		public void InputMemberChange_Decide(int benchIndex)
		{
			Result = eResult.Master;
			SelectBenchIndex = benchIndex;
		}

		/// <summary>
		/// A master skill sets both the skill index and the single target. Callers pass None when
		/// no target applies.
		/// </summary>
		public void InputMasterSkill_Decide(int selectMasterSkillIndex, BattleDefine.eJoinMember selectSingleTargetIndex)
		{
			Result = eResult.Master;
			SelectMasterSkillIndex = selectMasterSkillIndex;
			SelectSingleTargetIndex = selectSingleTargetIndex;
		}

		public void InputMaster_Cancel()
		{
			Result = eResult.Master;
			IsCancel = true;
		}

		/// <summary>
		/// Clears the chosen member and the decided flag, so a new selection round starts empty.
		/// </summary>
		public void InputInterruptFriend_Start()
		{
			Result = eResult.InterruptFriend;
			InterruptJoin = BattleDefine.eJoinMember.None;
			IsDecideInterruptJoin = false;
		}

		/// <summary>
		/// Can be called again to change the choice. The decided flag is not touched.
		/// </summary>
		public void InputInterruptFriend_Select(BattleDefine.eJoinMember interruptJoin)
		{
			Result = eResult.InterruptFriend;
			InterruptJoin = interruptJoin;
		}

		/// <summary>
		/// Marks the last selected member as decided without changing InterruptJoin.
		/// </summary>
		public void InputInterruptFriend_Decide()
		{
			Result = eResult.InterruptFriend;
			IsDecideInterruptJoin = true;
		}

		public void InputInterruptFriend_Cancel()
		{
			Result = eResult.InterruptFriend;
			IsCancel = true;
		}

		/// <summary>
		/// Values are fixed explicitly, with None as -1.
		/// </summary>
		public enum eResult
		{
			None = -1,
			Command = 0,
			Master = 1,
			TogetherAttack = 2,
			InterruptFriend = 3,
		}
	}
}
