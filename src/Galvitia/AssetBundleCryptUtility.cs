namespace Galvitia
{
	namespace AssetBundles
	{
		/// <summary>
		/// Decryption of encrypted bundles. The bundles served here are plain, so this decodes
		/// nothing: dst is null and a bundle that is not plain fails to load.
		/// </summary>
		public class AssetBundleCryptUtility
		{
			public bool DecryptAsset(byte[] src, out byte[] dst)
			{
				dst = null;
				return false;
			}
		}
	}
}
