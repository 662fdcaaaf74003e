// Stand-in for UnityEngine.Purchasing.IStoreController.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void InitiatePurchase(string productId, string payload);
		void ConfirmPendingPurchase(Product product);
	}
}
