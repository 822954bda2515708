using System.Collections.Generic;

namespace Solmevio.Web
{
	/// <summary>
	/// How requests to the game server are built: the signing secret and method, the parameters
	/// added to every request, compression of long form values, and the timeouts in seconds.
	/// </summary>
	public class RenrenorWebServerConfig
	{
		public string sSecret;
		public string sSignMethod;
		public bool bSignedRequestEnabled;
		public bool bCompressionEnabled;

		/// <summary>
		/// Form values longer than this many characters are compressed.
		/// </summary>
		public float fDefaultMinSizeCompression;
		public Dictionary<string, string> lDefaultParams;

		/// <summary>
		/// Time allowed to fetch the server list when TryConnect is given none.
		/// </summary>
		public float fConnectTimeout;

		/// <summary>
		/// Timeout of a request that sets none of its own.
		/// </summary>
		public float fDefaultTimeout;

		public RenrenorWebServerConfig(string sSecret, float fConnectTimeout, float fDefaultMinSizeCompression, Dictionary<string, string> lDefaultParams, bool bSignedRequestEnabled, string sSignMethod, bool bCompressionEnabled, float fDefaultTimeout)
		{
			this.sSecret = sSecret;
			this.fConnectTimeout = fConnectTimeout;
			this.fDefaultMinSizeCompression = fDefaultMinSizeCompression;
			this.lDefaultParams = lDefaultParams ?? new Dictionary<string, string>();
			this.bSignedRequestEnabled = bSignedRequestEnabled;
			this.sSignMethod = sSignMethod;
			this.bCompressionEnabled = bCompressionEnabled;
			this.fDefaultTimeout = fDefaultTimeout;
		}
	}
}
