// Stand-in for the Google Play Games plug-in: the signed-in player of PlayGamesPlatform. Signing in signs in
// the local account of the platform under it; signing out is kept here, and while signed out the player has
// no id ("0") and no name.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	internal sealed class PlayGamesLocalUser : ILocalUser
	{
		private readonly ILocalUser m_pUser;
		private bool m_bSignedOut;

		internal PlayGamesLocalUser(ILocalUser pUser)
		{
			m_pUser = pUser;
		}

		public bool authenticated
		{
			get { return !m_bSignedOut && m_pUser.authenticated; }
		}

		public string id
		{
			get { return authenticated ? m_pUser.id : "0"; }
		}

		public string userName
		{
			get { return authenticated ? m_pUser.userName : string.Empty; }
		}

		public void Authenticate(Action<bool> callback)
		{
			m_pUser.Authenticate((bool bSuccess) =>
			{
				if (bSuccess)
					m_bSignedOut = false;
				PlayGamesPlatform.Log(bSuccess ? "signed in as " + m_pUser.userName : "sign-in failed");
				if (callback != null)
					callback(authenticated);
			});
		}

		internal void SignOut()
		{
			m_bSignedOut = true;
		}
	}
}
