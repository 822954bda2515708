/*
 * Builds the store configuration from two downloaded XML files. ShoppingInfo supplies display data
 * for each item, keyed by product name. IAPInfo supplies per-store identifiers and product types.
 * Each IAPInfo entry is merged with its matching shopping entry into a new product, grouped under
 * its store type. The purchase validator is taken from the store object's children.
 */
using UnityEngine;
using System.Collections.Generic;

using Solmevio.Store;
using Solmevio.Utils.Extensions;

using System;

public class RenrenorStoreConfigHelper : MonoBehaviour {

    public static RenrenorStoreConfig GenerateRenrenorStoreConfig() {

        var pRenrenorStoreConfig = new RenrenorStoreConfig();        
        var dProductDictionary = new Dictionary<string, RenrenorStoreProduct>();
        // Both files must already be available from GameDataDownloader; Parse throws on empty or
        // malformed text.
        string sShoppingInfoText = GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.ShoppingInfo);

        var pShoppingInfoXMLDoc = System.Xml.Linq.XDocument.Parse(sShoppingInfoText);
        var pShoppingInfoXMLElement = pShoppingInfoXMLDoc.Element("ShoppingInfo");
        var xItemEnumerable = pShoppingInfoXMLElement.Elements("item");

        foreach (var xItem in xItemEnumerable) {
            // Reading Value on a missing attribute throws, so every item needs item_name, price,
            // currency and product_name.
            string sItemName = xItem.Attribute("item_name").Value;
            string sPrice = xItem.Attribute("price").Value;
            string sCurrency = xItem.Attribute("currency").Value;

            // Items priced in the ADS currency get no store entry.
            if (sCurrency == SHOP_ITEM_CURRENCY.ADS.ToString()) continue;

            string sCurrencySymbol = "$"; // Not available in the xml
            // The price text is used unchanged after the symbol, so a price of "0.99" becomes
            // "$0.99".
            string sFormattedPrice = sCurrencySymbol + sPrice; // must add the price to the symbol.
            string sKey = xItem.Attribute("product_name").Value;

            var pStoreProduct = new RenrenorStoreProduct();
            pStoreProduct.SetProductBody(sItemName, string.Empty, sPrice, sCurrencySymbol, sCurrency, sFormattedPrice);

            // Dictionary.Add throws if two items share a product_name.
            dProductDictionary.Add(sKey, pStoreProduct); 
        }


        // Get IAP  Packages
        string sIAPInfoText = GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.IAPInfo);

        var pIAPInfoXMLDoc = System.Xml.Linq.XDocument.Parse(sIAPInfoText);

        var pIAPInfoXMLElement = pIAPInfoXMLDoc.Element("IAPInfo");

        var xProductEnumerable = pIAPInfoXMLElement.Elements("Product");

        foreach (var xProduct in xProductEnumerable) {
            string sNameKey = xProduct.Attribute("name").Value;

            // IAPInfo entries without a matching shopping item are logged and left out of the
            // configuration.
            if (!dProductDictionary.ContainsKey(sNameKey)) {
                Debug.LogError("key not found: \"" + sNameKey + "\"" + ", must define/remove somewehere. check ShoppingInfo.xml or IAPInfo.xml");
                continue;
            }

            string sIdentifier = xProduct.Attribute("identifier").Value;   
            string sStore = xProduct.Attribute("type").Value;

            // read as string and compare to known enum value.
            string sProductType = xProduct.Attribute("productType") != null ? xProduct.Attribute("productType").Value: null;

            // default behaviour
            RenrenorProductType eRenrenorProductType = RenrenorProductType.CONSUMABLE;
            if(!string.IsNullOrEmpty(sProductType)) {
                eRenrenorProductType = sProductType.ParseEnum<RenrenorProductType>();
            }                
                        
            RenrenorStoreProduct pExistingProduct = dProductDictionary[sNameKey];            
            // A fresh product is built instead of changing the shared entry, because the same name
            // may appear under several stores and each copy needs its own header.
            RenrenorStoreProduct pNewProduct = new RenrenorStoreProduct();
            pNewProduct.SetProductHeader(sNameKey, sStore, sIdentifier, eRenrenorProductType);
            pNewProduct.SetProductBody(pExistingProduct.Title, pExistingProduct.Description, pExistingProduct.Price, pExistingProduct.CurrencySymbol, pExistingProduct.CurrencyCode, pExistingProduct.FormattedPrice);
                                               
            // A store's list is created the first time IAPInfo names that store, so only stores
            // listed there appear in the configuration.
            if (!pRenrenorStoreConfig.ProductDictionary.ContainsKey(sStore)) {
                pRenrenorStoreConfig.ProductDictionary.Add(sStore, new List<RenrenorStoreProduct>());
            }

            pRenrenorStoreConfig.ProductDictionary[sStore].Add(pNewProduct);
        }        

        RenrenorUnityIAPPurchaseValidator pUnityIAPValidator = RenrenorDirect.Store.gameObject.GetComponentInChildren<RenrenorUnityIAPPurchaseValidator>();        
        pRenrenorStoreConfig.PurchaseValidator = pUnityIAPValidator;

        return pRenrenorStoreConfig;
    }
}
