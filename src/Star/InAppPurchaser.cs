/*
 * Wraps Unity IAP as a singleton store listener. AddProducts builds a catalog of consumables and
 * starts initialization. The store callbacks record the controller, products that already hold
 * receipts, purchase results and failure texts, and callers poll InitializeResult and
 * GetPurchaseState. A purchase delivered by ProcessPurchase is left pending in m_PendingProduct so
 * its payload, receipt and signature can be read before ConfirmPurchase finishes it. Products with
 * receipts found at initialization go into m_RestoreProducts, are read by index, are confirmed
 * through RestoreProduct and are dropped by ClearRestoreProduct. The receipt and restore queries
 * return empty, zero, false or Failure until initialization succeeds.
 */
#define ____LOG_IAP
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Purchasing;



namespace Star
{
	public class InAppPurchaser : SingletonMonoBehaviour<InAppPurchaser>, IStoreListener
	{
		/// <summary>
		/// JsonUtility fills this from the JSON in Product.receipt by field name, so Store,
		/// TransactionID and Payload must keep these exact names to be read.
		/// </summary>
		private class Receipt
		{
			public string Store;
			public string TransactionID;
			public string Payload;
		}
		/// <summary>
		/// The Android receipt readers parse this from Receipt.Payload: json holds the store's
		/// purchase data and signature holds its signature.
		/// </summary>
		private class Payload
		{
			public string json;
			public string signature;
		}

		public enum eInitializeResult
		{
			NOTYET = 0,
			SUCCESS,
			FAILURE,
			NO_CONNECTION,
		}

		public enum PurchaseState
		{
			None = 0,
			Processing,
			Success,
			Failure,
		}

		/// <summary>
		/// Set in OnInitialized and null until the store reports success; Purchase and
		/// RestoreProduct check it before use.
		/// </summary>
		private IStoreController m_Controller = null;

        private ConfigurationBuilder m_Builder = null;
		private eInitializeResult m_InitializeStatus = eInitializeResult.NOTYET;

		private PurchaseState m_PurchaseState = PurchaseState.None;

		private PurchaseFailureReason m_ErrorReason = PurchaseFailureReason.Unknown;
		private string m_ErrorTitle = null;
		private string m_ErrorMessage = null;

		/// <summary>
		/// The last product delivered by ProcessPurchase outside restore mode, kept unconfirmed
		/// until ConfirmPurchase clears it.
		/// </summary>
		private Product m_PendingProduct = null;
		/// <summary>
		/// When true, ProcessPurchase files products with receipts into m_RestoreProducts instead
		/// of m_PendingProduct.
		/// </summary>
		private bool m_isRestoreCall = false;
		/// <summary>
		/// AddProducts clears this and OnInitialized sets it; InitializeResult reports NOTYET while
		/// it is false.
		/// </summary>
		private bool m_isRestoreFinish = false;

		/// <summary>
		/// Products that arrived with a receipt and are not yet cleared, indexed by the GetRestore
		/// methods and RestoreProduct.
		/// </summary>
		List<Product> m_RestoreProducts = new List<Product>();

		/// <summary>
		/// IDs confirmed through RestoreProduct, kept without duplicates, so that
		/// ClearRestoreProduct can remove every matching product at once.
		/// </summary>
		List<string> m_RestoredProductIDs = new List<string>();
		
		/// <summary>
		/// Reports SUCCESS only when OnInitialized has also set m_isRestoreFinish; FAILURE,
		/// NO_CONNECTION and NOTYET pass through unchanged.
		/// </summary>
		public eInitializeResult InitializeResult
		{
			get
			{ 
				if(m_InitializeStatus == eInitializeResult.SUCCESS)
				{
					if(m_isRestoreFinish)
					{
						return eInitializeResult.SUCCESS;
					}
					else
					{
						return eInitializeResult.NOTYET;
					}
				}
				else
				{
					return m_InitializeStatus;
				}
			}
		}
		
		public bool InitializeSuccess
		{
			get
			{
				return (InitializeResult == eInitializeResult.SUCCESS);
			}
		}

		public string GetErrorTitle()
		{
			return m_ErrorTitle;
		}
		public string GetErrorMessage()
		{
			return m_ErrorMessage;
		}
		public PurchaseFailureReason GetErrorReason()
		{
			return m_ErrorReason;
		}
		
