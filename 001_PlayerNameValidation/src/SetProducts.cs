/*
 * Sets up the file system and the store with fixed configurations, then fills a scroll view with
 * one ProductUI per available product. Initialize runs once, starts the store, and then starts a
 * coroutine that waits for the store manager to report that it is initialized. The coroutine then
 * collects products from every available store and spawns their UI entries, one per frame. The
 * same four product identifiers are listed under two store keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using Solmevio.Store;
using Solmevio.FileSystem;
using Solmevio.Spawnpool;

using UnityEngine.UI;

public class SetProducts : MonoBehaviour {

    [SerializeField]
    private RenrenorStoreManager m_pRenrenorStoreManager;    
    [SerializeField]
    private RenrenorFileSystem m_pRenrenorFileSystem;
    [SerializeField]
    private SpawnPool m_pProductPool;

    private ScrollRect m_pScrollRect;

    private RenrenorFileSystemConfig m_pFileSystemConfig;
    private RenrenorStoreConfig m_pStoreConfig;

    /// <summary>
    /// Set at the end of Initialize so that repeated calls do nothing, including adding another
    /// validator component.
    /// </summary>
    private bool m_bInitialized;

    public void Initialize() {

        if (m_bInitialized)
            return;

        if (m_pScrollRect == null) {
            // Falls back to a ScrollRect on this object, and the spawned entries are parented to
            // its content.
            m_pScrollRect = GetComponent<ScrollRect>();
        }
        
        // Each service is optional: a missing reference skips its setup, and the coroutine starts
        // only when a store manager is set.
        if (m_pRenrenorFileSystem != null) {                		
			m_pFileSystemConfig = GenerateFileSystemConfig();
			m_pRenrenorFileSystem.Initialize(m_pFileSystemConfig);
		}		
		
		if (m_pRenrenorStoreManager != null) {            		
			m_pStoreConfig = GenerateRenrenorStoreConfig();
			m_pRenrenorStoreManager.Initialize(m_pStoreConfig);

			StartCoroutine(WaitForStoreInit());
		}


        m_bInitialized = true;
	}	

	private RenrenorStoreConfig GenerateRenrenorStoreConfig() {
//        Something like this:
//        "Pack 1" -> "evnolia.coins.pack1"
//        "Pack 2" -> "evnolia.coins.pack2"
//        "Pack 3" -> "evnolia.coins.pack3"
//        "Pack 4" -> "evnolia.coins.pack4"
//		GoogleIAB
//		UnityEditorStore
        var pRenrenorStoreConfig = new RenrenorStoreConfig();        
		
		// The same four products are listed under both store keys.
		pRenrenorStoreConfig.ProductDictionary.Add("GoogleIAB", new List<RenrenorStoreProduct>());

		pRenrenorStoreConfig.ProductDictionary["GoogleIAB"].Add(GenerateWithId("Pack 1", "GoogleIAB", "evnolia.coins.pack1"));
		pRenrenorStoreConfig.ProductDictionary["GoogleIAB"].Add(GenerateWithId("Pack 2", "GoogleIAB", "evnolia.coins.pack2"));
		pRenrenorStoreConfig.ProductDictionary["GoogleIAB"].Add(GenerateWithId("Pack 3", "GoogleIAB", "evnolia.coins.pack3"));
		pRenrenorStoreConfig.ProductDictionary["GoogleIAB"].Add(GenerateWithId("Pack 4", "GoogleIAB", "evnolia.coins.pack4"));

        pRenrenorStoreConfig.ProductDictionary.Add("UnityEditorStore", new List<RenrenorStoreProduct>());
        pRenrenorStoreConfig.ProductDictionary["UnityEditorStore"].Add(GenerateWithId("Pack 1", "UnityEditorStore", "evnolia.coins.pack1"));
        pRenrenorStoreConfig.ProductDictionary["UnityEditorStore"].Add(GenerateWithId("Pack 2", "UnityEditorStore", "evnolia.coins.pack2"));
        pRenrenorStoreConfig.ProductDictionary["UnityEditorStore"].Add(GenerateWithId("Pack 3", "UnityEditorStore", "evnolia.coins.pack3"));
        pRenrenorStoreConfig.ProductDictionary["UnityEditorStore"].Add(GenerateWithId("Pack 4", "UnityEditorStore", "evnolia.coins.pack4"));
        
		// A new validator component is added to this object on every call, and the m_bInitialized
		// guard limits that to one.
		RenrenorUnityIAPPurchaseValidator pUnityIAPValidator = gameObject.AddComponent<RenrenorUnityIAPPurchaseValidator>();        
        pRenrenorStoreConfig.PurchaseValidator = pUnityIAPValidator;

        return pRenrenorStoreConfig;
    }

	private RenrenorStoreProduct GenerateWithId(string sName, string sStore, string sProdId) {
		
		var pStoreProduct = new RenrenorStoreProduct();
		// Only the header is set; title, price and the other body fields stay unset until the
		// store fills them after it initializes.
		pStoreProduct.SetProductHeader(sName, sStore, sProdId, RenrenorProductType.CONSUMABLE);
		return pStoreProduct;
	}
	
	private RenrenorFileSystemConfig GenerateFileSystemConfig() {
		return new RenrenorFileSystemConfig(true , "FILE_SYSTEM_KEY_PLACEHOLDER", CompressionType.GZIP, HashType.MD5, "meta/");
	}


    private IEnumerator WaitForStoreInit() {
        // Polled once per frame; if the store never initializes, the coroutine keeps waiting and
        // no entries appear.
        yield return new WaitUntil(() => { return m_pRenrenorStoreManager != null && m_pRenrenorStoreManager.IsInitialized; });

        List<RenrenorStoreProduct> lProducts = new List<RenrenorStoreProduct>();

        foreach (var pStore in m_pRenrenorStoreManager.Stores) {

            // Products of unavailable stores are skipped.
            if (pStore.IsAvailable) {

                foreach (var pProduct in pStore.AvailableProducts) {

                    lProducts.Add(pProduct);
                }
            }
        }

        foreach (RenrenorStoreProduct pItem in lProducts) {

            // Set the product information into the ProductUI
            var pProductUI = m_pProductPool.Spawn<ProductUI>();
            // Loaded before parenting; LoadProduct enables the button only if the spawned
            // component is enabled.
            pProductUI.LoadProduct(pItem);

            var pRectTransform = pProductUI.GetComponent<RectTransform>();
            // SetParent keeps the world position by default, which can change the local scale, so
            // the scale is reset afterwards.
            pRectTransform.SetParent(m_pScrollRect.content);
            pRectTransform.localScale = Vector3.one;

            // Guarantee that only 1 product calls the Spawn each frame!
            yield return null;
        }
    }
}
