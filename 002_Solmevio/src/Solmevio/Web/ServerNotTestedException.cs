using System;

namespace Solmevio.Web
{
	/// <summary>
	/// Thrown when a call other than "#test" is made before the server has been tested.
	/// </summary>
	public class ServerNotTestedException : Exception
	{
		public ServerNotTestedException() : base("The web server has not been tested yet; connect first.")
		{
		}
	}
}
