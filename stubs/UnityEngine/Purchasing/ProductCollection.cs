// Stand-in for the Unity service: UnityEngine.Purchasing.ProductCollection, the store's products.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		private readonly Product[] m_pProducts;

		internal ProductCollection(List<Product> pProducts)
		{
			m_pProducts = pProducts.ToArray();
		}

		public Product[] all
		{
			get { return (Product[])m_pProducts.Clone(); }
		}

		// By product id, else by store-specific id; null when there is none.
		public Product WithID(string id)
		{
			foreach (Product pProduct in m_pProducts)
			{
				if (pProduct.definition.id == id)
					return pProduct;
			}
			foreach (Product pProduct in m_pProducts)
			{
				if (pProduct.definition.storeSpecificId == id)
					return pProduct;
			}
			return null;
		}
	}
}
