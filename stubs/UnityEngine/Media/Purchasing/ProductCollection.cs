// Stand-in for UnityEngine.Purchasing.ProductCollection.
namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; private set; }
	}
}
