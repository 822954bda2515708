/*
 * Message-only exception type that forwards its text to Exception, adding nothing else.
 */
using System;

namespace Solmevio.Exceptions.FileSystem
{
	public class FailedMetadataUpdateException : Exception
	{
		public FailedMetadataUpdateException(string sMessage) : base(sMessage)
		{
		}
	}
}
