// Stand-in for the Unity service: UnityEngine.Purchasing.ConfigurationBuilder, the products to sell.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		private readonly List<ProductDefinition> m_pProducts = new List<ProductDefinition>();

		private ConfigurationBuilder(IPurchasingModule pModule)
		{
			Module = pModule;
		}

		internal IPurchasingModule Module { get; private set; }

		internal List<ProductDefinition> Products
		{
			get { return m_pProducts; }
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder(first);
		}

		// The store-specific id is the one given for the module's store, else the product id. A product
		// added again replaces the earlier one.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			StandardPurchasingModule pStandard = Module as StandardPurchasingModule;
			AppStore eStore = pStandard != null ? pStandard.appStore : AppStore.NotSpecified;
			string sStoreId = storeIDs != null ? storeIDs.IdFor(eStore.ToString()) : null;
			m_pProducts.RemoveAll(pOld => pOld.id == id);
			m_pProducts.Add(new ProductDefinition(id, sStoreId ?? id, type));
			return this;
		}
	}
}
