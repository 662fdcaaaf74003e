namespace Star
{
	/// <summary>
	/// キャラクターの名前種別と友好度 (CharacterUtility.SetupNamedParam が書く).
	/// </summary>
	public class NamedParam
	{
		public eCharaNamedType NamedType;
		public int FriendShip;
	}
}
