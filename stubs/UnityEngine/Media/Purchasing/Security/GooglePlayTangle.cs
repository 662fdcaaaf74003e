// Stand-in for the generated UnityEngine.Purchasing.Security.GooglePlayTangle, which hides the store's public key: no key here.
namespace UnityEngine.Purchasing.Security
{
	public static class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
