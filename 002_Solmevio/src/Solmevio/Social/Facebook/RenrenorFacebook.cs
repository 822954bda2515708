using System;
using UnityEngine;

using Solmevio.Trigger;
using Solmevio.Types;

namespace Solmevio.Social.Facebook
{
	/// <summary>
	/// The game's access to Facebook, over the IFBImplementation it is given (the SDK adapter):
	/// log-in state, the player's profile, friends and requests modules, invites and feed posts.
	/// Log-in changes are announced with the RenrenorLibEvents ON_FACEBOOK_* events. Result codes
	/// of Login and GetPlayerFbInfo: 1 done, 0 cancelled, -1 failed.
	/// </summary>
	public class RenrenorFacebook : MonoBehaviour
	{
		#region Constants

		protected const string PERMISSIONS_READ = "public_profile,user_friends";
		protected const string PERMISSIONS_PUBLISH = "public_profile,user_friends,publish_actions";
		protected const string ERROR_NOT_AVAILABLE = "Facebook is not available";

		#endregion
		#region Fields

		protected IFBImplementation m_pFBImplementation;
		protected RenrenorFacebookRequestModule m_pRequestModule;
		protected RenrenorFacebookFriendsModule m_pFriendsModule;

		#endregion
		#region Implementation

		public IFBImplementation GetFBImplementation()
		{
			return m_pFBImplementation;
		}

		/// <summary>
		/// Builds the modules over the implementation and initialises it.
		/// </summary>
		public void SetFBImplementation(IFBImplementation pImplementation)
		{
			if (pImplementation == null || pImplementation == m_pFBImplementation)
			{
				return;
			}

			m_pFBImplementation = pImplementation;
			m_pRequestModule = new RenrenorFacebookRequestModule(this);
			m_pFriendsModule = new RenrenorFacebookFriendsModule(this);
			RenrenorTriggerManager.TriggerEvent(RenrenorLibEvents.ON_FACEBOOK_IMPLEMENTATION_SET, this);

			Initialize(null);
		}

		protected void Initialize(Action delOnInitialized)
		{
			IFBImplementation pImplementation = m_pFBImplementation;
			if (pImplementation.IsInitialized)
			{
				if (delOnInitialized != null)
				{
					delOnInitialized();
				}
				return;
			}

			pImplementation.Init(() =>
			{
				pImplementation.ActivateApp();
				RenrenorTriggerManager.TriggerEvent(RenrenorLibEvents.ON_FACEBOOK_INITIALIZED, this);
				if (pImplementation.IsLoggedIn)
				{
					RenrenorTriggerManager.TriggerEvent(RenrenorLibEvents.ON_FACEBOOK_RESTORED, this);
				}
				if (delOnInitialized != null)
				{
					delOnInitialized();
				}
			});
		}

		public bool IsAvailable()
		{
			return m_pFBImplementation != null && m_pFBImplementation.IsInitialized;
		}

		public bool IsLogged()
		{
			return IsAvailable() && m_pFBImplementation.IsLoggedIn;
		}

		public RenrenorFacebookRequestModule GetRequestModule()
		{
			return m_pRequestModule;
		}

		public RenrenorFacebookFriendsModule GetFriendsModule()
		{
			return m_pFriendsModule;
		}

		#endregion
		#region Log in

		/// <summary>
		/// sPermissions is a comma-separated list. The callback gets 1 when logged in, 0 when the
		/// player cancelled (no error) and -1 with the error otherwise.
		/// </summary>
		public void Login(string sPermissions, Action<int, string> delOnLogin)
		{
			if (m_pFBImplementation == null)
			{
				if (delOnLogin != null)
				{
					delOnLogin(-1, ERROR_NOT_AVAILABLE);
				}
				return;
			}

			Initialize(() =>
			{
				m_pFBImplementation.Login(sPermissions, (string sResult, string sError) =>
				{
					int iResult;
					if (sResult == "Cancelled")
					{
						iResult = 0;
						sError = null;
					}
					else if (string.IsNullOrEmpty(sError) && m_pFBImplementation.IsLoggedIn)
					{
						iResult = 1;
						m_pFriendsModule.Clear();
						RenrenorTriggerManager.TriggerEvent(RenrenorLibEvents.ON_FACEBOOK_LOGIN, this);
					}
					else
					{
						iResult = -1;
						if (string.IsNullOrEmpty(sError))
						{
							sError = "Facebook login failed";
						}
					}

					if (delOnLogin != null)
					{
						delOnLogin(iResult, sError);
					}
				});
			});
		}

