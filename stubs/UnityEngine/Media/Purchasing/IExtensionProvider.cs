// Stand-in for UnityEngine.Purchasing.IExtensionProvider.
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
	}
}
