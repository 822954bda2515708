/*
 * Pairs a command attribute with its argument strings, so both travel together as one struct
 * value.
 */
namespace CUDLR
{
	internal struct QueuedCommand
	{
		public CommandAttribute command;
		public string[] args;
	}
}
