// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder: collects the products for the billing stand-in.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal readonly StandInStore m_Store = new StandInStore();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>() where T : IStoreConfiguration
		{
			return (T)(IStoreConfiguration)m_Store;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Store.AddProduct(id, type);
			return this;
		}
	}
}