		public void Logout()
		{
			if (m_pFBImplementation == null)
			{
				return;
			}

			m_pFBImplementation.Logout();
			m_pFriendsModule.Clear();
			RenrenorTriggerManager.TriggerEvent(RenrenorLibEvents.ON_FACEBOOK_LOGOUT, this);
		}

		#endregion
		#region Graph

		/// <summary>
		/// Name, id and picture of a Facebook user ("me" = the player).
		/// </summary>
		public void GetPlayerFbInfo(Action<int, FBUserData> delOnGetInfo, string sUserId = "me")
		{
			if (!IsLogged())
			{
				delOnGetInfo(-1, null);
				return;
			}

			m_pFBImplementation.API("/" + sUserId + "?fields=id,name,picture.height(128).width(128)", RenrenorFBApiMethod.GET, (string sResult, string sError) =>
			{
				FBUserData pUserData = null;
				if (string.IsNullOrEmpty(sError))
				{
					try
					{
						pUserData = new FBUserData();
						pUserData.FromJson(sResult);
					}
					catch (Exception e)
					{
						Debug.LogError("[RenrenorFacebook] Bad user info: " + e.Message);
						pUserData = null;
					}
				}
				delOnGetInfo(pUserData != null ? 1 : -1, pUserData);
			});
		}

		/// <summary>
		/// The callback gets (cancelled, raw result, error).
		/// </summary>
		public void AppInvite(string sAppLinkUrl, string sAppImageUrl, Action<bool, string, string> delOnInvite)
		{
			if (!IsAvailable())
			{
				if (delOnInvite != null)
				{
					delOnInvite(false, string.Empty, ERROR_NOT_AVAILABLE);
				}
				return;
			}

			m_pFBImplementation.AppInvite(sAppLinkUrl, sAppImageUrl, (bool bCancelled, string sResult, string sError) =>
			{
				if (!bCancelled && string.IsNullOrEmpty(sError))
				{
					RenrenorTriggerManager.TriggerEvent(RenrenorLibEvents.ON_FACEBOOK_INVITE, this);
				}
				if (delOnInvite != null)
				{
					delOnInvite(bCancelled, sResult, sError);
				}
			});
		}

		/// <summary>
		/// Shares a link on the player's feed; the callback gets (cancelled, raw result, error).
		/// With bLoginIfNeeded a player who is not logged in is asked to log in first (with publish
		/// permission when bPublishPermission), and a cancelled log-in cancels the post.
		/// </summary>
		public void PostFeed(string sContentUrl, string sContentTitle, string sContentDescription, string sPictureUrl, Action<bool, string, string> delOnPosted, bool bLoginIfNeeded, bool bPublishPermission)
		{
			if (IsLogged() || !bLoginIfNeeded)
			{
				if (!IsAvailable())
				{
					if (delOnPosted != null)
					{
						delOnPosted(false, string.Empty, ERROR_NOT_AVAILABLE);
					}
					return;
				}

				m_pFBImplementation.Feed(sContentUrl, sContentTitle, sContentDescription, sPictureUrl, delOnPosted);
				return;
			}

			Login(bPublishPermission ? PERMISSIONS_PUBLISH : PERMISSIONS_READ, (int iResult, string sError) =>
			{
				if (iResult > 0)
				{
					m_pFBImplementation.Feed(sContentUrl, sContentTitle, sContentDescription, sPictureUrl, delOnPosted);
				}
				else if (delOnPosted != null)
				{
					delOnPosted(iResult == 0, string.Empty, sError);
				}
			});
		}

		#endregion
	}
}
