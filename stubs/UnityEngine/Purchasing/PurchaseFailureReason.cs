// Stand-in for the Unity service: UnityEngine.Purchasing.PurchaseFailureReason.
namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		ExistingPurchasePending,
		ProductUnavailable,
		UserCancelled,
		PaymentDeclined
	}
}
