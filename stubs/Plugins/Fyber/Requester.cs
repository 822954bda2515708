// Stand-in for the Fyber SDK for Unity: FyberPlugin.Requester, the request of one ad. The ad network always
// has an ad: after a short load (real time) the request reports AdAvailable with it; before Fyber.Start it
// fails with RequestFail.
using PluginStandIns;

namespace FyberPlugin
{
	public abstract class Requester<T, V> where T : Requester<T, V>
	{
		private const float LOAD_SECONDS = 1f;

		private bool m_bNotifyUserOnCompletion = true;

		internal abstract AdFormat Format { get; }

		public T NotifyUserOnCompletion(bool shouldNotifyUserOnCompletion)
		{
			m_bNotifyUserOnCompletion = shouldNotifyUserOnCompletion;
			return (T)this;
		}

		public void Request()
		{
			AdFormat eFormat = Format;
			bool bNotify = m_bNotifyUserOnCompletion;
			PluginCallbackRunner.After(LOAD_SECONDS, () =>
			{
				if (Fyber.Started == null)
				{
					FyberCallback.OnRequestFail(new RequestError("The SDK has not been started"));
					return;
				}
				FyberLogger.Log(eFormat + " ad available");
				FyberCallback.OnAdAvailable(new Ad(eFormat, bNotify));
			});
		}
	}
}
