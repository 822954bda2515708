// Stand-in for the Unity service: UnityEngine.Purchasing.IPurchasingModule, a store back end given to the builder.
namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}
}
