using WWWTypes;

namespace MISSIONResponseTypes
{
	/// <summary>
	/// ミッション一覧取得
	/// </summary>
	public class GetAll : CommonResponseTypes.CommonResponse
	{
		public PlayerMissionLog[] missionLogs;
	}
}