		/// <summary>
		/// Both log helpers carry the Conditional attribute, so their calls and argument evaluation
		/// are compiled only while ____LOG_IAP is defined, as at the top of this file.
		/// </summary>
		[Conditional("____LOG_IAP")]
		static private void LOG(System.Object o)
		{
			UnityEngine.Debug.Log("[IAP]" + o);
		}

		[Conditional("____LOG_IAP")]
		static private void LOGF(string format, params object[] args)
		{
			UnityEngine.Debug.LogFormat("[IAP]" + format, args);
		}

		/// <summary>
		/// Rebuilds the configuration on every call, registers each ID as a consumable, then resets
		/// the purchase and initialization state. With no network it sets NO_CONNECTION and never
		/// calls the store, so initialization starts only on a later call.
		/// </summary>
		public void AddProducts(System.Collections.Generic.List<string> productIDs)
		{
			LOGF("AddProducts >>> productID num:{0}", productIDs.Count);

			StandardPurchasingModule module = StandardPurchasingModule.Instance ();
			m_Builder = ConfigurationBuilder.Instance (module);
			// The tangled bytes are Base64-encoded and handed to SetPublicKey as the Google Play
			// public key.
			string pblickKey = Convert.ToBase64String(UnityEngine.Purchasing.Security.GooglePlayTangle.Data());
			m_Builder.Configure<IGooglePlayConfiguration>().SetPublicKey(pblickKey);

			for(int i = 0 ; i < productIDs.Count ; i++)
			{
				m_Builder.AddProduct(productIDs[i], ProductType.Consumable);
			}


			m_PurchaseState = PurchaseState.None;

			// Both flags are reset before Initialize so that InitializeResult reads NOTYET until
			// OnInitialized or OnInitializeFailed answers.
			m_InitializeStatus = eInitializeResult.NOTYET;
			m_isRestoreFinish = false;

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				m_InitializeStatus = eInitializeResult.NO_CONNECTION;
			}
			else
			{
				UnityPurchasing.Initialize (this, m_Builder);
			}
		}

		/// <summary>
		/// Starts a purchase only after full initialization and otherwise sets Failure at once
		/// without contacting the store. The error fields are cleared first so that a later
		/// OnPurchaseFailed supplies fresh text. The outcome arrives later through ProcessPurchase
		/// or OnPurchaseFailed, which move the state from Processing to Success or Failure.
		/// </summary>
		public void Purchase(string productID, string payload)
		{
			if ((InitializeSuccess) == true &&(m_Controller!=null))
			{
				LOGF("Purchase Success >>> productID:{0}, payload:{1}", productID, payload);
				m_PurchaseState = PurchaseState.Processing;

				m_ErrorTitle = string.Empty;
				m_ErrorMessage = string.Empty;
				m_ErrorReason = PurchaseFailureReason.Unknown;

				// The payload goes to the store only on Android; other platforms use the overload
				// without it.
				if (Application.platform == RuntimePlatform.Android)
				{
					m_Controller.InitiatePurchase(productID, payload);
				}
				else
				{
					m_Controller.InitiatePurchase(productID);
				}

			}
			else
			{
				LOGF("Purchase Failed >>> productID:{0}, payload:{1}", productID, payload);
				m_PurchaseState = PurchaseState.Failure;

			}
		}

		/// <summary>
		/// Reports Failure whenever initialization is incomplete, whatever state is stored.
		/// </summary>
		public PurchaseState GetPurchaseState()
		{
			if ((InitializeSuccess) == true)
			{
				return m_PurchaseState;
			}
			else
			{
				return PurchaseState.Failure;
			}
		}
		
		/// <summary>
		/// Confirms the pending purchase with the store, which ends its Pending status, and drops
		/// the reference even when not initialized.
		/// </summary>
		public void ConfirmPurchase()
		{

			if ((InitializeSuccess == true) && (m_PendingProduct != null) )
			{
				m_Controller.ConfirmPendingPurchase(m_PendingProduct);
			}
			m_PendingProduct = null;
		}
		
		public bool IsRestrictedPurchase()
		{
			return false;
		}

