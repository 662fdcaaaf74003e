/*
 * Friendship level and experience for one character name type. The maximum is looked up on each
 * read from the name list and friendship tables held by GameSystem's DbMng.
 */
namespace Star
{
	/// <summary>
	/// キャラクターの名前種別ごとの友好度 (WWWTypes.PlayerNamedType から).
	/// </summary>
	public class UserNamedData
	{
		public long MngID;
		public eCharaNamedType NamedType;
		public int FriendShip;
		public long FriendShipExp;

		// 友好度の上限 (名前種別の友好度テーブルの行数).
		public int FriendShipMax
		{
			get
			{
				DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
				return dbMng.NamedFriendshipExpDB.GetFriendShipMax(dbMng.NamedListDB.GetParam(NamedType).m_FriendshipTableID);
			}
		}
	}
}
