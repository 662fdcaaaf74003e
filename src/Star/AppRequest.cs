using Galvitia;

namespace Star
{
	/// <summary>
	/// Builds the app version request. The reply carries the asset bundle version.
	/// </summary>
	public static class AppRequest
	{
		/// <summary>
		/// appのバージョン取得
		/// GET app/version/get
		/// </summary>
		public static MeigewwwParam Versionget(
					AppRequestTypes.Versionget param
					, MeigewwwParam.Callback callback = null
				)
		{
			MeigewwwParam wwwParam = new MeigewwwParam();
			wwwParam.Init("app/version/get", MeigewwwParam.eRequestMethod.Get, callback);
			wwwParam.Add("platform", param.platform);
			wwwParam.Add("version", param.version);

			return wwwParam;
		}
	}
}
