// Stand-in for the Unity service: the store controller of UnityPurchasing. A purchase is paid only when a
// test armed UnityPurchasing.TestMakeNextPurchasePaid; otherwise it fails with PaymentDeclined. A paid
// purchase stays pending until ProcessPurchase answers Complete or ConfirmPendingPurchase is called.
using System;

namespace UnityEngine.Purchasing
{
	internal class UnpaidStoreController : IStoreController
	{
		private readonly IStoreListener m_pListener;
		private Product m_pPending;

		internal UnpaidStoreController(IStoreListener pListener, ProductCollection pProducts)
		{
			m_pListener = pListener;
			products = pProducts;
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(Product product)
		{
			if (product == null || !product.availableToPurchase)
			{
				m_pListener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			if (m_pPending != null)
			{
				m_pListener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
				return;
			}

			string sReceipt = UnityPurchasing.TakePaidReceipt();
			if (sReceipt == null)
			{
				m_pListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}

			product.SetPaid(sReceipt, Guid.NewGuid().ToString("N"));
			m_pPending = product;
			if (m_pListener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
				m_pPending = null;
		}

		public void ConfirmPendingPurchase(Product product)
		{
			if (m_pPending == product)
				m_pPending = null;
		}
	}
}
