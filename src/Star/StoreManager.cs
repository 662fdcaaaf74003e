/*
 * Runs the in-app store flow against the game server and the store purchaser: it loads the product
 * list, registers its product IDs with the purchaser, sends any pending receipts for restore one
 * by one, and buys a product in three stages (server payload, store purchase, receipt check).
 * Update must be called repeatedly, because it alone polls the purchaser and moves m_Step forward,
 * while server callbacks set m_Step to let the next Update continue. Each request keeps its
 * completion callback in a field, so starting a second request of the same kind before the first
 * answers replaces the earlier callback. The define below keeps the LOG and LOGF calls compiled
 * in.
 */
#define ____LOG_STORE

using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

namespace Star
{
	public sealed class StoreManager
	{
		/// <summary>
		/// Server product data copied in by wwwConvert; m_ProductID holds the sku that is given to
		/// the purchaser, while m_ID is the server ID used by GetProduct and Purchase.
		/// </summary>
		public class Product
		{
			public int m_ID = 0;
			public string m_ProductID;
			public string m_Name;
			public string m_Desc;
			/// <summary>
			/// Compared with m_AvailableBalance in IsAvailableProduct.
			/// </summary>
			public long m_Price = 0;
			public long m_UnlimitedGem = 0;
			public long m_LimitedGem = 0;
			public int m_Limit = 0;
			public int m_LinkID = 0;
			/// <summary>
			/// Sort key for CompareSortProduct: lower values come first in m_Products.
			/// </summary>
			public int m_uiPriority = 0;
			public StoreDefine.eUIType m_uiType;
		}

		/// <summary>
		/// One server purchase record, filled by the PlayerPurchase overload of wwwConvert.
		/// </summary>
		public class PurchaseLog
		{
			public string m_Name;
			public long m_Price = 0;
			public System.DateTime m_Date;
		}

		/// <summary>
		/// The restore path runs InitializeProducts_Wait, then RestoreFirst, then RestoreAPI,
		/// RestoreAPI_Wait and RestoreFinish in a loop. The purchase path runs PurchaseIAP_Wait,
		/// then PurchaseSendReceiptAPI_Wait. The _Wait states that Update leaves as they are end
		/// only through a server callback.
		/// </summary>
		private enum eStep
		{
			None = -1,
			InitializeProducts_Wait,
			RestoreFirst,
			RestoreAPI,
			RestoreAPI_Wait,
			RestoreFinish,
			PurchaseIAP_Wait,
			PurchaseSendReceiptAPI_Wait,
		}

		/// <summary>
		/// Refreshed from the server by the product list response and the payload response.
		/// </summary>
		private long m_MonthlyAmount;
		/// <summary>
		/// IsAvailableProduct treats -1 as having no balance limit, so every product passes.
		/// </summary>
		private long m_AvailableBalance;
		/// <summary>
		/// Position in the purchaser's restore receipts: set to 0 in RestoreFirst and raised by one
		/// in RestoreFinish.
		/// </summary>
		private int m_RestoreIndex;
		private List<Product> m_Products = new List<Product>();
		private List<PurchaseLog> m_PurchaseLogs = new List<PurchaseLog>();
		private eStep m_Step = eStep.None;

		private InAppPurchaser m_InAppPurchaser;
		/// <summary>
		/// Looks up the purchaser singleton on first use and keeps it in m_InAppPurchaser for later
		/// calls.
		/// </summary>
		private InAppPurchaser IAP
		{
			get
			{
				if (m_InAppPurchaser == null)
				{
					m_InAppPurchaser = SingletonMonoBehaviour<InAppPurchaser>.Inst;
				}
				return m_InAppPurchaser;
			}
		}

		public StoreManager()
		{
		}

		/// <summary>
		/// 月額支払い額(円).
		/// </summary>
		public long GetMonthlyAmount()
		{
			return m_MonthlyAmount;
		}

		/// <summary>
		/// 残高(円).
		/// </summary>
		public long GetAvailableBalance()
		{
			return m_AvailableBalance;
		}

		/// <summary>
		/// 月額の課金額の上限値.
		/// </summary>
		public int GetMonthlyPurchaseAmount()
		{
			// Only the two age bands have a cap read from the define table; any other age, None
			// included, gives -1.
			switch (SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Age)
			{
				case eAgeType.Age15:
					return (int)StarDefineDB_Ext.GetValue(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB, eStarDefineDB.MonthlyPurchaseAmount_Under15);
				case eAgeType.Age16_19:
					return (int)StarDefineDB_Ext.GetValue(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.StarDefineDB, eStarDefineDB.MonthlyPurchaseAmount_From16To19);
			}
			return -1;
		}

