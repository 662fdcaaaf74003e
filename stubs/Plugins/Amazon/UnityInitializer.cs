// Stand-in for the AWS SDK's Amazon.UnityInitializer: the component that sets the SDK up on a GameObject.
using UnityEngine;

namespace Amazon
{
	public class UnityInitializer : MonoBehaviour
	{
		public static void AttachToGameObject(GameObject gameObject)
		{
			gameObject.AddComponent<UnityInitializer>();
		}
	}
}
