// Stand-in for the Unity service: UnityEngine.Purchasing.PurchaseEventArgs, a paid purchase to process.
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product pPurchasedProduct)
		{
			purchasedProduct = pPurchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
