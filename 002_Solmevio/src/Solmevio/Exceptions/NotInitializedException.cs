/*
 * Message-only exception type that passes its message straight to Exception, adding no state.
 */
using System;

namespace Solmevio.Exceptions
{
	public class NotInitializedException : Exception
	{
		public NotInitializedException(string sMessage) : base(sMessage)
		{
		}
	}
}
