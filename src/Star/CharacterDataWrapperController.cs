/*
 * Holds a character wrapper passed to Setup and serves it as the data source for the inherited
 * getters; until Setup runs, that source is null.
 */
using UnityEngine;


namespace Star
{
	/// <summary>
	/// サポートキャラ操作用のコントローラ
	/// </summary>
	public class CharacterDataWrapperController : CharacterDataWrapperControllerBase
	{
		private CharacterDataWrapperBase cdw;

		public CharacterDataWrapperController() : base(eCharacterDataControllerType.UnmanagedCharacterDataWrapper)
		{
		}

		public CharacterDataWrapperController Setup(CharacterDataWrapperBase in_cdw)
		{
			cdw = in_cdw;
			return this;
		}


		protected override CharacterDataWrapperBase GetDataBaseInternal()
		{
			return cdw;
		}

	}
}
