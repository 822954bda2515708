using System;
using System.Collections.Generic;
using Solmevio.AsyncStore;
using System.Diagnostics;

namespace Solmevio.Store
{
	/// <summary>
	/// An Representation of a product object.
	/// This class is used to normalize the behaviour between the various installed stores.
	/// </summary>
	[DebuggerDisplay("Title = \"{Title}\", Price = {FormattedPrice}")]
	public class RenrenorStoreProduct : IRenrenorAsyncStoreProduct
	{
		private string m_sName;
		private string m_eStoreType;
		private RenrenorProductType m_eProductType;
		private string m_sProductIdentifier;
		private string m_sTitle;
		private string m_sDescription;
		private string m_sPrice;
		private string m_sCurrencySymbol;
		private string m_sCurrencyCode;
		private string m_sFormattedPrice;
		private bool m_bEnabledIAP = false;
		private string m_data1;
		private string m_data2;
		private string m_data3;
		private bool m_bAlreadyPurchased;
		/// <summary>
		/// Replaced by reference in the dictionary overload of SetProductHeader, and the indexer
		/// writes into whichever instance is current.
		/// </summary>
		private Dictionary<string, object> m_dExtraData = new Dictionary<string, object>();

		public RenrenorStoreProduct()
		{
		}

		/// <summary>
		/// The product name, supposed to be unique and normalized throughout every store.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get { return m_sName; } }
		/// <summary>
		/// The associated native store class
		/// </summary>
		/// <value>The type of the store.</value>
		public string StoreType { get { return m_eStoreType; } }
		/// <summary>
		/// The Item's Product type ( Consumable, Non-Consumable, Subscription )
		/// <seealso cref="RenrenorProductType"/>
		/// </summary>
		/// <value>The type of the product.</value>
		public RenrenorProductType ProductType { get { return m_eProductType; } }
		/// <summary>
		/// The actual identifier for this product, that comes from the native store class.
		/// In IOS this is commonly a string, in Android, this is a SKU.
		/// Facebook, on the other hand, defines it in the shop.
		/// </summary>
		/// <value>The product identifier.</value>
		public string ProductIdentifier { get { return m_sProductIdentifier; } }
		/// <summary>
		/// The title of this item struct returned natively from the store object.
		/// This could be the same as @see Name if the native store returns no info about 
		/// the product.
		/// </summary>
		/// <value>The title.</value>
		public string Title { get { return m_sTitle; } }
		/// <summary>
		/// The description of this item struct returned natively from the store object
		/// </summary>
		/// <value>The description.</value>
		public string Description { get { return m_sDescription; } }
		/// <summary>
		/// The price, normalized without markups and currency symbols.
		/// It's more safe just to use FormattedPrice .
		/// </summary>
		/// <value>The price.</value>
		public string Price { get { return m_sPrice; } }
		/// <summary>
		/// The store currency symbol
		/// </summary>
		/// <value>The currency symbol.</value>
		public string CurrencySymbol { get { return m_sCurrencySymbol; } }
		/// <summary>
		/// The store currency code.
		/// </summary>
		/// <value>The currency code.</value>
		public string CurrencyCode { get { return m_sCurrencyCode; } }
		/// <summary>
		/// The formatted price of the product as a string containing the markup and cents.
		/// </summary>
		/// <value>The formatted price.</value>
		public string FormattedPrice { get { return m_sFormattedPrice; } }
		/// <summary>
		/// If the native store object found this item as enabled.
		/// </summary>
		/// <returns><c>true</c>, if enabled was ised, <c>false</c> otherwise.</returns>
		public bool IsEnabled()
		{
			return m_bEnabledIAP;
		}

		/// <summary>
		/// True if the current account has already purchased this item
		/// calling @see Purchase with an already purchased item may lead to unexpected results 
		/// depending on the native store used.
		/// </summary>
		/// <value><c>true</c> if already purchased; otherwise, <c>false</c>.</value>
		public bool AlreadyPurchased { get { return m_bAlreadyPurchased; } set { m_bAlreadyPurchased = value; } }
		/// <summary>
		/// Stores object s with custom defined keys. Used to normalize aggregated mobile stores reports.
		/// </summary>
		/// <value>The extra data.</value>
		public Dictionary<string, object> ExtraData { get { return m_dExtraData; } }

		public object this[string pKey]
		{
			// Returns null for a missing key, which cannot be told apart from a stored null.
			get { return (m_dExtraData.ContainsKey(pKey) ? m_dExtraData[pKey] : null); }
			set
			{
				if (m_dExtraData.ContainsKey(pKey))
				{
					m_dExtraData[pKey] = value;
				}
				else
				{
					m_dExtraData.Add(pKey, value);
				}
			}
		}

		/// <summary>
		/// Sets the base and body of the product.
		/// </summary>
		/// <param name="sName">The name of the product, must be unique and normalized.</param>
		/// <param name="eStore">E store.</param>
		/// <param name="sProductIdentifier">S product identifier.</param>
		/// <param name="eProductType">E program type.</param>
		/// <param name="sTitle">S title.</param>
		/// <param name="sDescription">S description.</param>
		/// <param name="sPrice">S price.</param>
		/// <param name="sCurrencySymbol">S currency symbol.</param>
		/// <param name="sCurrencyCode">S currency code.</param>
		/// <param name="sFormattedPrice">S formated price.</param>
		public void SetProduct(string sName, string eStore, string sProductIdentifier, RenrenorProductType eProductType, string sTitle, string sDescription, string sPrice, string sCurrencySymbol, string sCurrencyCode, string sFormattedPrice)
		{
			SetProductHeader(sName, eStore, sProductIdentifier, eProductType);
			SetProductBody (sTitle, sDescription, sPrice, sCurrencySymbol, sCurrencyCode, sFormattedPrice);
		}
		
