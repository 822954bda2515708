/*
 * Message-only exception type that forwards its text to the base Exception constructor.
 */
using System;

namespace Solmevio.Exceptions.FileSystem
{
	public class NoFileSystemImplementationException : Exception
	{
		public NoFileSystemImplementationException(string sMessage) : base(sMessage)
		{
		}
	}
}