		public string GetPayload()
		{
			if ((InitializeSuccess == true) && (m_PendingProduct != null) )
			{
				// Product.receipt is JSON, and only its Payload field is returned.
				Receipt receipt = JsonUtility.FromJson<Receipt>(m_PendingProduct.receipt);
				return receipt.Payload;
			}
			return string.Empty;
		}
		/// <summary>
		/// Unwraps two JSON layers, first the receipt and then its Payload, and returns the inner
		/// json string UTF-8 encoded as Base64. GetSignature reads the matching signature from the
		/// same inner layer.
		/// </summary>
		public string GetReceiptAndroid()
		{
			if ((InitializeSuccess == true) && (m_PendingProduct != null) )
			{
				Receipt receipt = JsonUtility.FromJson<Receipt>(m_PendingProduct.receipt);
				Payload originalJson = JsonUtility.FromJson<Payload>(receipt.Payload);
				string receiptString = originalJson.json;

				LOG("---- GetReceiptAndroid start ----");
				LOG("---- GetReceiptAndroid end ----");

				byte[] bin = System.Text.Encoding.UTF8.GetBytes(receiptString);
				return System.Convert.ToBase64String(bin);
			}
			return string.Empty;
		}

		public string GetSignature()
		{
			if ((InitializeSuccess == true) && (m_PendingProduct != null) )
			{
				Receipt receipt = JsonUtility.FromJson<Receipt>(m_PendingProduct.receipt);
				Payload originalJson = JsonUtility.FromJson<Payload>(receipt.Payload);
				return originalJson.signature;
			}
			return string.Empty;
		}

