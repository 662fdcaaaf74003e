// Stand-in for UnityEngine.ShaderVariantCollection: nothing is compiled or drawn here, so warming up does nothing.
namespace UnityEngine
{
	public sealed class ShaderVariantCollection : Object
	{
		public void WarmUp()
		{
		}
	}
}
