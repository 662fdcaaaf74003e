/*
 * Base for the edit-scene wrappers: it builds the user-character wrapper from the simulation's
 * nowUserCharaData and always reports the type UserCharacterData.
 */
namespace Star
{
	/// <summary>
	/// 強化, 限界突破, 進化の試算結果をキャラクターとして見せる. 変わらない値はユーザーデータのまま.
	/// </summary>
	public abstract class CharacterEditSceneCharacterParamWrapper : UserCharacterDataWrapperBase
	{
		protected CharacterEditSceneCharacterParamWrapper(EditUtility.CharacterEditSimulateParam param) : base(eCharacterDataType.UserCharacterData, param.nowUserCharaData) { }
	}
}