		/// <summary>
		/// 商品.
		/// </summary>
		public List<Product> GetProducts()
		{
			return m_Products;
		}
		/// <summary>
		/// Linear search that returns the first product with a matching m_ID, or null when none
		/// matches.
		/// </summary>
		public Product GetProduct(int id)
		{
			if (m_Products != null)
			{
				for (int index = 0; index < m_Products.Count; index++)
				{
					if (m_Products[index].m_ID == id)
					{
						return m_Products[index];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// 購入ログ.
		/// </summary>
		public List<PurchaseLog> GetPurchaseLogs()
		{
			return m_PurchaseLogs;
		}

		/// <summary>
		/// 商品を購入可能かどうか.
		/// </summary>
		/// <returns><c>true</c>, if available product was ised, <c>false</c> otherwise.</returns>
		/// <param name="product">Product.</param>
		public bool IsAvailableProduct( Product product )
		{
			//月額の残高が存在しないか
			if( m_AvailableBalance == -1L ){ return true; }

			//商品の値段で超えるかいないか
			if( m_AvailableBalance >= product.m_Price ){ return true; }

			// Example: with a balance of 500, a price of 500 returns true above because the check
			// is inclusive, and a price of 600 falls through to false.
			return false;
		}

		/// <summary>
		/// 未購入にリセット.
		/// ページ遷移やフローの途中でタイトルに戻る時に呼ぶ.
		/// </summary>
		public void ForceResetOnReturnTitle()
		{
			// Only the step is reset; stored callbacks, m_RequestedProduct and m_RestoreIndex keep
			// their values.
			m_Step = eStep.None;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public void Update()
		{
			switch( m_Step )
			{
				case eStep.InitializeProducts_Wait:
				{
					// NOTYET keeps this state, so every Update polls again until the purchaser
					// reports a result.
					if (IAP.InitializeResult != InAppPurchaser.eInitializeResult.NOTYET)
					{
						LOGF("InitializeProducts_Wait >>> IAP.InitializeResult:{0}", IAP.InitializeResult);
						switch (IAP.InitializeResult)
						{
							case InAppPurchaser.eInitializeResult.SUCCESS:
							{
								// Receipts the purchaser still holds are sent to the server before
								// initialization is reported as done.
								if (IAP.IsNeedRestoreProduct())
								{
									m_Step = eStep.RestoreFirst;
								}
								else
								{
									OnInitializeProducts(false);
								}
							}
							break;

							// On failure or no connection, OnInitializeProducts(true) empties
							// m_Products, even though the server list was loaded.
							case InAppPurchaser.eInitializeResult.FAILURE:
							case InAppPurchaser.eInitializeResult.NO_CONNECTION:
							{
								OnInitializeProducts(true);
							}
							break;
						}
					}
				}
				break;

				case eStep.RestoreFirst:
				{
					LOG( "RestoreFirst" );
					// Restore always begins again from the first receipt.
					m_RestoreIndex = 0;
					m_Step = eStep.RestoreAPI;
				}
				break;

				case eStep.RestoreAPI:
				{
					LOG( "RestoreAPI" );

					string receipt = null;
					string signature = null;

					receipt = IAP.GetRestoreReceiptAndroid(m_RestoreIndex);
					signature = IAP.GetRestoreSignatureAndroid(m_RestoreIndex);

					// Moving to the wait state before sending stops the next Update from sending
					// the same receipt again, and makes the callback's RestoreFinish the last
					// write.
					m_Step = eStep.RestoreAPI_Wait;
					Request_SendReceipt(receipt, signature, OnCompleteSendReceiptByRestore);
				}
				break;

				// OnCompleteSendReceiptByRestore moves this state to RestoreFinish.
				case eStep.RestoreAPI_Wait:
				{
				}
				break;

				case eStep.RestoreFinish:
				{
					LOGF("RestoreFinish >>> restoreIndex:{0}, restoreRecipeCount:{1}", m_RestoreIndex, IAP.GetRestoreReceiptCount());

					// Example with two receipts: index 0 becomes 1, 2 <= 1 is false, so receipt 1
					// is sent; next time index becomes 2, 2 <= 2 holds, and restore ends.
					m_RestoreIndex++;
					if (IAP.GetRestoreReceiptCount() <= m_RestoreIndex)
					{
						// The purchaser's restore list is cleared only after every index has been
						// sent, then initialization is reported as a success.
						IAP.ClearRestoreProduct();
						OnInitializeProducts(false);
					}
					else
					{
						m_Step = eStep.RestoreAPI;
					}
				}
				break;

				case eStep.PurchaseIAP_Wait:
				{
					InAppPurchaser.PurchaseState purchaseState = IAP.GetPurchaseState();
					LOGF( "Purchase_Wait >>> purchaseState:{0}", purchaseState );
					if( purchaseState == InAppPurchaser.PurchaseState.Processing )
					{
						// Leaves the switch with the step unchanged, so the next Update polls the
						// purchase state again.
						break;
					}
					
					// Closes the icon that OnCompleteGetPayload opened before the store purchase.
					SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
					
					if( purchaseState == InAppPurchaser.PurchaseState.Success )
					{
						LOG("Purchase_Wait >>> SUCCESS");
						// Set before the request for the same reason as in RestoreAPI;
						// OnCompleteSendReceiptByPurchase later returns the step to None.
						m_Step = eStep.PurchaseSendReceiptAPI_Wait;
						string receipt = null;
						string signature = null;
						receipt = IAP.GetReceiptAndroid();
						signature = IAP.GetSignature();
						Request_SendReceipt(receipt, signature, OnCompleteSendReceiptByPurchase);
					}
					else
					{
						PurchaseFailureReason reason = IAP.GetErrorReason();
						string message_title = IAP.GetErrorTitle();
						string message = IAP.GetErrorMessage();
										
						LOGF("Purchase_Wait >>> FAILED... reason:{0}", reason);

						// On a store failure the flow ends here and m_OnCompletePurchase is not
						// called.
						m_Step = eStep.None;

						APIUtility.ShowErrorWindowOk(message_title, message, null);
					}
				}
				break;

				// OnCompleteSendReceiptByPurchase ends this state.
				case eStep.PurchaseSendReceiptAPI_Wait:
				{
				}
				break;
			}
		}

		/// <summary>
		/// Ends product initialization: the step goes to None, an error empties the list, and the
		/// stored callback runs in both cases.
		/// </summary>
		void OnInitializeProducts(bool isError)
		{
			LOGF("OnInitializeProducts() >>> isError:{0}", isError);
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
			m_Step = eStep.None;

			if( isError == true )
			{
				m_Products.Clear();
			}

			Action_Ext.Call( this.m_OnCompleteInitializeProduct );
		}

		/// <summary>
		/// 購入リストア時のレシート送信処理の完了コールバック.
		/// </summary>
		void OnCompleteSendReceiptByRestore( WWWTypes.ResultCode resultCode )
		{
			LOGF("OnCompleteSendReceiptByRestore() >>> resultCode:{0}, restoreIndex:{1}", resultCode, m_RestoreIndex);
			// SUCCESS, GOOGLE_PLAY_ERROR and STORE_ALREADY_PURCHASED mark the current receipt as
			// restored in the purchaser; the other listed codes and any unlisted code leave it.
			switch( resultCode )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					IAP.RestoreProduct(m_RestoreIndex);
				}
				break;

				case WWWTypes.ResultCode.APP_STORE_ERROR:
				case WWWTypes.ResultCode.APP_STORE_INVALID_RECEIPT:
				{
				}
				break;

				case WWWTypes.ResultCode.GOOGLE_PLAY_ERROR:
				case WWWTypes.ResultCode.STORE_ALREADY_PURCHASED:
				{
					IAP.RestoreProduct(m_RestoreIndex);
				}
				break;

				case WWWTypes.ResultCode.GOOGLE_PLAY_INVALID_STATUS:
				case WWWTypes.ResultCode.STORE_ITEM_NOT_FOUND:
				{
				}
				break;
			}
			// Every result code moves on to RestoreFinish, so one receipt that fails does not stop
			// the loop.
			m_Step = eStep.RestoreFinish;
		}

		/// <summary>
		/// 購入時のレシート送信処理の完了コールバック.
		/// </summary>
		void OnCompleteSendReceiptByPurchase( WWWTypes.ResultCode resultCode )
		{
			LOGF("OnCompleteSendReceiptByPurchase() >>> resultCode:{0}", resultCode);
			switch( resultCode )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					// The store purchase is confirmed only after the server accepts the receipt,
					// and the caller gets back the product chosen in Purchase.
					IAP.ConfirmPurchase();
					Action_Ext.Call( m_OnCompletePurchase, m_RequestedProduct );
					break;
				}
				default:
				{
					// Any other code shows an error, and the purchase callback is not called.
					APIUtility.ShowErrorWindowOk( ResultExtension.ToMessageString( resultCode ), null );
					break;
				}
			}
			m_Step = eStep.None;
		}

		//============================================================
		// 認証
		//============================================================
		private System.Action m_OnCompleteSetAge;

		/// <summary>
		/// Holds the requested age until the server answers; it is written to user data only on
		/// success.
		/// </summary>
		private eAgeType m_RequestedAgeType = eAgeType.None;

		/// <summary>
		/// 年齢確認が必要かどうか.
		/// </summary>
		public bool IsNeedCheckAge()
		{
			// None means no age has been set yet, so the age check is still needed.
			if( SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Age == eAgeType.None )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 年齢設定リクエスト.
		/// </summary>
		public void Request_SetAge( eAgeType ageType, System.Action onComplete )
		{
			LOGF("Request_SetAge() >>> ageType:{0}", ageType);

			m_OnCompleteSetAge = onComplete;
			this.m_RequestedAgeType = ageType;

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();

			PlayerRequestTypes.Setage param = new PlayerRequestTypes.Setage();
			// The enum value is sent as its integer.
			param.age = (int)ageType;

			Galvitia.MeigewwwParam api = PlayerRequest.Setage( param, OnResponse_SetAge );
			Galvitia.NetworkQueueManager.Request( api );
		}

		/// <summary>
		/// 年齢設定レスポンス.
		/// </summary>
		private void OnResponse_SetAge( Galvitia.MeigewwwParam wwwParam )
		{
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();

			// A null response is dropped without calling m_OnCompleteSetAge.
			PlayerResponseTypes.Setage response = PlayerResponse.Setage( wwwParam, ResponseCommon.DialogType.None );
			if( response == null )
			{
				//通信中にキャンセルした場合は入ってきたResponseを破棄する.
				LOGF("OnResponse_SetAge() >>> error.");
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			LOGF("OnResponse_SetAge() >>> resultCode:{0}", resultCode);
			switch( resultCode )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.Age = m_RequestedAgeType;

					m_RequestedAgeType = eAgeType.None;

					Action_Ext.Call( this.m_OnCompleteSetAge );
				}
				break;

				default:
				{
					// The retry window gets wwwParam, so the same request can be sent again.
					APIUtility.ShowErrorWindowRetry(wwwParam, ResultExtension.ToMessageString( resultCode ) );
				}
				break;
			}
		}

		//============================================================
		// 商品一覧取得
		//============================================================
		private System.Action m_OnCompleteInitializeProduct;

		/// <summary>
		/// 商品一覧取得リクエスト.
		/// </summary>
		/// <param name="onComplete">商品リスト設定完了時のコールバック.</param>
		public void Request_InitializeProducts(System.Action onComplete)
		{
			LOG("Request_InitializeProducts()");

			m_OnCompleteInitializeProduct = onComplete;

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();

			STORERequestTypes.GetAll param = new STORERequestTypes.GetAll();
			param.platform = Platform.Get();
			// The environment value sent is fixed at 1.
			param.env = 1;
			LOGF("GetAll platform:{0}, env:{1}", param.platform, param.env);

			Galvitia.MeigewwwParam api = STORERequest.GetAll( param, OnResponse_StoreGetAll );
			Galvitia.NetworkQueueManager.Request( api );
		}

		/// <summary>
		/// 商品入れ替え.
		/// </summary>
		void OnResponse_StoreGetAll( Galvitia.MeigewwwParam wwwParam )
		{
			// On success the connecting icon stays open until OnInitializeProducts closes it after
			// the purchaser result and any restore.
			STOREResponseTypes.GetAll response = STOREResponse.GetAll( wwwParam, ResponseCommon.DialogType.None );
			if( response == null )
			{
				SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
				LOGF("OnResponse_StoreGetAll() >>> error.");
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			LOGF("OnResponse_StoreGetAll() >>> resultCode:{0}", resultCode);
			switch( resultCode )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					m_MonthlyAmount = response.monthlyAmount;
					m_AvailableBalance = response.availableBalance;

					// IDs are collected in server order before sorting and handed to the
					// purchaser.
					List<string> productIDs = new List<string>();
					m_Products.Clear();
					for( int i=0; i<response.products.Length; i++ )
					{
						Product product = new Product();
						wwwConvert(response.products[i], product);
						m_Products.Add( product );
						productIDs.Add(product.m_ProductID);
					}
					// The stable sort keeps server order among products with equal m_uiPriority.
					Sort.StableSort( m_Products, CompareSortProduct );

					LOGF("monthlyAmount:{0}, availableBalance:{1}, productIDs.Count:{2}", m_MonthlyAmount, m_AvailableBalance, productIDs.Count);

					// Set before AddProducts so that Update starts polling InitializeResult.
					m_Step = eStep.InitializeProducts_Wait;
					IAP.AddProducts(productIDs);
				}
				break;

				default:
				{
					SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
					APIUtility.ShowErrorWindowRetry( wwwParam, ResultExtension.ToMessageString( resultCode ) );
				}
				break;
			}
		}

