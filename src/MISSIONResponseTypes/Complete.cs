using WWWTypes;

namespace MISSIONResponseTypes
{
	/// <summary>
	/// ミッション達成
	/// </summary>
	public class Complete : CommonResponseTypes.CommonResponse
	{
		public Player player;
		public PlayerPresent[] presents;
	}
}
