// Stand-in for the Unity service: UnityEngine.Purchasing.InitializationFailureReason.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		NoProductsAvailable
	}
}
