// Stand-in for UnityEngine.AssetBundleCreateRequest: a bundle load, done at once since the bytes are at hand.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle)
		{
			assetBundle = bundle;
			SetDone();
		}

		public AssetBundle assetBundle { get; private set; }
	}
}