		/// <summary>
		/// Copies server fields field by field; uiType is cast to StoreDefine.eUIType without a
		/// range check.
		/// </summary>
		static void wwwConvert(WWWTypes.StoreProduct src, Product dest)
		{
			dest.m_ID = src.id;
			dest.m_ProductID = src.sku;
			dest.m_Name = src.name;
			dest.m_Desc = src.description;
			dest.m_Price = src.price;
			dest.m_UnlimitedGem = src.amount1;
			dest.m_LimitedGem = src.amount2;
			dest.m_Limit = src.limitNum;
			dest.m_LinkID = src.linkId;
			dest.m_uiPriority = src.uiPriority;
			dest.m_uiType = (StoreDefine.eUIType)src.uiType;
		}

		/// <summary>
		/// Example: priorities 1 and 3 return -1, so A comes before B; equal priorities return 0.
		/// </summary>
		static int CompareSortProduct( Product A, Product B )
		{
			if( A.m_uiPriority > B.m_uiPriority )
			{ return 1; }
			else if( A.m_uiPriority < B.m_uiPriority )
			{ return -1; }
			return 0;
		}

		//============================================================
		// 購入処理
		//============================================================
		private System.Action<Product> m_OnCompletePurchase;
		/// <summary>
		/// Set by Purchase and passed to m_OnCompletePurchase once the receipt succeeds.
		/// </summary>
		private Product m_RequestedProduct = null;

