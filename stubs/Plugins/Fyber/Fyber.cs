// Stand-in for the Fyber SDK for Unity: FyberPlugin.Fyber, the SDK's start (app id, user id, security
// token). Start hands back the settings once the SDK runs; without an app id it does not start and reports
// a native error, as the SDK does.
namespace FyberPlugin
{
	public class Fyber
	{
		private static Settings s_pSettings;

		private readonly string m_sAppId;
		private string m_sUserId;
		private string m_sSecurityToken;

		private Fyber(string sAppId)
		{
			m_sAppId = sAppId;
		}

		internal static Settings Started
		{
			get { return s_pSettings; }
		}

		internal static void Reset()
		{
			s_pSettings = null;
			FyberLogger.EnableLogging(false);
			FyberCallback.Reset();
		}

		public static Fyber With(string appId)
		{
			return new Fyber(appId);
		}

		public Fyber WithUserId(string userId)
		{
			m_sUserId = userId;
			return this;
		}

		public Fyber WithSecurityToken(string securityToken)
		{
			m_sSecurityToken = securityToken;
			return this;
		}

		public Settings Start()
		{
			if (string.IsNullOrEmpty(m_sAppId))
			{
				FyberCallback.OnNativeError("The app id cannot be null or empty");
				return null;
			}

			s_pSettings = new Settings(m_sAppId, m_sUserId);
			FyberLogger.Log("started for app " + m_sAppId + ", user " + m_sUserId + (string.IsNullOrEmpty(m_sSecurityToken) ? string.Empty : ", with a security token"));
			return s_pSettings;
		}
	}
}
