using System;

namespace Solmevio.Social.Facebook
{
	/// <summary>
	/// RenrenorFacebook friends module: the player's friends who also play, loaded once and kept
	/// until a reload is asked for.
	/// </summary>
	public class RenrenorFacebookFriendsModule
	{
		protected IFBImplementation m_pFBImpl;
		protected FBUserData[] m_vFriends;

		public RenrenorFacebookFriendsModule(RenrenorFacebook pRenrenorFacebook)
		{
			m_pFBImpl = pRenrenorFacebook.GetFBImplementation();
		}

		/// <summary>
		/// The callback gets null when the list cannot be loaded.
		/// </summary>
		public void GetFriends(Action<FBUserData[]> delOnGetFriends, bool bForceReload = true)
		{
			if (m_vFriends != null && !bForceReload)
			{
				delOnGetFriends(m_vFriends);
				return;
			}

			// A new requester each time, since a requester adds every answer to the list it keeps.
			new RenrenorFacebookRequester(m_pFBImpl).GetFriends((FBUserData[] vFriends) =>
			{
				m_vFriends = vFriends;
				if (delOnGetFriends != null)
				{
					delOnGetFriends(vFriends);
				}
			});
		}

		public void Clear()
		{
			m_vFriends = null;
		}
	}
}
