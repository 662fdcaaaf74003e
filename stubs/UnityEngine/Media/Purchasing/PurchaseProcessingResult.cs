// Stand-in for UnityEngine.Purchasing.PurchaseProcessingResult.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}
}
