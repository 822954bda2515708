// Stand-in for the Unity service: UnityEngine.Purchasing.IExtensionProvider, store-specific extensions.
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}
}
