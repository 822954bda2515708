/*
 * Message-only exception type that forwards its text to Exception, carrying nothing else.
 */
using System;

namespace Solmevio.Exceptions.Store
{
	public class NoValidatorDefinedException : Exception
	{
		public NoValidatorDefinedException(string sMessage) : base(sMessage)
		{
		}
	}
}
