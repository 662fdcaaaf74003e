// Stand-in for UnityEngine.AssetBundleRequest: an asset load from a bundle, done at once.
namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object[] assets)
		{
			allAssets = assets;
			SetDone();
		}

		public Object[] allAssets { get; private set; }

		public Object asset
		{
			get { return allAssets.Length > 0 ? allAssets[0] : null; }
		}
	}
}
