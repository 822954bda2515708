// Stand-in for the Unity service: UnityEngine.Purchasing.ProductType.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}
}
