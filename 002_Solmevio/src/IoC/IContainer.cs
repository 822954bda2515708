/*
 * Public container API: Bind starts a binding, Build resolves a contract, Release drops it, and
 * Inject fills an existing instance.
 */
namespace IoC
{
	public interface IContainer
	{
		IBinder<TContractor> Bind<TContractor>();
		TContractor Build<TContractor>() where TContractor : class;
		void Release<TContractor>() where TContractor : class;
		void Inject<TContractor>(TContractor instance);
	}
}
