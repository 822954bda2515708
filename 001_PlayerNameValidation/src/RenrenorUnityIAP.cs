/*
 * Implements the store on top of Unity IAP. Initialize registers every configured product with a
 * ConfigurationBuilder and starts UnityPurchasing. Its OnInitialized callback keeps the controller
 * and extensions, copies localized metadata into the matching RenrenorStoreProducts, settles
 * leftover receipts and requests product data. PurchaseProduct records the product in the base
 * class and starts the purchase, and Unity IAP answers through ProcessPurchase or
 * OnPurchaseFailed, which forward to the base success, fail or cancel handlers. The controller and
 * extension fields decide whether the store counts as initialized.
 */
using System;
using System.Collections.Generic;
using Solmevio.JSON;
using Solmevio.Store;

using UnityEngine;
using UnityEngine.Purchasing;


public class RenrenorUnityIAP : RenrenorBaseStore, IStoreListener {

    #region Public Constants

    /// <summary>
    /// Reported as StoreType and written as the store of every product refreshed in OnInitialized.
    /// </summary>
    public const string STORE_TYPE = "GoogleIAB";

    /// <summary>
    /// Keys under which SavePurchaseValidationData adds the receipt body and the signature to the
    /// validation data.
    /// </summary>
    public const string RECEIPT = "Receipt";
    public const string SIGNATURE = "Signature";

    #endregion

    #region Private Fields

    /// <summary>
    /// The m_p store controller.
    /// </summary>
    private IStoreController m_pStoreController;

    /// <summary>
    /// The m_p extension provider.
    /// </summary>
    private IExtensionProvider m_pExtensionProvider;


    /// <summary>
    /// The m_b restoring purchases.
    /// </summary>
    private bool m_bRestoringPurchases;

    /// <summary>
    /// The m_b found a purchase to restore.
    /// </summary>
    private bool m_bFoundAIAPToRestore;

    /// <summary>
    /// Saved by Initialize and passed on to RequestProductData once OnInitialized runs, because
    /// Unity IAP finishes initializing asynchronously.
    /// </summary>
    private OnRequestProductCallback m_pRequestProductInfoHandler;

    #endregion

    #region IRenrenorStore implementation

