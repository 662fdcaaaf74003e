namespace Star
{
	/// <summary>
	/// 所持キャラクター1体 (WWWTypes.PlayerCharacter から).
	/// </summary>
	public class UserCharacterData
	{
		public long MngID;
		public CharacterParam Param = new CharacterParam();
		// まだ詳細を見ていない.
		public bool IsNew;
	}
}
