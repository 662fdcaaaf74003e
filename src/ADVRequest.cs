/*
 * Builds a POST request to player/adv/add that carries the ADV id and step code, and returns it
 * without sending it.
 */
using Galvitia;

public static class ADVRequest
{
	/// <summary>
	/// 未読のADVの追加
	/// POST player/adv/add
	/// </summary>
	public static MeigewwwParam Add(
				ADVRequestTypes.Add param
				, MeigewwwParam.Callback callback = null
			)
	{
		MeigewwwParam wwwParam = new MeigewwwParam();
		wwwParam.Init("player/adv/add", MeigewwwParam.eRequestMethod.Post, callback);
		wwwParam.Add("advId", param.advId);
		wwwParam.Add("stepCode", param.stepCode);

		return wwwParam;
	}
}
