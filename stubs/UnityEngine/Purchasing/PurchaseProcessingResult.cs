// Stand-in for the Unity service: UnityEngine.Purchasing.PurchaseProcessingResult.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete
	}
}
