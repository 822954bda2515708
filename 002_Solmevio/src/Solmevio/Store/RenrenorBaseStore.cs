using UnityEngine;
using System.Collections.Generic;

//EXTERNAL LIBRARIES:
using Solmevio.AsyncStore;
using System;
using Solmevio.FileSystem;
using Solmevio.JSON;
using Solmevio.Trigger;
using Solmevio.Exceptions;
using Solmevio.Store;

namespace Solmevio.Store
{
    /// <summary>
    /// Base for each native store. Subclasses supply StoreType, IsAvailable and the validation
    /// hooks, and call the protected OnPurchase* methods when the native store reports back.
    /// </summary>
    public abstract class RenrenorBaseStore : MonoBehaviour, IRenrenorStore
    {
		/// <summary>
		/// Keys under which a purchase is written into the locally saved validation data.
		/// </summary>
		[ValidationDataKey]
		public const string SAVE_PRODUCT_IDENTIFIER = "Store_ProductIdentifier";
		[ValidationDataKey]
		public const string SAVE_TRANSACTION_RECEIPT = "Store_TransactionReceipt";
		[ValidationDataKey]
		public const string SAVE_TRANSACTION_IDENTIFIER = "Store_TransactionIdentifier";
		[ValidationDataKey]
		public const string SAVE_PRODUCT_QUANTITY = "Store_Quantity";
		/// <summary>
		/// File name without extension. It is always loaded and saved with the "json" extension, by
		/// this class and by RenrenorStoreManager.
		/// </summary>
		public const string ValidationDataFileName = "validation_data";
		
        /// <summary>
        /// Request callbacks are added with += and all of them run once on the next
        /// OnFinishRequestProductData, which then clears the list.
        /// </summary>
        protected OnRequestProductCallback m_pOnRequestProduct;    
		protected Action<string> m_pOnPurchaseSuccessfulCallback;
		protected Action<string> m_pOnPurchaseCancelledCallback;
		protected Action<string> m_pOnPurchaseFailedCallback;
		
		/// <summary>
		/// When you are purchasing, this holds the product which is going to be updated
		/// </summary>
		protected RenrenorStoreProduct m_pPurchasingProduct;
        
		/// <summary>
		/// Set when a product request starts and cleared when it finishes, whether it failed or
		/// not.
		/// </summary>
		protected bool m_bRequestingItemList;
		protected bool m_bProductDataReceived;
		protected bool m_bIsPurchasing;
		
		protected List<RenrenorStoreProduct> m_pStoreProducts;
		protected RenrenorFileSystem m_pFileSystem;
		
        protected RenrenorBaseStore()
		{
		}

		/// <summary>
		/// Found lazily in the scene and cached. It stays null when no RenrenorFileSystem exists, so
		/// a successful purchase then throws.
		/// </summary>
		protected RenrenorFileSystem FileSystem
		{
			get
			{
				if (m_pFileSystem == null)
				{
					m_pFileSystem = UnityEngine.Object.FindObjectOfType<RenrenorFileSystem>();
				}
				
				return m_pFileSystem;
			}
		}
		

		public abstract string StoreType { get; }

		public abstract bool IsInitialized { get; set; }
		public abstract bool IsAvailable { get; }

		public abstract void OnValidationFinished();
		public abstract void OnPurchaseValidated(PurchaseValidationData dPurchaseData);
		public abstract void OnPurchaseNotValidated(PurchaseValidationData dPurchaseData);

		public List<RenrenorStoreProduct> AvailableProducts { get { return m_pStoreProducts; } }

        public bool IsPurchasing {get{return m_bIsPurchasing;} set{m_bIsPurchasing = value;}}

		public RenrenorStoreProduct PurchasingProduct { get { return m_pPurchasingProduct; } set { m_pPurchasingProduct = value; } }


		public virtual bool IsRestorePurchasesAvailable { get { return false; } }

		public virtual void Awake()
		{
			m_pStoreProducts = new List<RenrenorStoreProduct>();
		}

		/// <summary>
		/// Replaces the product list with the caller's list rather than a copy, then asks the
		/// native store for data on every identifier in it.
		/// </summary>
		public virtual void Initialize(List<RenrenorStoreProduct> lProducts, OnRequestProductCallback dRequestProductInfoHandler = null)
		{
			m_pStoreProducts = lProducts;
			RequestProductData(GetStoreProductsIdentifiers(), dRequestProductInfoHandler, true);
		}

		/// <summary>
		/// Only marks the store as uninitialized. Products, callbacks and purchase state are kept.
		/// </summary>
		public virtual void Reset()
		{
			IsInitialized = false; 
		}

