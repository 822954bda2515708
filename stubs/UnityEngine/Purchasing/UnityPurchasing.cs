// Stand-in for the Unity service: UnityEngine.Purchasing.UnityPurchasing, in-app billing without a paying
// store. Initialize succeeds at once with the configured products (listed as Unity's editor fake store
// lists them); every purchase then fails unpaid (PaymentDeclined, no receipt).
// Only tests may call TestMakeNextPurchasePaid: the next purchase is then paid with the given receipt and
// handed to the listener's ProcessPurchase. Nothing else makes a purchase paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		private static string s_sNextPaidReceipt;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.Products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}

			List<Product> pProducts = new List<Product>();
			foreach (ProductDefinition pDefinition in builder.Products)
			{
				decimal dPrice = 0.01m;
				ProductMetadata pMetadata = new ProductMetadata("$" + dPrice, "Fake title for " + pDefinition.id, "Fake description", "USD", dPrice);
				pProducts.Add(new Product(pDefinition, pMetadata));
			}
			listener.OnInitialized(new UnpaidStoreController(listener, new ProductCollection(pProducts)), new UnpaidStoreExtensions());
		}

		// Test switch: makes the next purchase paid, with this receipt.
		public static void TestMakeNextPurchasePaid(string receipt)
		{
			s_sNextPaidReceipt = receipt;
		}

		internal static string TakePaidReceipt()
		{
			string sReceipt = s_sNextPaidReceipt;
			s_sNextPaidReceipt = null;
			return sReceipt;
		}
	}
}
