/*
 * A command that also accepts dependencies of any type through the generic Inject method.
 */
namespace Command
{
	public interface IInjectableCommand : ICommand
	{
		void Inject<T>(T dependency);
	}
}
