// The billing stand-in's store: declines every purchase unless UnityPurchasing.allowNextPurchase is set.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	internal class StandInStore : IStoreController, IExtensionProvider, IGooglePlayConfiguration
	{
		internal IStoreListener m_Listener;
		private readonly List<Product> m_Products = new List<Product>();

		public ProductCollection products
		{
			get { return new ProductCollection(m_Products.ToArray()); }
		}

		internal void AddProduct(string id, ProductType type)
		{
			m_Products.Add(new Product(new ProductDefinition(id, type)));
		}

		public void SetPublicKey(string key)
		{
		}

		public void InitiatePurchase(string productId)
		{
			InitiatePurchase(productId, "");
		}

		public void InitiatePurchase(string productId, string payload)
		{
			Product product = m_Products.Find(p => p.definition.id == productId);
			if (product == null)
			{
				m_Listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (!UnityPurchasing.allowNextPurchase)
			{
				m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			UnityPurchasing.allowNextPurchase = false;
			string transaction = Guid.NewGuid().ToString("N");
			string json = JsonConvert.SerializeObject(new { orderId = transaction, productId = productId, developerPayload = payload });
			string inner = JsonConvert.SerializeObject(new { json = json, signature = "" });
			product.receipt = JsonConvert.SerializeObject(new { Store = "StandIn", TransactionID = transaction, Payload = inner });
			if (m_Listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
			{
				product.receipt = null;
			}
		}

		public void ConfirmPendingPurchase(Product product)
		{
			product.receipt = null;
		}
	}
}
