// Stand-in for the Unity service: UnityEngine.Purchasing.AppStore, the store a build sells through.
namespace UnityEngine.Purchasing
{
	public enum AppStore
	{
		NotSpecified
	}
}
