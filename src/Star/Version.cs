/*
 * Holds the app version constants, plus the static IsOutdated, IsApplying and ABVersion values
 * shared across the program.
 */
namespace Star
{
	public class Version
	{
		// externalSettingに定義しています。これはViewの右下に現在のバージョンを表示するために使っています。
		public const string CurrentVersion = "1.0.3";
		public const int CurrentVersionCode = 20;

		/// <summary>
		/// Both flags start false; ABVersion is never set here, so it starts at 0.
		/// </summary>
		static Version()
		{
			IsOutdated = false;
			IsApplying = false;
		}
		public static bool IsApplying
		{
			get;
			set;
		}
		
		public static bool IsOutdated
		{
			get;
			set;
		}

		/// <summary>
		/// アセットバンドルのVersion管理
		/// </summary>
		public static int ABVersion
		{
			get;
			set;
		}
	}
}
