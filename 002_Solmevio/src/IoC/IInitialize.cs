/*
 * Hook for objects that react to injection through a single OnInject method.
 */
namespace IoC
{
	public interface IInitialize
	{
		void OnInject();
	}
}
