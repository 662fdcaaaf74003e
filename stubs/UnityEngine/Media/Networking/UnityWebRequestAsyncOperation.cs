// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation: done when its request is.
namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			webRequest = request;
		}

		public UnityWebRequest webRequest { get; private set; }

		public override bool isDone
		{
			get { return webRequest.isDone; }
		}

		public override float progress
		{
			get { return webRequest.downloadProgress; }
		}
	}
}