		/// <summary>
		/// Get the product associated with the given product name and calls the correct class.
		/// </summary>
		/// <param name="sProductName">Product string identifier</param>
		/// <param name="iAmount">Item amount to be purchased</param>
		/// <param name="delOnSuccess">Called when purchase is successful</param>
		/// <param name="delOnFail">Called when purchase has failed</param>
		/// <param name="delOnCancel">Called when purchase is cancelled</param>
		public void Purchase(string sProductName, int iAmount, Action<string> delOnSuccess, Action<string> delOnFail, Action<string> delOnCancel)
		{
			// This may be null when no product has that name. PurchaseProduct then runs with null,
			// and OnPurchaseSuccess later logs an error and does not save the receipt.
			RenrenorStoreProduct pByName = GetProductByName(sProductName);

			// Each purchase overwrites the previous callbacks, so only one purchase per store can
			// be tracked at a time.
			m_pOnPurchaseSuccessfulCallback = delOnSuccess;
			m_pOnPurchaseCancelledCallback = delOnCancel;
			m_pOnPurchaseFailedCallback = delOnFail;

			PurchaseProduct(pByName, iAmount);
		}

		/// <summary>
		/// Calls the correct class to purchase the specified product.
		/// </summary>
		/// <param name="pProduct">The RenrenorStoreProduct object representing the product to be purchased</param>
		/// <param name="iAmount">Item amount to be purchased</param>
		/// <param name="delOnSuccess">Called when purchase is successful</param>
		/// <param name="delOnFail">Called when purchase has failed</param>
		/// <param name="delOnCancel">Called when purchase is cancelled</param>
		public void Purchase(RenrenorStoreProduct pProduct, int iAmount, Action<string> delOnSuccess, Action<string> delOnFail, Action<string> delOnCancel)
		{
			m_pOnPurchaseSuccessfulCallback = delOnSuccess;
			m_pOnPurchaseCancelledCallback = delOnCancel;
			m_pOnPurchaseFailedCallback = delOnFail;

			PurchaseProduct(pProduct, iAmount);
		}

		/// <summary>
		/// The receipt must be saved before the success callback runs. If the save fails or throws,
		/// the caller is never told the purchase succeeded, and OnPurchaseFinish does not run.
		/// </summary>
		protected virtual void OnPurchaseSuccess(string sReceipt)
		{
			if (FileSystem != null)
			{
				if (PurchasingProduct == null)
				{
					Debug.LogError("[RenrenorBaseStore] No Product found. Please ensure that is calling PurchaseProduct(RenrenorStoreProduct pStoreProduct, int iAmount)");
				} else
				{
					PurchaseValidationData pValidationData = SavePurchaseValidationData(PurchasingProduct.ProductIdentifier, sReceipt);

					string sValidationData = string.Empty;
					List<PurchaseValidationData> lDataList = new List<PurchaseValidationData>();

					// Appends to the existing pending list. When the file is missing or
					// unreadable, the list starts empty and the file is rewritten holding only
					// this purchase.
					if(FileSystem.TryLoadFileStringContent(RenrenorBaseStore.ValidationDataFileName, "json", out sValidationData)) {
						lDataList = new List<PurchaseValidationData>(JsonObjectHelper.ParseJsonArray<PurchaseValidationData> (sValidationData));
					}

					lDataList.Add(pValidationData);

					string sJsonArray = JsonObjectHelper.EncodeJsonArray(lDataList.ToArray ());

					FileSystem.SaveFile(RenrenorBaseStore.ValidationDataFileName, "json", sJsonArray, true, true);
				}
			} else
			{
				throw new NotInitializedException("[RenrenorBaseStore] No RenrenorFileSystem found.Failure to store purchase data locally. Please ensure that an RenrenorFileSystem object exists and is initialized in the scene.");
			}


			// Runs before OnPurchaseFinish, because that method clears the callbacks and the
			// purchasing product.
			if (m_pOnPurchaseSuccessfulCallback != null)
				m_pOnPurchaseSuccessfulCallback(sReceipt);

			OnPurchaseFinish();

		}
        
        
		protected virtual void OnPurchaseCancel(string sErrorMessage)
		{
			if (m_pOnPurchaseCancelledCallback != null)
				m_pOnPurchaseCancelledCallback(sErrorMessage);

			OnPurchaseFinish();
		}

		protected virtual void OnPurchaseFail(string sErrorMessage)
		{
			if (m_pOnPurchaseFailedCallback != null)
				m_pOnPurchaseFailedCallback(sErrorMessage);

			OnPurchaseFinish();
		}

		/// <summary>
		/// Base implementation of the purchase product method that handles bookkeeping for purchase processing.
		/// Subclasses should call this method, store the Product instance for future consumption (upon purchase completion) and call the native SDK's method to purchase the product in question.
		/// </summary>
		/// <param name="pStoreProduct">The RenrenorStoreProduct object that represents the Product to be purchased.</param>
		/// <param name="iAmount">The amount of that item to be purchased.</param>
		protected virtual void PurchaseProduct(RenrenorStoreProduct pStoreProduct, int iAmount)
		{
            IsPurchasing = true;
			PurchasingProduct = pStoreProduct;
		}

		/// <summary>
		/// Called after every outcome, whether success, cancel or fail, so that the next purchase
		/// starts with no callbacks and no product set.
		/// </summary>
		protected virtual void OnPurchaseFinish()
		{
			ClearDelegates();
			PurchasingProduct = null;
			IsPurchasing = false;
		}