		/// <summary>
		/// The index runs from 0 to GetRestoreReceiptCount() - 1; the Count check only covers an
		/// empty list.
		/// </summary>
		public string GetRestorePayload(int index)
		{
			if ((InitializeSuccess == true) && (m_RestoreProducts.Count > 0) )
			{
				Receipt receipt = JsonUtility.FromJson<Receipt>(m_RestoreProducts[index].receipt);
				return receipt.Payload;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Applies the same two-layer decoding as GetReceiptAndroid to the restore product at
		/// index.
		/// </summary>
		public string GetRestoreReceiptAndroid(int index)
		{
			if ((InitializeSuccess == true) && (m_RestoreProducts.Count > 0) )
			{
				Receipt receipt = JsonUtility.FromJson<Receipt>(m_RestoreProducts[index].receipt);
				Payload originalJson = JsonUtility.FromJson<Payload>(receipt.Payload);
				string receiptString = originalJson.json;
				byte[] bin = System.Text.Encoding.UTF8.GetBytes(receiptString);
				string base64String = System.Convert.ToBase64String(bin);
				LOG("---- GetRestoreReceiptAndroid start ----");
				LOG("---- GetRestoreReceiptAndroid end ----");
				return base64String;
			}
			return string.Empty;
		}
		
		public string GetRestoreSignatureAndroid(int index)
		{
			if ((InitializeSuccess == true) && (m_RestoreProducts.Count > 0) )
			{
				Receipt receipt = JsonUtility.FromJson<Receipt>(m_RestoreProducts[index].receipt);
				Payload originalJson = JsonUtility.FromJson<Payload>(receipt.Payload);
				return originalJson.signature;
			}
			return string.Empty;
		}
		
		public bool IsNeedRestoreProduct()
		{
			if ((InitializeSuccess == true) && (m_RestoreProducts.Count > 0))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		public int GetRestoreReceiptCount()
		{
			if ((InitializeSuccess == true) )
			{
				return m_RestoreProducts.Count;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Confirms the restore product at index but leaves it in m_RestoreProducts and only
		/// records its ID, so indexes stay stable until ClearRestoreProduct runs.
		/// </summary>
		public void RestoreProduct(int index)
		{

			if ((InitializeSuccess == true) && (m_Controller!=null))
			{
				m_Controller.ConfirmPendingPurchase(m_RestoreProducts[index]);
				if(!m_RestoredProductIDs.Contains(m_RestoreProducts[index].definition.id))
				{
					m_RestoredProductIDs.Add(m_RestoreProducts[index].definition.id);
				}
			}
	
		}

		/// <summary>
		/// Removes every restore product whose ID was recorded, which can be several per ID, then
		/// empties the ID list. Example: products [A, B, A] with A recorded leave [B], so index 0
		/// now refers to B.
		/// </summary>
		public void ClearRestoreProduct()
		{
			LOGF("ClearRestoreProduct() >>> InitializeSuccess:{0}, m_RestoredProductIDs.Count:{1}", InitializeSuccess, m_RestoredProductIDs.Count);

			if ((InitializeSuccess == true))
			{
				foreach(string productID in m_RestoredProductIDs)
				{
					m_RestoreProducts.RemoveAll((_product) =>
					{
						if(productID == _product.definition.id)
							return true;
						else
							return false;
					});
					LOGF("ClearRestoreProduct() >>> restored productID:{0}", productID);
				}

				m_RestoredProductIDs.Clear();
				
				
			}

		}

		/// <summary>
		/// Stores the controller and collects every product that already has a receipt into
		/// m_RestoreProducts. SUCCESS is set only afterwards, so InitializeResult turns SUCCESS
		/// with the restore list already filled. The second pass only counts receipts for the log.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			LOG("OnInitialized() start");
			m_Controller = controller;
			m_isRestoreCall = false;
			m_isRestoreFinish = true;

			foreach(var item in m_Controller.products.all)
			{
				if(item.hasReceipt)
				{
					m_RestoreProducts.Add(item);
				}

			}
			int unfulfillableCount = 0;
			foreach(var item in m_Controller.products.all)
			{
				if(item.hasReceipt)
				{
					unfulfillableCount++;
				}

			}



			LOGF("OnInitialized() >>> hasReceiptCount{0}", unfulfillableCount);

			m_InitializeStatus = eInitializeResult.SUCCESS;

			LOG("OnInitialized() end");
		}

		/// <summary>
		/// Sets FAILURE; the reason is only logged.
		/// </summary>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			LOGF("OnInitializeFailed() >>> error:{0}", error);
			m_InitializeStatus = eInitializeResult.FAILURE;
		}
		
		/// <summary>
		/// Returns Pending every time, so the store keeps the transaction open until
		/// ConfirmPendingPurchase runs through ConfirmPurchase or RestoreProduct. Outside restore
		/// mode the product replaces m_PendingProduct, and the state becomes Success in both modes.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			LOGF ("ProcessPurchase() >>> productID:{0}, isRestoreCall:{1}", e.purchasedProduct.definition.storeSpecificId, m_isRestoreCall);

			if (m_isRestoreCall)
			{
				if(e.purchasedProduct.hasReceipt)
				{
					m_RestoreProducts.Add(e.purchasedProduct);
				}
			}
			else
			{
				m_PendingProduct = e.purchasedProduct;
			}
			
			m_PurchaseState = PurchaseState.Success;
			return PurchaseProcessingResult.Pending;
		}

		/// <summary>
		/// Stores the reason and looks up its title and message text through GameSystem's DbMng;
		/// any reason not listed falls back to the Unknown texts. The state is set to Failure last.
		/// </summary>
		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			m_ErrorReason = p;
			switch(m_ErrorReason)
			{
				case PurchaseFailureReason.PurchasingUnavailable:
					m_ErrorTitle = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_PurchasingUnavailable_Title);
					m_ErrorMessage = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_PurchasingUnavailable);
					break;
				
				case PurchaseFailureReason.ExistingPurchasePending:
					m_ErrorTitle = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_ExistingPurchasePending_Title);
					m_ErrorMessage = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_ExistingPurchasePending);
					break;
				
				case PurchaseFailureReason.ProductUnavailable:
					m_ErrorTitle = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_ProductUnavailable_Title);
					m_ErrorMessage = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_ProductUnavailable);
					break;
				
				case PurchaseFailureReason.SignatureInvalid:
					m_ErrorTitle = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_SignatureInvalid_Title);
					m_ErrorMessage = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_SignatureInvalid);
					break;
				
				case PurchaseFailureReason.UserCancelled:
					m_ErrorTitle = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_UserCancelled_Title);
					m_ErrorMessage = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_UserCancelled);
					break;
					
				case PurchaseFailureReason.PaymentDeclined:
					m_ErrorTitle = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_PaymentDeclined_Title);
					m_ErrorMessage = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_PaymentDeclined);
					break;
					
				case PurchaseFailureReason.DuplicateTransaction:
					m_ErrorTitle = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_DuplicateTransaction_Title);
					m_ErrorMessage = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_DuplicateTransaction);
					break;
				
				default:
					m_ErrorTitle = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_Unknown_Title);
					m_ErrorMessage = GameSystem.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPFailureReason_Unknown);
					break;
			}
			
			LOGF(
				"OnPurchaseFailed() >>> reason:{0}, errormessage:{1}",
				m_ErrorReason,
				m_ErrorMessage
			);
			
			m_PurchaseState = PurchaseState.Failure;
		}
	}
}
