// Stand-in for UnityEngine.Purchasing.Extension.IPurchasingModule (a store module).
namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule
	{
	}
}
