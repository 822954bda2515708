namespace Solmevio.Web
{
	/// <summary>
	/// One game server from the server list: its base URL, to which each action is appended
	/// ("http://host/api/" + "RequestCurrentSeason"). A value type whose default is "no server".
	/// </summary>
	public struct RenrenorServerConfig
	{
		private string m_sUrl;

		public RenrenorServerConfig(string sUrl)
		{
			m_sUrl = sUrl.Trim();
			if (!m_sUrl.EndsWith("/"))
			{
				m_sUrl += "/";
			}
		}

		public string GetServerUrl()
		{
			return m_sUrl;
		}

		/// <summary>
		/// The action's URL; the "#test" action becomes a fragment, so the test reaches the base URL.
		/// </summary>
		public string GetUrl(string sAct)
		{
			return m_sUrl + sAct;
		}

		public bool IsNull()
		{
			return string.IsNullOrEmpty(m_sUrl);
		}

		public void Reset()
		{
			m_sUrl = null;
		}

		public override bool Equals(object pOther)
		{
			return pOther is RenrenorServerConfig && ((RenrenorServerConfig)pOther).m_sUrl == m_sUrl;
		}

		public override int GetHashCode()
		{
			return m_sUrl == null ? 0 : m_sUrl.GetHashCode();
		}

		public static bool operator ==(RenrenorServerConfig pA, RenrenorServerConfig pB)
		{
			return pA.m_sUrl == pB.m_sUrl;
		}

		public static bool operator !=(RenrenorServerConfig pA, RenrenorServerConfig pB)
		{
			return !(pA == pB);
		}
	}
}
