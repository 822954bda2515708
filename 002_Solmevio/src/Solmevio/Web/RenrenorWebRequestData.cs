using System.Collections.Generic;

namespace Solmevio.Web
{
	/// <summary>
	/// What to send to the game server: the action, its form parameters and how the call is
	/// handled (loading screen, automatic retries, timeout in seconds, 0 = none). A value type, so
	/// every request and callback holds its own copy.
	/// </summary>
	public struct RenrenorWebRequestData
	{
		public string sAct;
		public Dictionary<string, string> lParams;
		public string sSignature;

		public bool bShowLoadScreen;
		public bool bCloseLoadScreen;
		public bool bAutoRetry;
		public int iMaxAttempt;

		/// <summary>
		/// Never answered from the response cache: the call always reaches the server.
		/// </summary>
		public bool bIgnoreCache;

		/// <summary>
		/// A non-critical call is listed in the web service's NonCriticalActions.
		/// </summary>
		public bool bCritical;

		public float fTimeOut;

		public RenrenorWebRequestData(string sAct, Dictionary<string, string> lParams, bool bShowLoadScreen, bool bCloseLoadScreen, bool bAutoRetry, int iMaxAttempt, bool bIgnoreCache = false, bool bCritical = true, float fTimeOut = 0f)
		{
			this.sAct = sAct;
			this.lParams = lParams;
			this.sSignature = string.Empty;
			this.bShowLoadScreen = bShowLoadScreen;
			this.bCloseLoadScreen = bCloseLoadScreen;
			this.bAutoRetry = bAutoRetry;
			this.iMaxAttempt = iMaxAttempt;
			this.bIgnoreCache = bIgnoreCache;
			this.bCritical = bCritical;
			this.fTimeOut = fTimeOut;
		}
	}
}
