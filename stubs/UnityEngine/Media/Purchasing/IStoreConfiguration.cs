// Stand-in for UnityEngine.Purchasing.Extension.IStoreConfiguration.
namespace UnityEngine.Purchasing.Extension
{
	public interface IStoreConfiguration
	{
	}
}