    /// <summary>
    /// Gets a value indicating whether this store is available.
    /// </summary>
    public override bool IsAvailable {
        get {
            // UnityIAP is available on all devices.
            return true;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is initialized.
    /// </summary>
    /// <value>The is initialized.</value>
    public override bool IsInitialized {
        get {
            // OnInitialized sets both fields together and both are cleared together on failure or
            // when false is assigned, so either being null means not initialized.
            return m_pStoreController != null && m_pExtensionProvider != null;
        }
        set {

            var bValue = value;
                        
            // Assigning true has no effect; only the Unity IAP callback can make the store
            // initialized.
            if (!bValue) {

                m_pStoreController = null;
                m_pExtensionProvider = null;
            }
        }
    }

    /// <summary>
    /// Retrieves the type of the store.
    /// </summary>
    /// <returns>The store type.</returns>
    public override string StoreType {

        get {

            return STORE_TYPE;
        }
    }

    /// <summary>
    /// Initializes the in-app store.
    /// </summary>
    /// <param name="lProducts">Collection of product identifiers.</param>
    public override void Initialize(List<RenrenorStoreProduct> lProducts, OnRequestProductCallback dRequestProductInfoHandler = null) {

        // Calls after a successful start are ignored, but calls made while UnityPurchasing is
        // still starting are not, because the controller is set only later.
        if (IsInitialized) {
            return;
        }

        // We already have the Collection of RenrenorStoreProducts

        m_pStoreProducts = lProducts;
        m_pRequestProductInfoHandler = dRequestProductInfoHandler;

        ConfigurationBuilder pBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each product id is mapped to the current app store's name, so the same id is used on
        // whichever store the module targets.
        string sPlatform = StandardPurchasingModule.Instance().appStore.ToString();

        foreach (RenrenorStoreProduct pStoreProd in lProducts) {

            if (pStoreProd != null) {

                string sProdId = pStoreProd.ProductIdentifier;
                // The cast relies on RenrenorProductType and ProductType sharing numeric values.
                ProductType pProdType = (ProductType)pStoreProd.ProductType;

                IDs pIds = new IDs();
                pIds.Add(sProdId, sPlatform);

                pBuilder.AddProduct(sProdId, pProdType, pIds);
            }
        }

        // Returns at once; OnInitialized or OnInitializeFailed is called later.
        UnityPurchasing.Initialize(this, pBuilder);        
    }

    protected override void RequestProductData(string[] sProductsIdentifiers) {

        // The first argument is true on every failure path here, and false when at least one
        // product can be bought.
        if (!IsInitialized) {
            OnFinishRequestProductData(true, "Store is not initialized!");
            return;
        }


        try {

            // A null array returns without reporting anything.
            if (sProductsIdentifiers != null) {

                int iValidProducts = 0;
                for (int i = 0; i < sProductsIdentifiers.Length; i++) {
                                      
                    Product pProduct = m_pStoreController.products.WithID(sProductsIdentifiers[i]);                                                         
                    if (pProduct != null && pProduct.availableToPurchase) {                    
                        iValidProducts++;
                    }                    
                }

                // For example, 4 ids with 3 purchasable report that some are available, 4 of 4
                // report that all are, and 0 of 4 report a failure.
                if (iValidProducts == 0) {
                    OnFinishRequestProductData(true, "No products available for purchase! Check the product identifiers!");    
                } else if (sProductsIdentifiers.Length > iValidProducts) {

                    OnFinishRequestProductData(false, "Some products are available!");
                } else {

                    OnFinishRequestProductData(false, "All products are available!");
                }                
            }

        } catch (Exception ex) {

            OnFinishRequestProductData(true, ex.Message);
        }
    }

    /// <summary>
    /// Purchases the in-app product.
    /// </summary>
    /// <param name="pStoreProduct">Product to purchase.</param>
    protected override void PurchaseProduct(RenrenorStoreProduct pStoreProduct, int iAmount) {
        // A normal purchase clears the restore flags so ProcessPurchase does not treat its result
        // as a restored item.
        m_bRestoringPurchases = false;
        m_bFoundAIAPToRestore = false;

        try {
            // Search for the product            
            Product pProduct = m_pStoreController.products.WithID(pStoreProduct.ProductIdentifier);

            // Unknown or unpurchasable products fail at once, and base.PurchaseProduct is never
            // called for them.
            if (pProduct != null && pProduct.availableToPurchase) {

                //needs to call this before purchase, this sets the _purchasingProduct = pStoreProduct
                base.PurchaseProduct(pStoreProduct, iAmount);


                // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
                m_pStoreController.InitiatePurchase(pProduct);
            }
            else {
                OnPurchaseFail("Purchase failed. Not purchasing product, either is not found or is not available for purchase");
            }
        } catch (Exception e) {

            OnPurchaseFail("Store threw an exception: " + e.Message);
        }
    }

    public override PurchaseValidationData SavePurchaseValidationData(string sProductIdentifier, string sTransactionReceipt) {


        try {
            //Deserialize Receipt
            var pReceiptResult = MiniJSON.JsonDecode(sTransactionReceipt) as Dictionary<string,object>;
            string sPayload = pReceiptResult["Payload"].ToString();
            var pPayLoad = MiniJSON.JsonDecode(sPayload) as Dictionary<string,object>;            

            // The base data is built first and then extended with the two extra entries.
            var pData = base.SavePurchaseValidationData(sProductIdentifier, sTransactionReceipt); 
            
            pData.Add(RECEIPT, pPayLoad["json"].ToString());
            pData.Add(SIGNATURE, pPayLoad["signature"].ToString()); 
                        
            return pData;
        }
        catch (Exception ex) {
            // A missing field or malformed JSON lands here, and the base data is returned without
            // the receipt and signature entries.
            Debug.LogError("[RenrenorUnityIAP]: An exception was throw when trying to parse transaction receipt from Android: " + ex.Message);
        }

        //Should never happen
        return base.SavePurchaseValidationData(sProductIdentifier, sTransactionReceipt);
    }

    /// <summary>
    /// Consumes the product.
    /// </summary>
    /// <param name="pPurchaseData">P purchase data.</param>
    private void ConsumeProduct(PurchaseValidationData dPurchaseData) {        
        ConsumeProduct(dPurchaseData.ProductIdentifier);
    }

    /// <summary>
    /// Consumes the a consumable product.
    /// </summary>
    /// <param name="sProductID">Product ID.</param>
    public void ConsumeProduct(string sProductID) {

        // Accepts either the store-specific id or the generic id.
        var pProduct = GetProductByID(sProductID);

        //Only consume if is a consumable product
        if (pProduct != null && pProduct.definition.type == ProductType.Consumable) {
            m_pStoreController.ConfirmPendingPurchase(pProduct);            
        }
    }

    /// <summary>
    /// Gets the product by identifier.
    /// </summary>
    /// <returns>The product by I.</returns>
    /// <param name="sID">Product ID</param>
    protected Product GetProductByID(string sID) {

        // Linear search that returns the first product whose store-specific id or id equals sID,
        // or null if none does; the controller must already be set.
        var pAllProducts = m_pStoreController.products.all;

        foreach (var pProduct in pAllProducts) {

            if (pProduct.definition.storeSpecificId == sID || pProduct.definition.id == sID) {
                return pProduct;
            }
        }

        return null;
    }

    public override void OnPurchaseValidated(PurchaseValidationData dPurchaseData) {

    }

    public override void OnPurchaseNotValidated(PurchaseValidationData dPurchaseData) {

    }

    public override void OnValidationFinished() {

    }


    /// <summary>
    /// Gets the product by identifier overriden
    /// </summary>
    /// <returns>The product by identifier.</returns>
    /// <param name="sIdentifier">S identifier.</param>
    public override RenrenorStoreProduct GetProductByIdentifier(string sIdentifier) {
        return base.GetProductByIdentifier(sIdentifier);
    }

    /// <summary>
    /// Called after a purchase has finished processed. Do nothing by default.
    /// </summary>
    protected override void OnPurchaseFinish() {
        base.OnPurchaseFinish();
    }

    /// <summary>
    /// Restores the purchase records from ULLT. (Google)
    /// Android has a list of bought products in Google server, we therefore don't need to do anything more than to retrieve it.
    /// iOS does not provide a list of bought products, therefore the restore needs to be connected to a button that will make the user able to restore purchases.
    /// </summary>
    /// <param name="bHasPurchases">delegate callback with the information if user still has unconsumed consumables</param>
    public override void RestorePurchases(Action<bool> bHasPurchases) {
        // Only for Apple platforms.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer) {

            // ProcessPurchase reads this flag to mark that something was restored and to pass the
            // product to IAPPurchaseHelper.RestoreProduct. On other platforms the method returns
            // without calling bHasPurchases.
            m_bRestoringPurchases = true;

            IAppleExtensions pExtensions = m_pExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback reports whether ProcessPurchase saw any purchase during the restore;
            // the bResults value from the extension is not passed on.
            pExtensions.RestoreTransactions((bResults) => {

                if (bHasPurchases != null) {
                    bHasPurchases(m_bFoundAIAPToRestore);
                }

                m_bRestoringPurchases = false;
            });
        }
    }

    #endregion IRenrenorStore implementation

    #region IStoreListener

    /// <summary>
    /// Raises the initialized event.
    /// </summary>
    /// <param name="controller">Controller</param>
    /// <param name="extensions">Extensions</param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {

        // From here on IsInitialized returns true.
        m_pStoreController = controller;
        m_pExtensionProvider = extensions;

        var lAvailableProducts = new List<RenrenorStoreProduct>();

        // Only products that match a configured RenrenorStoreProduct are kept; other products
        // reported by Unity IAP are dropped.
        foreach (Product pRenrenorProduct in m_pStoreController.products.all) {

            string sName = string.Empty;

            string sStore = STORE_TYPE;
            string sProductIdentifier = pRenrenorProduct.definition.id;                        
            string sTitle = pRenrenorProduct.metadata.localizedTitle;
            string sDescription = pRenrenorProduct.metadata.localizedDescription;
            decimal dPrice = pRenrenorProduct.metadata.localizedPrice;
                        
            string sCurrencyCode = pRenrenorProduct.metadata.isoCurrencyCode;
            // The symbol is what remains after the plain price text is removed; for example
            // "$0.99" minus "0.99" leaves "$". If the two texts are formatted differently, nothing
            // is removed and the whole string is kept.
            string sCurrencySymbol = pRenrenorProduct.metadata.localizedPriceString.Replace(dPrice.ToString(), string.Empty);
            string sFormattedPrice = pRenrenorProduct.metadata.localizedPriceString;

            // Looked up in the list saved by Initialize, which stays in place until it is replaced
            // below.
            RenrenorStoreProduct pStoreProduct = GetProductByIdentifier(sProductIdentifier);

            if (pStoreProduct != null) {

                sName = pStoreProduct.Name;
                pStoreProduct.SetProduct(sName, sStore, sProductIdentifier, pStoreProduct.ProductType, sTitle, sDescription, dPrice.ToString(), sCurrencySymbol, sCurrencyCode, sFormattedPrice);
                lAvailableProducts.Add(pStoreProduct);

                // Consume products on the first screen - workarround to at least have every product page with working buy button.
                if (pStoreProduct.ProductType == RenrenorProductType.CONSUMABLE && pRenrenorProduct.hasReceipt) {
                    ConsumeProduct(sProductIdentifier);
                }
                else if (pStoreProduct.ProductType == RenrenorProductType.NON_CONSUMABLE && pRenrenorProduct.hasReceipt) {
                    pStoreProduct.AlreadyPurchased = true;
                }
            }
        }

        // Clearing empties the list object that was passed to Initialize before the field is
        // pointed at the matched products.
        m_pStoreProducts.Clear();
        m_pStoreProducts = lAvailableProducts;

        // The request uses the refreshed identifiers and the handler saved in Initialize.
        RequestProductData(GetStoreProductsIdentifiers(), m_pRequestProductInfoHandler, true);
    }

