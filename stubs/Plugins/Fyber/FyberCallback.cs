// Stand-in for the Fyber SDK for Unity: FyberPlugin.FyberCallback, the SDK's events.
using System;

namespace FyberPlugin
{
	public static class FyberCallback
	{
		public static event Action<Ad> AdAvailable;
		/// <summary>
		/// Never raised in this stub; the SDK raises it when no ad is available.
		/// </summary>
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<AdResult> AdFinished;
		public static event Action<RequestError> RequestFail;
		public static event Action<string> NativeError;

		internal static void Reset()
		{
			AdAvailable = null;
			AdNotAvailable = null;
			AdFinished = null;
			RequestFail = null;
			NativeError = null;
		}

		internal static void OnAdAvailable(Ad pAd)
		{
			if (AdAvailable != null)
				AdAvailable(pAd);
		}

		internal static void OnAdFinished(AdResult pResult)
		{
			if (AdFinished != null)
				AdFinished(pResult);
		}

		internal static void OnRequestFail(RequestError pError)
		{
			if (RequestFail != null)
				RequestFail(pError);
		}

		internal static void OnNativeError(string sMessage)
		{
			if (NativeError != null)
				NativeError(sMessage);
		}
	}
}