		/// <summary>
		/// 購入処理の開始.
		/// </summary>
		public bool Purchase( int id, System.Action<Product> onComplete )
		{
			// The callback is stored even when the ID is not found and false is returned.
			m_OnCompletePurchase = onComplete;

			m_RequestedProduct = null;
			for( int i=0; i<m_Products.Count; i++ )
			{
				if(m_Products[i].m_ID == id)
				{
					m_RequestedProduct = m_Products[i];
					break;
				}
			}
			if(m_RequestedProduct == null)
			{
				return false;
			}

			LOGF("Purchase() >>> m_ProductID:{0}", m_RequestedProduct.m_ProductID);

			// Returning true only means the payload request was sent, not that the purchase is
			// finished.
			Request_GetPayload( id, OnCompleteGetPayload);

			return true;
		}

		/// <summary>
		/// A null or empty payload shows the payload failure window;
		/// OnCloseErrorWindow_OnResponse_GetPayload also reaches this branch by passing null, so
		/// that window follows any earlier error window.
		/// </summary>
		void OnCompleteGetPayload(string payload)
		{
			LOGF("OnCompleteGetPayload() >>> payload:{0}", payload);
			if( string.IsNullOrEmpty( payload ) == false )
			{
				SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
				IAP.Purchase(m_RequestedProduct.m_ProductID, payload);
				// From here Update polls the purchaser in PurchaseIAP_Wait.
				m_Step = eStep.PurchaseIAP_Wait;
			}
			else
			{
				APIUtility.ShowErrorWindowOk( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage( eText_MessageDB.IAPGetPayloadFailed_Title ), SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage( eText_MessageDB.IAPGetPayloadFailed ), null );
			}
		}

