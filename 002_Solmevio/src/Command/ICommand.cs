/*
 * Contract for an action that runs through a single parameterless Execute call.
 */
namespace Command
{
	public interface ICommand
	{
		void Execute();
	}
}