		/// <summary>
		/// Sets the header (base) informations of the product.
		/// Header informations are: Product Name, Product Identifier, Store Type and Product Type.
		/// </summary>
		/// <param name="sName">Product name. This must be unique and normalized.</param>
		/// <param name="eStore">SolmevioStore.</param>
		/// <param name="sProductIdentifier">S product identifier.</param>
		/// <param name="eProductType">E program type.</param>
		public void SetProductHeader(string sName, string eStore, string sProductIdentifier, RenrenorProductType eProductType)
		{
			m_sName = sName;
			m_eStoreType = eStore;
			m_sProductIdentifier = sProductIdentifier;
			m_eProductType = eProductType;
		}

		/// <summary>
		/// Sets the header (base) informations of the product.
		/// Header informations are: Product Name, Product Identifier, Store Type, Product TYpe and
		/// a dictionary of extra data that might be stored along with the RenrenorStoreProduct instace.
		/// </summary>
		/// <param name="sName">Product name. This must be unique and normalized.</param>
		/// <param name="eStore">SolmevioStore.</param>
		/// <param name="sProductIdentifier">Product identifier. This must be unique and normalized across all of the stores.</param>
		/// <param name="eProductType">Product type is the way that the inner store manager can manage the product access.
		/// For example, managing consumables may be a little bit different than managing non-consumable products.</param>
		/// <param name="dExtraData">Dictionary with extra data associated with this specific product instance.</param>
		public void SetProductHeader(string sName, string eStore, string sProductIdentifier, RenrenorProductType eProductType, Dictionary<string, object> dExtraData)
		{
			// dExtraData is kept as given. Passing null makes the indexer throw later.
			SetProductHeader(sName, eStore, sProductIdentifier, eProductType);
			m_dExtraData = dExtraData;
		}
		/// <summary>
		/// Sets the body (List view) informations of the product.
		/// Body informations are: Product Title, Product Description, Product Price, Product Currency Symbol, Product Currency Code and Product Formatted Price.
		/// </summary>
		/// <param name="sTitle">Title of the product displayed in the store.</param>
		/// <param name="sDescription">Description of the product displayed in the store.</param>
		/// <param name="sPrice">Price tag of the product displayed in the store.</param>
		/// <param name="sCurrencySymbol">Currency symbol of the product displayed in the store.</param>
		/// <param name="sCurrencyCode">Currency code of the product displayed in the store.</param>
		/// <param name="sFormattedPrice">Formatted price of the product displayed in the store.</param>
		public void SetProductBody(string sTitle, string sDescription, string sPrice, string sCurrencySymbol, string sCurrencyCode, string sFormattedPrice)
		{
			m_sTitle = sTitle;
			m_sDescription = sDescription;
			m_sPrice = sPrice;
			m_sCurrencySymbol = sCurrencySymbol;
			m_sCurrencyCode = sCurrencyCode;
			m_sFormattedPrice = sFormattedPrice;
			// A product counts as enabled only once its store data has been filled in.
			m_bEnabledIAP = true;
		}	
		/// <summary>
		/// Determines whether this instance is the same store.
		/// </summary>
		/// <returns><c>true</c> if this instance is same store the specified s store; otherwise, <c>false</c>.</returns>
		/// <param name="eStore">Store.</param>
		public bool IsSameStore(string eStore)
		{
			return (this.m_eStoreType == eStore);
		}
		/// <summary>
		/// Determines whether this instance is the same product instance as the indicated by targetProduct.
		/// </summary>
		/// <returns><c>true</c> if this instance is same the specified pProd; otherwise, <c>false</c>.</returns>
		/// <param name="pProd">P product.</param>
		public bool IsSame(RenrenorStoreProduct pProd)
		{
			// Throws when pProd is null.
			return (pProd.Name == this.Name && pProd.ProductIdentifier == this.ProductIdentifier && pProd.StoreType == this.StoreType);
		}

		/// <summary>
		/// Returns an empty string when no formatted price is set. For example, "US$1.99" becomes
		/// "$1.99", and "R$4,99" becomes "R$ 4,99".
		/// </summary>
		public string GetFormattedPrice()
		{
			if (!string.IsNullOrEmpty(this.FormattedPrice))
			{
				string sReturn = this.FormattedPrice;
				sReturn = sReturn.Replace("US$", "$");
				if (sReturn.StartsWith("R$"))
				{
					sReturn = sReturn.Replace("R$", "R$ ");
				}
				return sReturn;
			}
			return string.Empty;
		}

		public override string ToString()
		{
			string sBase = " Name["+m_sName+"] StoreType["+m_eStoreType+"] ProductType["+m_eProductType+"] Price["+m_sPrice+"] CurrencySymbol["+m_sCurrencySymbol+"] CurrencyCode["+m_sCurrencyCode+"] FormattedPrice["+m_sFormattedPrice+"]";
			return sBase;
		}
    }
}