		private System.Action<string> m_OnCompleteGetPayload;

		/// <summary>
		/// ペイロードを取得.
		/// </summary>
		private void Request_GetPayload( int id, System.Action<string> onComplete )
		{
			LOGF("Request_GetPayload() id:{0}", id);

			m_OnCompleteGetPayload = onComplete;

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();

			STORERequestTypes.GetGooglePayload param = new STORERequestTypes.GetGooglePayload();
			// The server ID is sent, not the sku.
			param.id = id;

			Galvitia.MeigewwwParam api = STORERequest.GetGooglePayload( param, OnResponse_GetPayload );
			Galvitia.NetworkQueueManager.Request( api );
		}

		/// <summary>
		/// ペイロード取得レスポンス.
		/// </summary>
		void OnResponse_GetPayload( Galvitia.MeigewwwParam wwwParam )
		{
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
			
			STOREResponseTypes.GetGooglePayload response = STOREResponse.GetGooglePayload( wwwParam, ResponseCommon.DialogType.None );
			if( response == null )
			{
				//通信中にキャンセルした場合は入ってきたResponseを破棄する.
				LOG("OnResponse_GetPayload() >>> error.");
				return;
			}
			
			WWWTypes.ResultCode resultCode = response.GetResult();
			LOGF("OnResponse_GetPayload() >>> resultCode:{0}", resultCode);
			switch( resultCode )
			{
				case WWWTypes.ResultCode.SUCCESS:
				// A gem overflow still updates both amounts, but instead of the payload it shows
				// the limit message, built from the monthly amount and the age cap from
				// GetMonthlyPurchaseAmount.
				case WWWTypes.ResultCode.PURCHASE_GEM_OVERFLOW:
				{
					LOGF("OnResponse_GetPayload() >>> payload:{0}", response.payload);
					m_MonthlyAmount = response.monthlyAmount;
					m_AvailableBalance = response.availableBalance;
					if (resultCode == WWWTypes.ResultCode.SUCCESS)
					{
						Action_Ext.Call(m_OnCompleteGetPayload, response.payload);
					}
					else
					{
						string strRestKakin = UIUtility.MoneyValueToString(m_MonthlyAmount);//月額支払い額
						string strMaxKakin = UIUtility.MoneyValueToString(GetMonthlyPurchaseAmount());//月額課金額の上限値
						string message = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPLimit, ResultExtension.ToMessageString(resultCode), strRestKakin, strMaxKakin);
						APIUtility.ShowErrorWindowOk(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextMessage(eText_MessageDB.IAPLimitTitle), message, OnCloseErrorWindow_OnResponse_GetPayload);
					}
				}
				break;

				default:
				{
					APIUtility.ShowErrorWindowOk(ResultExtension.ToMessageString(resultCode), OnCloseErrorWindow_OnResponse_GetPayload);
				}
				break;
			}
		}

