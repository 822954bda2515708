// Stand-in for the Fyber SDK for Unity: FyberPlugin.Settings, what Fyber.Start hands back once the SDK runs.
namespace FyberPlugin
{
	public class Settings
	{
		internal Settings(string sAppId, string sUserId)
		{
			AppId = sAppId;
			UserId = sUserId;
		}

		internal string AppId { get; private set; }

		internal string UserId { get; private set; }
	}
}
