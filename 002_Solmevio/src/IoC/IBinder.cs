/*
 * Binding step for one contract type, returned by IContainer.Bind. It maps the contract as a
 * singleton, to a given istance, or to a provider factory.
 */
namespace IoC
{
	public interface IBinder<Contractor>
	{
		void AsSingle();
		void AsSingle<T>(T istance) where T : class, Contractor;
		void AsSingle<T>() where T : Contractor, new();
		void ToFactory<T>(IProvider provider) where T : IProvider, Contractor;
		void Bind<ToBind>(IInternalContainer container);
	}
}
