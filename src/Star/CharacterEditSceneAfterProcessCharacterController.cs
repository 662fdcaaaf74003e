/*
 * Controllers that show a character's state after an upgrade, limit break or evolution, each built
 * around a typed parameter wrapper stored by Setup. All of them report the
 * UnmanagedCharacterDataWrapper controller type, and their Refresh does nothing here.
 */
using UnityEngine;


namespace Star
{
	public abstract class CharacterEditSceneAfterProcessCharacterController : CharacterDataWrapperControllerBase
	{
		/// <summary>
		/// リフレッシュ（ゲームシステムから引っ張って来た情報を顕在化させる）
		/// </summary>
		public abstract void Refresh();

		public CharacterEditSceneAfterProcessCharacterController() : base(eCharacterDataControllerType.UnmanagedCharacterDataWrapper)
		{
		}
	}





	///
	/// ジェネリッククラス
	///
	public abstract class CharacterEditSceneAfterProcessCharacterControllerExGen<CharacterDataWrapperType> : CharacterEditSceneAfterProcessCharacterController where CharacterDataWrapperType : CharacterEditSceneCharacterParamWrapper
	{
		protected CharacterDataWrapperType memberData;

		public CharacterEditSceneAfterProcessCharacterControllerExGen()
		{
		}

		public CharacterEditSceneAfterProcessCharacterControllerExGen<CharacterDataWrapperType> Setup(CharacterDataWrapperType cdw)
		{
			// Returns this so construction and setup chain in one expression; the wrapper stays
			// null until this runs.
			this.memberData = cdw;
			return this;
		}

		public override void Refresh()
		{
		}

		protected override CharacterDataWrapperBase GetDataBaseInternal()
		{
			// The cast turns the type parameter into the base wrapper that the inherited getters
			// expect; a null stored wrapper passes through as null.
			return (CharacterDataWrapperBase)(this.memberData);
		}
	}

	public class AfterUpgradeCharacterController : CharacterEditSceneAfterProcessCharacterControllerExGen<AfterUpgradeParamWrapper>
	{
		public AfterUpgradeCharacterController() : base()
		{
		}
	}

	public class AfterLimitBreakCharacterController : CharacterEditSceneAfterProcessCharacterControllerExGen<AfterLimitBreakParamWrapper>
	{
		public AfterLimitBreakCharacterController() : base()
		{
		}
	}

	public class AfterEvolutionCharacterController : CharacterEditSceneAfterProcessCharacterControllerExGen<AfterEvolutionParamWrapper>
	{
		public AfterEvolutionCharacterController() : base()
		{
		}
	}
}