		/// <summary>
		/// Passes null so that OnCompleteGetPayload takes its failure branch.
		/// </summary>
		void OnCloseErrorWindow_OnResponse_GetPayload()
		{
			Action_Ext.Call(m_OnCompleteGetPayload, null);
		}

		/// <summary>
		/// Shared by the restore and purchase paths; each call to Request_SendReceipt replaces the
		/// one before.
		/// </summary>
		private System.Action<WWWTypes.ResultCode> m_OnCompleteSendReceipt;

		/// <summary>
		/// レシート送信リクエスト.
		/// </summary>
		void Request_SendReceipt( string receipt, string signature, System.Action<WWWTypes.ResultCode> onComplete )
		{
			LOGF("Request_SendReceipt() >>> receipt:{0}, signature:{1}", receipt, signature);

			m_OnCompleteSendReceipt = onComplete;

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();

			STORERequestTypes.PurchaseGooglePlay param = new STORERequestTypes.PurchaseGooglePlay();
			param.receipt = receipt;
			param.signature = signature;

			Galvitia.MeigewwwParam api = STORERequest.PurchaseGooglePlay( param, OnResponse_SendReceipt );
			Galvitia.NetworkQueueManager.Request( api );
		}

		/// <summary>
		/// レシート送信レスポンス.
		/// </summary>
		void OnResponse_SendReceipt( Galvitia.MeigewwwParam wwwParam )
		{
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();

			STOREResponseTypes.PurchaseGooglePlay response = STOREResponse.PurchaseGooglePlay( wwwParam, ResponseCommon.DialogType.None );
			// After a null response the completion callback is not called, so the step stays in
			// its wait state.
			if( response == null )
			{
				//通信中にキャンセルした場合は入ってきたResponseを破棄する.
				LOG("OnResponse_SendReceipt() >>> error.");
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			LOGF("OnResponse_SendReceipt() >>> resultCode:{0}", resultCode);

			// User data is updated from the response whatever the result code is.
			if (response.player != null)
			{
				APIUtility.wwwToUserData(response.player, SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData);
			}

			switch( resultCode )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					// 購入時Event
					if (AppsFlyersHandler.Instance != null && response.purchased != null)
					{
						for (int i = 0; i < response.purchased.Length; i++)
						{
							// Tracks each purchased item with its price, its sku and the currency
							// code JPY.
							AppsFlyersHandler.Instance.TrackEvent_Purchase(response.purchased[i].price, response.purchased[i].sku, 0, "JPY");
						}
					}

					// The product list is rebuilt from the response and sorted the same way as in
					// OnResponse_StoreGetAll, but the IDs are not passed to the purchaser again.
					m_Products.Clear();
					for (int i = 0; i < response.products.Length; i++)
					{
						Product product = new Product();
						wwwConvert(response.products[i], product);
						m_Products.Add(product);
					}
					Sort.StableSort(m_Products, CompareSortProduct);
					Action_Ext.Call(m_OnCompleteSendReceipt, resultCode);
				}
				break;

				default:
				{
					// Failure codes go to the restore or purchase callback, which handles each
					// case.
					Action_Ext.Call(m_OnCompleteSendReceipt, resultCode);
				}
				break;
			}
		}

		//============================================================
		// 購入ログ
		//============================================================
		private System.Action m_OnCompleteGetPurchaseLog;

		/// <summary>
		/// 購入ログを取得.
		/// </summary>
		public void Request_PurchaseLog( System.Action onComplete )
		{
			m_OnCompleteGetPurchaseLog = onComplete;

			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();

			// The request has no parameters set.
			STORERequestTypes.GetPurchaseLog param = new STORERequestTypes.GetPurchaseLog();
			
			Galvitia.MeigewwwParam api = STORERequest.GetPurchaseLog( param, OnResponse_GetPurchaseLog );
			Galvitia.NetworkQueueManager.Request( api );
		}

		/// <summary>
		/// 購入ログを取得.
		/// </summary>
		void OnResponse_GetPurchaseLog( Galvitia.MeigewwwParam wwwParam )
		{
			SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();

			STOREResponseTypes.GetPurchaseLog response = STOREResponse.GetPurchaseLog( wwwParam, ResponseCommon.DialogType.None );
			if( response == null )
			{
				// A null response leaves m_PurchaseLogs as it was and does not call the callback.
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();

			switch( resultCode )
			{
				case WWWTypes.ResultCode.SUCCESS:
				{
					// The log list is replaced only when the result is a success.
					m_PurchaseLogs.Clear();
					for( int i=0; i<response.purchases.Length; i++ )
					{
						PurchaseLog purchaseLog = new PurchaseLog();
						wwwConvert(response.purchases[i], purchaseLog);
						m_PurchaseLogs.Add( purchaseLog );
					}
					Action_Ext.Call( m_OnCompleteGetPurchaseLog );
				}
				break;

				default:
				{
					APIUtility.ShowErrorWindowRetry( wwwParam, ResultExtension.ToMessageString( resultCode ) );
				}
				break;
			}
		}

		/// <summary>
		/// Overload for purchase log entries, chosen by the type of its arguments.
		/// </summary>
		static void wwwConvert(WWWTypes.PlayerPurchase src, PurchaseLog dest)
		{
			dest.m_Name = src.name;
			dest.m_Price = src.price;
			dest.m_Date = src.purchasedAt;
		}

		/// <summary>
		/// Because of the Conditional attribute, calls to LOG and LOGF are compiled only while
		/// ____LOG_STORE is defined, and their arguments are not evaluated when the calls are
		/// removed.
		/// </summary>
		[System.Diagnostics.Conditional("____LOG_STORE")]
		static private void LOG(object o)
		{
			Debug.Log("[STORE]" + o);
		}

		[System.Diagnostics.Conditional("____LOG_STORE")]
		static private void LOGF(string format, params object[] args)
		{
			// The prefix is added to the format string itself, so args fill the placeholders in
			// format as usual.
			Debug.LogFormat("[STORE]" + format, args);
		}
	}
}
