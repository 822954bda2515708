/*
 * Shows one store product in UI text fields and buys it through the scene's store manager.
 * LoadProduct fills the fields and remembers the product. OnEnable and OnDisable keep the purchase
 * button usable only while a product is loaded and the component is active. Purchase hands the
 * shown name to the manager with three callbacks, and each callback only logs the outcome.
 */
using UnityEngine;
using UnityEngine.UI;

using Solmevio.Store;
using Solmevio.AsyncStore;

public class ProductUI : MonoBehaviour {

    [SerializeField]
    private Text m_pProductName;
    [SerializeField]
    private Text m_pProductDescription;
    [SerializeField]
    private Text m_pProductIdentifier;
    [SerializeField]
    private Text m_pPrice;
    [SerializeField]
    private Button m_pPurchaseButton;

    private IRenrenorAsyncStoreProduct m_pBaseProduct;
    private RenrenorStoreManager m_pRenrenorStoreManager;
    
    protected virtual void OnEnable() {
        m_pPurchaseButton.interactable = false;

        // The button is re-enabled here because OnDisable turns it off, so a product loaded
        // earlier stays buyable after the object is activated again.
        if (m_pBaseProduct != null) {
            m_pPurchaseButton.interactable = true;
        }
        
        // Looked up on every enable; if no manager is found, Purchase logs an error instead of
        // buying.
        m_pRenrenorStoreManager = Object.FindObjectOfType<RenrenorStoreManager>();
    }

    protected virtual void OnDisable() {
        m_pPurchaseButton.interactable = false;
    }

    public void LoadProduct(RenrenorStoreProduct pProduct) {

        // A null product, or the one already shown, leaves the fields unchanged, but the button
        // state below is still recomputed.
        if (pProduct != null && pProduct != m_pBaseProduct) {

            m_pProductName.text = ValidateString(pProduct.Name);
            m_pProductDescription.text = ValidateString(pProduct.Description);
            m_pProductIdentifier.text = ValidateString(pProduct.ProductIdentifier);
            m_pPrice.text = ValidateString(pProduct.FormattedPrice);            
            m_pBaseProduct = pProduct;
        }

        // Checking enabled keeps a product loaded while the component is disabled from making the
        // button clickable.
        m_pPurchaseButton.interactable = (m_pBaseProduct != null && enabled);
    }


    public void Purchase() {

        if (m_pBaseProduct != null && m_pRenrenorStoreManager != null) {

            // The manager is queried by the displayed name text, so the lookup key is whatever
            // LoadProduct wrote into that field.
            string sProductName = m_pProductName.text;
            int iAmount = 1;
            m_pRenrenorStoreManager.PurchaseProductByProductName(sProductName, iAmount, PurchaseSuccess, PurchaseFailed, PurchaseCancelled);            
        } else {

            Debug.LogError("[ProductUI]: BaseProduct and RenrenorStoreManager cannot be null!");
        }        
    }

    private void PurchaseCancelled(string sResult) {
        Debug.Log("[ProductUI]: Purchase cancelled. Result: " + sResult);
    }

    private void PurchaseFailed(string sResult) {
        Debug.Log("[ProductUI]: Purchase failed. Result: " + sResult);
    }

    private void PurchaseSuccess(string sResult) {
        Debug.Log("[ProductUI]: Purchase successful. Result: " + sResult);
    }

    private string ValidateString(string s) {
        // Null or empty values become a fixed placeholder so a text field never shows blank.
        if (string.IsNullOrEmpty(s)) {
            return "NO DATA";
        }
        return s;
    }
}
