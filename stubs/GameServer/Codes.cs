// Result codes the server answers with; the numbers match the client's WWWTypes.ResultCode.
namespace GameServer
{
	public static class Codes
	{
		public const int SUCCESS = 0;
		public const int INVALID_PARAMETERS = 101;
		public const int PLAYER_NOT_FOUND = 200;
		public const int PLAYER_ALREADY_EXISTS = 201;
		public const int UUID_NOT_FOUND = 202;
		public const int PLAYER_SESSION_EXPIRED = 203;
		public const int GOLD_IS_SHORT = 300;
		public const int GEM_IS_SHORT = 301;
		public const int UNLIMITED_GEM_IS_SHORT = 302;
		public const int ITEM_IS_SHORT = 303;
		public const int STAMINA_IS_SHORT = 304;
		public const int WEAPON_LIMIT = 400;
		public const int WEAPON_EXT_LIMIT = 401;
		public const int FACILITY_EXT_LIMIT = 405;
		public const int ROOM_OBJECT_EXT_LIMIT = 406;
		public const int STORE_ITEM_NOT_FOUND = 800;
		public const int GOOGLE_PLAY_INVALID_STATUS = 821;
	}
}
