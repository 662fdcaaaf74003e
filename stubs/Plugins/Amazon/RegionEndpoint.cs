// Stand-in for the AWS SDK's Amazon.RegionEndpoint: a region named by its system name.
namespace Amazon
{
	public class RegionEndpoint
	{
		public string SystemName { get; private set; }

		private RegionEndpoint(string systemName)
		{
			SystemName = systemName;
		}

		public static RegionEndpoint GetBySystemName(string systemName)
		{
			return new RegionEndpoint(systemName);
		}
	}
}
