// Stand-in for the Fyber SDK for Unity: FyberPlugin.Ad, an ad ready to show. Start "plays" it for a few
// seconds of real time (Time.unscaledTime) without drawing anything, then reports AdFinished with
// "CLOSE_FINISHED" (the viewer watches to the end). An ad plays once; starting it again is a native error.
using PluginStandIns;

namespace FyberPlugin
{
	public class Ad
	{
		private const float PLAY_SECONDS = 3f;

		private readonly bool m_bNotifyUserOnCompletion;
		private bool m_bStarted;

		internal Ad(AdFormat eFormat, bool bNotifyUserOnCompletion)
		{
			AdFormat = eFormat;
			m_bNotifyUserOnCompletion = bNotifyUserOnCompletion;
		}

		public AdFormat AdFormat { get; private set; }

		public void Start()
		{
			if (m_bStarted)
			{
				FyberCallback.OnNativeError("This ad was already shown");
				return;
			}

			m_bStarted = true;
			FyberLogger.Log(AdFormat + " ad playing");
			PluginCallbackRunner.After(PLAY_SECONDS, () =>
			{
				if (m_bNotifyUserOnCompletion && AdFormat == AdFormat.REWARDED_VIDEO)
					FyberLogger.Log("the viewer is told the reward is on its way");
				FyberCallback.OnAdFinished(new AdResult(AdFormat, "CLOSE_FINISHED"));
			});
		}
	}
}
