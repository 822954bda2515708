/*
 * Coordinates every store component found under this object. It gives each store its product list
 * from the configuration and counts the stores' product-data callbacks to decide when
 * initialization is complete. It sends purchases and product lookups to the first store that knows
 * the product, and validates purchases saved locally. Initialize stores the configuration, then
 * UpdateExistingStores starts each store's product request with OnFinishRequestProductData as the
 * shared completion handler. Pending purchases live in the json validation_data file that
 * RenrenorBaseStore appends to. ValidateAllPurchases reads that file and passes it to the
 * configured validator, and CleanValidatedPurchase rewrites it without each entry that has been
 * dealt with.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//EXTERNAL LIBRARIES:
using Solmevio.AsyncStore;
using System;
using Solmevio.FileSystem;
using Solmevio.JSON;
using Solmevio.Trigger;
using Solmevio.Exceptions;
using Solmevio.Exceptions.Store;

namespace Solmevio.Store
{
	/// <summary>
	/// This class is the basic Singleton Object that manages all stores.
	/// </summary>
	public class RenrenorStoreManager : MonoBehaviour
	{
		/// <summary>
		/// Accepted values for the sValidationType argument of ValidateAllPurchases; any other
		/// string only logs and returns without validating anything.
		/// </summary>
		public const string SEQUENTIAL_VALIDATION = "Sequential";
		public const string PARALLEL_VALIDATION = "Parallel";
		public const string UNVALIDATED_PURCHASES_KEY = "UnvalidatedPurchases";
		
		/// <summary>
		/// A list with all the stores, those stores were found in the prefab of this object.
		/// </summary>
		protected List<IRenrenorStore> m_lStores;
		protected RenrenorStoreConfig m_pConfiguration;
		/// <summary>
		/// Stores that got at least one successful result during a sequential validation run; when
		/// the run completes, each gets OnValidationFinished once and the list is cleared.
		/// </summary>
		protected List<IRenrenorStore> m_lValidatingStores = new List<IRenrenorStore> ();
		/// <summary>
		/// Counts product-data callbacks since the last RequestProductData call, which resets it;
		/// before that call it counts up from the field's default of zero.
		/// </summary>
		private int m_iReceivedProductDataCounter;
		/// <summary>
		/// The caller's handler is called once, when the count reaches the store count, and it gets
		/// only the bError and sMessage of that last callback. For example, with three stores where
		/// the first fails and the other two succeed, the handler receives bError false from the
		/// third.
		/// </summary>
		private OnRequestProductCallback m_pOnRequestProduct;
        /// <summary>
        /// Set only by PurchaseProductByProductName when a purchase actually starts, and never
        /// cleared afterwards.
        /// </summary>
        private IRenrenorStore m_pLastStore;
		protected RenrenorFileSystem m_pFileSystem;
		
		public RenrenorStoreManager()
		{
		}

		public List<IRenrenorStore> Storessssss { get { return m_lStores; } }
		
		/// <summary>
		/// Looked up in the scene on first use and cached; it stays null when none exists, which
		/// makes HasUnvalidatedPurchases throw.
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
        
        public bool IsInitialized { get; set; }

		private void Awake()
		{
			IsInitialized = false;
			m_lStores = new List<IRenrenorStore>();
		}
        
		public void Initialize(RenrenorStoreConfig pConfig, OnRequestProductCallback dRequestProductDataHandler = null)
		{
			// A second call is ignored even if the config differs; calling
			// UpdateExistingStores(true, ...) is the way to run store setup again.
			if (IsInitialized)
			{
				Log("[RenrenorStoreManager] Already Initialized the RenrenorStoreManager. If you want to reinitialize the implementations see RenrenorStoreManager::InitializeStores.");
				return;
			}

			m_pConfiguration = pConfig;

			// Passing true resets and forgets any stores already tracked before the children are
			// scanned again.
			UpdateExistingStores(true, dRequestProductDataHandler);
		}

		/// <summary>
		/// Should be called when new stores are created
		/// </summary>
		public void UpdateExistingStores(bool bShouldReplace, OnRequestProductCallback dRequestProductDataHandler)
		{
			// m_lStores is created in Awake, so a call made before Awake returns without doing
			// anything.
			if (m_lStores == null)
				return;
			
			if (bShouldReplace)
			{
				m_lStores.ForEach((store) =>
				                  {
					store.Reset();
				});
				
				m_lStores.Clear();
			}
			
			// The handler is replaced rather than combined, so only the most recent caller is
			// notified.
			m_pOnRequestProduct = dRequestProductDataHandler;
			
			// GetComponentsInChildren also returns matching components on this same GameObject,
			// not only on its children.
			IRenrenorStore[] vMyStores = GetComponentsInChildren<IRenrenorStore>();
			
			if (vMyStores != null)
			{
				foreach (IRenrenorStore eSt in vMyStores)
				{
					// Stores already tracked are skipped, so with bShouldReplace false only newly
					// added children are initialized.
					if (m_lStores.Contains(eSt))
						continue;
					
					m_lStores.Add(eSt);
					
					try
					{
						// A store whose StoreType has no dictionary entry is still added to
						// m_lStores, but it is not initialized and its product request is not
						// started here.
						if (m_pConfiguration.ProductDictionary.ContainsKey(eSt.StoreType))
						{
							List<RenrenorStoreProduct> lProducts = m_pConfiguration.ProductDictionary[eSt.StoreType];
							eSt.Initialize(lProducts, OnFinishRequestProductData);
						}
						else
						{
							Debug.LogWarning("Store [" + eSt.StoreType + "] not presented in ProductDictionary");
						}
					} catch (Exception e)
					{
						// An exception from one store's Initialize, or from a null configuration,
						// is logged and the loop moves on to the next store.
						Debug.LogError("UpdateExistingStores.Error getting lProducts from storetype: " + eSt.StoreType + " Full Error: " + e);
					}
				}
			}
		}
		
		
		public bool ContainsStore(string eStore)
		{
			VerifyStoresIntegrity();
			foreach (IRenrenorStore eSt in m_lStores)
			{
				if (eSt != null)
				{
					if (eSt.StoreType == eStore)
						return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns a copy of the list, so callers can't change the tracked stores through it; it is
		/// null before Awake.
		/// </summary>
		public IRenrenorStore[] Stores
		{
			get
			{
				if (m_lStores != null)
				{
					return m_lStores.ToArray();
				}
				
				return null;
			}
		}

        public IRenrenorStore GetLastStore()
        {
            return m_pLastStore;
        }

		public IRenrenorStore GetStoreByType(string eStore)
		{
			if (m_lStores != null)
			{
				foreach (IRenrenorStore eSt in m_lStores)
				{
					if (eSt != null)
					{
						if (eSt.StoreType == eStore)
							return eSt;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Returns the first store in list order that has a product with this name; when stores
		/// share a product name, the later ones are never chosen.
		/// </summary>
		public IRenrenorStore GetStoreByProductName(string sName)
		{
			if (m_lStores != null)
			{
				for (int i = 0; i < m_lStores.Count; i++)
				{
					if (m_lStores[i] != null && m_lStores[i].GetProductByName(sName)!=null)
					{
						return m_lStores[i];
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Only products whose own StoreType equals eStore are kept, so a product placed in another
		/// store's list is left out of this store's request.
		/// </summary>
		public string[] GetIdentifiersByStore(string eStore)
		{
			IRenrenorStore eSt = GetStoreByType(eStore);
			
			List<string> lBase = new List<string>();
			
			if (eSt != null && eSt.AvailableProducts != null)
			{
				foreach (RenrenorStoreProduct pProd in eSt.AvailableProducts)
				{
					if (pProd.StoreType == eStore)
						lBase.Add(pProd.ProductIdentifier);
				}
			}
			
			return lBase.ToArray();
		}
		
		public bool IsProductAvailable(string sName)
		{
			return (GetStoreByProductName(sName) != null);
		}
		
		public RenrenorStoreProduct GetProductByName(string sName)
		{
			if (m_lStores != null)
			{
				for (int i = 0; i < m_lStores.Count; i++)
				{
					if (m_lStores[i] != null)
					{
						RenrenorStoreProduct pProd = m_lStores[i].GetProductByName(sName);
						
						if (pProd != null)
						{
							return pProd;
						}
					}
				}

			}
			return null;
		}

		public RenrenorStoreProduct GetProductByIdentifier(string sName)
		{
			if (m_lStores != null)
			{
				for (int i = 0; i < m_lStores.Count; i++)
				{
					if (m_lStores[i] != null)
					{
						RenrenorStoreProduct pProd = m_lStores[i].GetProductByIdentifier(sName);
						
						if (pProd != null)
						{
							return pProd;
						}
					}
				}
				
			}
			return null;
		}

		/// <summary>
		/// Every element is cast to RenrenorBaseStore, so a store of any other IRenrenorStore type
		/// throws here.
		/// </summary>
		public void RequestProductData(OnRequestProductCallback pOnRequestProductCallback, bool bShouldChange)
		{
			// bShouldChange is passed to each store; in RenrenorBaseStore, false reports success
			// at once and then still starts the request.
			m_pOnRequestProduct = pOnRequestProductCallback;
			m_iReceivedProductDataCounter = 0;
			
			VerifyStoresIntegrity();
			
			foreach (RenrenorBaseStore eSt in m_lStores)
			{
				if (eSt == null)
				{
					Log("eSt == null!!");
				}
				else
					eSt.RequestProductData(GetIdentifiersByStore(eSt.StoreType), OnFinishRequestProductData, bShouldChange);
			}
		}
		
		/// <summary>
		/// Every store's callback lands here. With two stores, the first call leaves the count at 1
		/// of 2 and does nothing; the second reaches 2 of 2, sets IsInitialized and notifies the
		/// caller.
		/// </summary>
		private void OnFinishRequestProductData(bool bError, string sMessage)
		{
			m_iReceivedProductDataCounter++;
			
			Log("OnFinishRequestProductData bError[" + bError + "] sMessage[" + sMessage + "] count[" + m_iReceivedProductDataCounter + "/" + m_lStores.Count + "]");

			if (m_iReceivedProductDataCounter == m_lStores.Count)
			{
                           
				IsInitialized = true;

				if (m_pOnRequestProduct != null)
				{
					m_pOnRequestProduct(bError, sMessage);
				}
			}
		}
		
		/// <summary>
		/// Finds the store by product name, then fetches the product again from that store. It
		/// records the store as the last one used and hands the three delegates straight to that
		/// store's Purchase.
		/// </summary>
		public void PurchaseProductByProductName(string sName, int iAmount, Action<string> pPurchaseSuccess, Action<string> pPurchaseFailed, Action<string> pPurchaseCancelled)
		{
            IRenrenorStore pStore = GetStoreByProductName(sName);
			if (pStore == null)
			{
				Debug.LogError("No store found for this product:" + sName);
                pPurchaseFailed("NO STORE FOUND");
				return;
			}

            RenrenorStoreProduct pProduct = pStore.GetProductByName(sName);
			if (pStore != null && pProduct != null)
			{
                m_pLastStore = pStore;
                pStore.Purchase(pProduct, iAmount, pPurchaseSuccess, pPurchaseFailed, pPurchaseCancelled);
            }
            else
            {
				Debug.LogError("Invalid Identifier");
            }
		}
		
		/// <summary>
		/// True only when every tracked store reports IsAvailable; an empty list gives true.
		/// </summary>
		public bool IsStoreAvailable()
		{
			if (m_lStores == null)
				return false;
			
			foreach (IRenrenorStore pStore in m_lStores)
			{
				if (!pStore.IsAvailable)
				{
					return false;
				}
			}
			return true;
		}
		
		public bool IsRestorePurchasesAvailable()
		{
			
			if (m_lStores == null)
				return false;
			
			foreach (IRenrenorStore pStore in m_lStores)
			{
				if (pStore != null && pStore.IsRestorePurchasesAvailable)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Every available store gets the same delegate, so with two available stores it can be
		/// called twice.
		/// </summary>
		public void RestorePurchases(Action<bool> bHasPurchases)
		{
			
			foreach (IRenrenorStore pStore in m_lStores)
			{
				if (pStore != null && pStore.IsAvailable)
				{
					pStore.RestorePurchases(bHasPurchases);
				}
			}
			
		}

		/// <summary>
		/// True when the file exists, loads and holds at least one entry; a missing file gives
		/// false.
		/// </summary>
		public bool HasUnvalidatedPurchases()
		{
			if (FileSystem == null)
			{
				throw new NotInitializedException("[RenrenorStoreManager] No RenrenorFileSystem found. Failure load local purchase data. Please ensure that an RenrenorFileSystem object exists and is initialized in the scene.");
			}

			string sValidationData = string.Empty;
			if(FileSystem.TryLoadFileStringContent(RenrenorBaseStore.ValidationDataFileName, "json", out sValidationData))
			{
				var purchasesData = JsonObjectHelper.ParseJsonArray<PurchaseValidationData> (sValidationData);
				
				return purchasesData.Length > 0;
			}

			return false;
		}

		/// <summary>
		/// Checks HasUnvalidatedPurchases first and then loads the file a second time; a load
		/// failure at that second step returns an empty list instead of throwing.
		/// </summary>
		protected List<PurchaseValidationData> GetUnvalidatedPurchasesData()
		{
			if (!HasUnvalidatedPurchases ()) {
				return new List<PurchaseValidationData> ();
			}

			string sValidationData = null;

			try {
				sValidationData = FileSystem.LoadFileStringContent (RenrenorBaseStore.ValidationDataFileName, "json");
			} catch (Exception) {
				return new List<PurchaseValidationData> ();
			}

			var lPurchases = new List<PurchaseValidationData> (JsonObjectHelper.ParseJsonArray<PurchaseValidationData> (sValidationData));
				
			return lPurchases;
		}

		public void ValidateAllPurchases(string sValidationType = SEQUENTIAL_VALIDATION, Action<PurchaseValidationResult, PurchaseValidationData> OnPurchaseValidationResult = null)
		{
			Log ("ValidateAllPurchases sValidationType[" + sValidationType + "]");
			
			// A validator is required even when there is nothing to validate; the exception is
			// thrown before the file is read.
			IPurchaseValidator pValidator = m_pConfiguration.PurchaseValidator;
			
			if (pValidator == null) {
				throw new NoValidatorDefinedException ("[RenrenorStoreManager] No IPurchaseValidator configured! Check the creation of the RenrenorStoreConfig object and ensure that it has a IPurchaseValidator set if you wish the validation to function.");
			}

			var lPurchases = GetUnvalidatedPurchasesData ();

			if (lPurchases.Count == 0) {
				Log ("No purchases to validate were found.");
				return;
			}
			
			Log("ValidateAllPurchases will validate[" + lPurchases.Count + "]");

			if (sValidationType == SEQUENTIAL_VALIDATION) {
				// The validator gets the whole list at once. It reports each result through the
				// first callback and the end of the batch through the second.
				pValidator.ValidatePurchases (lPurchases, (PurchaseValidationResult eResult, PurchaseValidationData pData) => {
					Log ("ValidatePurchases Validated: eResult[" + eResult + "]");
						
					string sStoreType = pData.SellerStoreType;
					IRenrenorStore pStore = GetStoreByType (sStoreType);

					switch (eResult) {
						// A successful result notifies the store, remembers it for the final
						// OnValidationFinished call and removes the entry from the file.
						case PurchaseValidationResult.RequestSuccessful:
							Log ("case RequestSuccessful:");
							if(pStore != null)
							{
								pStore.OnPurchaseValidated(pData);
								if(!m_lValidatingStores.Contains(pStore))
								{
									m_lValidatingStores.Add(pStore);
									Log("Added store: " + pStore.StoreType);
								}
							}
							
							CleanValidatedPurchase (pData);
							break;
						// Tampered entries are also removed from the file, so they are not sent
						// again.
						case PurchaseValidationResult.RequestTampered:
							Log ("case RequestTampered:");
							if(pStore != null)
							{
								pStore.OnPurchaseNotValidated(pData);
							}

							CleanValidatedPurchase (pData);
							break;
						// Any other result leaves the entry in the file, so the next run sends it
						// again.
						case PurchaseValidationResult.ResponseInvalid:
						case PurchaseValidationResult.RequestTimeout:
						default:
							Log ("case default eResult[" + eResult + "]:");
							if(pStore != null)
							{
								pStore.OnPurchaseNotValidated(pData);
							}

							Log ("Failed validation for: " + pData);
							break;
					}
					
					if (OnPurchaseValidationResult != null) {
						OnPurchaseValidationResult (eResult, pData);
					}
				}, () => {
					Log ("Done validating all purchases!" + m_lValidatingStores.Count);
					
					for(int i = 0; i < m_lValidatingStores.Count; i++)
					{
						Log("Validating for store: " + m_lValidatingStores[i].StoreType);
						m_lValidatingStores[i].OnValidationFinished();			
					}
					
					m_lValidatingStores.Clear();
				});
			} else if (sValidationType == PARALLEL_VALIDATION) {
				// Each entry is sent separately; on success the store gets OnPurchaseValidated and
				// OnValidationFinished immediately, one pair per entry.
				for (int i = 0; i < lPurchases.Count; i++) {

					pValidator.ValidatePurchase (lPurchases [i], (PurchaseValidationResult eResult, PurchaseValidationData pData) => {
						Log ("ValidatePurchase eResult[" + eResult + "]");
							
						switch (eResult) {
							case PurchaseValidationResult.RequestSuccessful:
								Log ("case RequestSuccessful");
								string sStoreType = pData.SellerStoreType;
								IRenrenorStore pStore = GetStoreByType (sStoreType);
							if(pStore != null)
							{
								pStore.OnPurchaseValidated(pData);
								pStore.OnValidationFinished();
							}
								
								CleanValidatedPurchase (pData);
								break;
							// In this mode a tampered result keeps the entry in the file and does
							// not notify the store, unlike the sequential branch.
							case PurchaseValidationResult.RequestTampered:
								Log ("case RequestSuccessful RequestTampered");
								break;
							default:
								Log ("case RequestSuccessful default");
								Log ("Failed validation for: " + pData);
								break;
						}
							
						if (OnPurchaseValidationResult != null) {
							OnPurchaseValidationResult (eResult, pData);
						}
					});
				}
			} else {
				Log ("ValidationType [" + sValidationType + "] not found. Accepted types are: Sequential and Parallel.");
				return;
			}
		}

		/// <summary>
		/// Reloads the file, removes the given entry and writes the rest back, so each call is a
		/// full read and write. If the entry isn't found, the file is rewritten unchanged.
		/// </summary>
		public void CleanValidatedPurchase(PurchaseValidationData pValidationData)
		{
			Log ("----> CleanValidatedPurchase!!!");
			var lData = GetUnvalidatedPurchasesData ();

			lData.Remove (pValidationData);

			string sJsonArray = JsonObjectHelper.EncodeJsonArray (lData.ToArray());
			Log ("----> will save");
			FileSystem.SaveFile (RenrenorBaseStore.ValidationDataFileName, "json", sJsonArray, true, true);
			Log ("----> saved. should be ok!");
		}

		public static void Log(string sLog)
		{
		}

		/// <summary>
		/// Only logs an error when the list is empty; it never throws or changes any state.
		/// </summary>
		private void VerifyStoresIntegrity()
		{
			if (m_lStores == null)
				return;
			
			if (m_lStores.Count <= 0)
			{
				Debug.LogError("RenrenorStoreManager has no stores in instance. Just call Reset to fix");
			}
		}
	}
}
