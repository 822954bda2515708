// Stand-in for the Facebook SDK for Unity: the SDK's result objects (one class for every result kind the
// game reads): the raw answer text, the error text (null on success) and whether the user cancelled.
using UnityEngine;

namespace Facebook.Unity
{
	internal sealed class FacebookResult : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IAppInviteResult
	{
		internal FacebookResult(string sRawResult, string sError, bool bCancelled = false)
		{
			RawResult = sRawResult;
			Error = sError;
			Cancelled = bCancelled;
		}

		public string Error { get; private set; }

		public string RawResult { get; private set; }

		public bool Cancelled { get; private set; }

		public Texture2D Texture { get; internal set; }

		public AccessToken AccessToken { get; internal set; }
	}
}