    /// <summary>
    /// Raises the initialize failed event.
    /// </summary>
    /// <param name="error">Error</param>
    public void OnInitializeFailed(InitializationFailureReason error) {

        // Leaves the store uninitialized so a later Initialize call can start over.
        m_pStoreController = null;
        m_pExtensionProvider = null;

        if (m_pStoreProducts != null) {
            m_pStoreProducts.Clear();
        }

        m_pStoreProducts = null;

        IsInitialized = false;
    }

    /// <summary>
    /// Processes a completed purchase.
    /// </summary>
    /// <param name="e">Purchase event arguments</param>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {

        // During a restore, the restored item becomes the purchasing product when no purchase was
        // started.
        if (m_bRestoringPurchases) {
            m_bFoundAIAPToRestore = true;
            
            if (PurchasingProduct == null) {
                PurchasingProduct = GetProductByIdentifier(e.purchasedProduct.definition.storeSpecificId);
                
            }
        }

        //assert purchase is success
        if (e != null && e.purchasedProduct != null) {

            //not really needed because this is supposed to always work
            if (e.purchasedProduct.availableToPurchase) {

                string sTransactionReceipt = e.purchasedProduct.receipt;
                // Success requires a non-empty receipt, and each failure path reports its own
                // message.
                if (!string.IsNullOrEmpty(sTransactionReceipt)) {
                    OnPurchaseSuccess(sTransactionReceipt);
                } else {
                    OnPurchaseFail("Product had no receipt!");
                }
            } else {
                OnPurchaseFail("Purchased Product not available for purchase!");
            }
        } else {
            OnPurchaseFail("Purchased Product was null!");
        }


