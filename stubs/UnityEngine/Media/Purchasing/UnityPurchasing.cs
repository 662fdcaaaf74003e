// Stand-in for UnityEngine.Purchasing.UnityPurchasing: the billing stand-in, which answers unpaid.
namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		// Stand-in only, for tests: lets the next purchase go through once; every other purchase is declined.
		public static bool allowNextPurchase;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			builder.m_Store.m_Listener = listener;
			listener.OnInitialized(builder.m_Store, builder.m_Store);
		}
	}
}
