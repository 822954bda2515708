/*
 * Message-only exception type that passes its text to Exception, with no extra data.
 */
using System;

namespace Solmevio.Exceptions.FileSystem
{
	public class FileNotValidException : Exception
	{
		public FileNotValidException(string sMessage) : base(sMessage)
		{
		}
	}
}