        // All certified purchases fall directly on the consumable.

        ConsumeProduct(e.purchasedProduct.definition.id);

        if (m_bRestoringPurchases) {
            // Both branches reassign the purchasing product by store-specific id, and only a
            // restore also passes it with its receipt to IAPPurchaseHelper.RestoreProduct.
            base.PurchasingProduct = GetProductByIdentifier(e.purchasedProduct.definition.storeSpecificId);
            IAPPurchaseHelper.RestoreProduct(PurchasingProduct, e.purchasedProduct.receipt);
        }
        else {
            base.PurchasingProduct = GetProductByIdentifier(e.purchasedProduct.definition.storeSpecificId);
        }

        // Complete is returned in every case, so Unity IAP treats the transaction as finished.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Raises the purchase failed event.
    /// </summary>
    /// <param name="i">Product</param>
    /// <param name="p">Failure reason</param>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {

        string sMessage = "Purchase with Transaction ID: [" + i.transactionID + "] failed. Reason: [" + p.ToString() + "]";

        // A user cancellation goes to OnPurchaseCancel, and every other reason counts as a
        // failure.
        if (p != PurchaseFailureReason.UserCancelled) {
            OnPurchaseFail(sMessage);
        }
        else {
            OnPurchaseCancel(sMessage);
        }
    }

    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    /// <param name="pause">If set to <c>true</c> pause.</param>
    public void OnApplicationPause(bool pause) {
    }

    #endregion

    #region Auxiliar methods

    private string ProductToString(Product pProd) {
        // Builds a one-line description of every product field.
        string sProduct = " availableToPurchase[" + pProd.availableToPurchase + "] d.id[" + pProd.definition.id + "] d.storeSpecificId[" + pProd.definition.storeSpecificId +
                          "] d.type[" + pProd.definition.type + "] hasReceipt[" + pProd.hasReceipt + "] met.isoCurrencyCode[" + pProd.metadata.isoCurrencyCode + "] met.localizedDescription[" + pProd.metadata.localizedDescription +
                          "] met.localizedPrice[" + pProd.metadata.localizedPrice + "] met.localizedPriceString[" + pProd.metadata.localizedPriceString + "] met.localizedTitle[" + pProd.metadata.localizedTitle + "] receipt[" + pProd.receipt +
                          "] transactionID[" + pProd.transactionID + "]";

        return sProduct;
    }

    #endregion
}