		/// <summary>
		/// Base implementation of the request product info method that handles the logic for keeping all the correct product information synced with the current state.
		/// </summary>
		/// <param name="sProductsIdentifiers">Array of strings containing product identifiers. <seealso cref="RenrenorStoreProduct.ProductIdentifier"/></param>
		/// <param name="pOnRequestProductCallback">Delegate that will be called upon request completion or failure.</param>
		/// <param name="bShouldChange">Specifies wether new information should be requested directly to the store or not. (Request is not currently made on any implementation if information does not change)</param>
		public void RequestProductData(string[] sProductsIdentifiers, OnRequestProductCallback pOnRequestProductCallback, bool bShouldChange)
		{
			// When bShouldChange is false, the callbacks fire right away with success and are
			// cleared. RequestProductData is still called afterwards in both cases.
			m_pOnRequestProduct += pOnRequestProductCallback;
			if (!bShouldChange)
			{
				OnFinishRequestProductData(false, "success");
			}

			RequestProductData(sProductsIdentifiers);        
		}

		/// <summary>
		/// Callbacks run before the state flags change, so code inside a callback still sees
		/// IsInitialized as it was before. An error leaves IsInitialized and m_bProductDataReceived
		/// as they were.
		/// </summary>
		protected virtual void OnFinishRequestProductData(bool bError, string sMessage)
		{
			if (m_pOnRequestProduct != null)
			{
				m_pOnRequestProduct(bError, sMessage);
			}

			m_pOnRequestProduct = null;
			m_bRequestingItemList = false;
			if (!bError)
			{
				m_bProductDataReceived = true;
				IsInitialized = true;
			}
		}


		/// <summary>
		/// Overrides should call this and later call OnFinishRequestProductData exactly once.
		/// </summary>
		protected virtual void RequestProductData(string[] sProductsIdentifiers)
		{
			m_bRequestingItemList = true;
		}

		/// <summary>
		/// Returns the first match with ordinal string equality, or null when nothing matches or no
		/// list is set.
		/// </summary>
		public virtual RenrenorStoreProduct GetProductByIdentifier(string sIdentifier)
		{
			if (m_pStoreProducts != null)
			{
				foreach (RenrenorStoreProduct pProd in m_pStoreProducts)
				{
					if (pProd.ProductIdentifier == sIdentifier)
					{
						return pProd;
					}
				}
			}
			return null;
		}

		public RenrenorStoreProduct GetProductByName(string sName)
		{
			if (m_pStoreProducts != null)
			{
				foreach (RenrenorStoreProduct pProd in m_pStoreProducts)  
				{
					if (pProd.Name == sName)
					{
						return pProd;
					}
				}
			}
			return null;
		}
		
		private string GetResume()
		{
			string sBase = string.Empty;
			foreach (RenrenorStoreProduct pProduct in m_pStoreProducts)
			{
				sBase += "[" + pProduct.Name + "] ";
			}
			return sBase;
		}
		
		/// <summary>
		/// Builds an entry holding the store type, the product identifier and the receipt. Quantity
		/// and transaction identifier keys are not filled here.
		/// </summary>
		public virtual PurchaseValidationData SavePurchaseValidationData(string sProductIdentifier, string sTransactionReceipt)
		{
			PurchaseValidationData pValidationData = new PurchaseValidationData();
			pValidationData.Add("StoreType", StoreType);
			pValidationData.Add(RenrenorBaseStore.SAVE_PRODUCT_IDENTIFIER, sProductIdentifier);
			pValidationData.Add(RenrenorBaseStore.SAVE_TRANSACTION_RECEIPT, sTransactionReceipt);
			
			return pValidationData;
		}
		
		/// <summary>
		/// The default reports that there is nothing to restore. Stores that support restoring
		/// override this.
		/// </summary>
		public virtual void RestorePurchases(Action<bool> bHasPurchases)
		{
			if (bHasPurchases != null)
			{
				bHasPurchases(false);
			}
		}

		/// <summary>
		/// Returns an empty array when no products are set.
		/// </summary>
		public string[] GetStoreProductsIdentifiers()
		{
			List<string> lBase = new List<string>();
			if (AvailableProducts != null)
			{
				foreach (RenrenorStoreProduct pProd in AvailableProducts)
				{
					lBase.Add(pProd.ProductIdentifier);
				}
			}

			return lBase.ToArray();
		}

		protected virtual void OnDestroy()
		{
			ClearDelegates();
		}

		protected void ClearDelegates()
		{
			m_pOnPurchaseSuccessfulCallback = null;
			m_pOnPurchaseCancelledCallback = null;
			m_pOnPurchaseFailedCallback = null;
		}

		[System.Diagnostics.Conditional("RENRENOR_DEBUG")]
		public void Log(string s)
		{
			Debug.Log("RenrenorBaseStore." + StoreType + ": " + s);
		}
    }
}
