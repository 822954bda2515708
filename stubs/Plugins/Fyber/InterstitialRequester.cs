// Stand-in for the Fyber SDK for Unity: FyberPlugin.InterstitialRequester, the request of an interstitial.
namespace FyberPlugin
{
	public class InterstitialRequester : Requester<InterstitialRequester, Ad>
	{
		private InterstitialRequester()
		{
		}

		internal override AdFormat Format
		{
			get { return AdFormat.INTERSTITIAL; }
		}

		public static InterstitialRequester Create()
		{
			return new InterstitialRequester();
		}
	}
}
