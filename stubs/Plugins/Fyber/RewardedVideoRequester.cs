// Stand-in for the Fyber SDK for Unity: FyberPlugin.RewardedVideoRequester, the request of a rewarded video.
namespace FyberPlugin
{
	public class RewardedVideoRequester : Requester<RewardedVideoRequester, Ad>
	{
		private RewardedVideoRequester()
		{
		}

		internal override AdFormat Format
		{
			get { return AdFormat.REWARDED_VIDEO; }
		}

		public static RewardedVideoRequester Create()
		{
			return new RewardedVideoRequester();
		}
	}
}
