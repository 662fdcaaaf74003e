// Stand-in for UnityEngine.ResourceRequest: a Resources load, done at once since the files are local.
namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest(Object asset)
		{
			this.asset = asset;
			SetDone();
		}

		public Object asset { get; private set; }
	}
}
