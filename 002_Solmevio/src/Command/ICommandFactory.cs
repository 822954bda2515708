/*
 * Builds commands either through their parameterless constructor or through a supplied constructor
 * delegate.
 */
using System;
namespace Command
{
	public interface ICommandFactory
	{
		TCommand Build<TCommand>() where TCommand : ICommand, new();
		TCommand Build<TCommand>(Func<ICommand> constructor) where TCommand : ICommand;
	}
}
