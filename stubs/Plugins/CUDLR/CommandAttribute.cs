// Stand-in for the CUDLR remote console plug-in: the attribute that marks a method as a console command.
// The project only holds it in CUDLR.QueuedCommand, so the type has no members.
using System;

namespace CUDLR
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class CommandAttribute : Attribute
	{
	}
}
