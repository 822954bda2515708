/*
 * Provides Game Center style login, leaderboards and achievements through a singleton component
 * that forwards each call to a registered IRenrenorSocialGameCenter implementation. A platform
 * registers with RegisterGCSystem, and assigning Implementation runs LoginOnStart, which logs in
 * when m_LoginOnStart is set. PlayerPrefs holds a count of login attempts not yet followed by
 * success and the last authenticated player id. Without an implementation, identity and
 * authentication fall back to the static m_sDebugGCId. Score, leaderboard and achievement calls do
 * nothing unless an implementation is registered and the player is authenticated.
 */
using UnityEngine;

using System;
using Solmevio.Trigger;
using Solmevio.Utils.Attributes;
using Solmevio.Comm.Network;
using Solmevio.Patterns;
using UnityEngine.SocialPlatforms;

namespace Solmevio.Social.GameCenter
{
    [DefineInFile("RenrenorSocialGameCenter")]
    public class RenrenorSocialGameCenter : SingletonComponent<RenrenorSocialGameCenter>, IRenrenorSocialGameCenter
	{

		//////
		// Public Fields
		//////
    	public bool                     	m_LoginOnStart;

		//////
		// Private Fields
		//////
		private 	IRenrenorSocialGameCenter	m_lImplementation;
        /// <summary>
        /// Callback of the most recent LogIn call; it receives null on success or the error text on
        /// failure.
        /// </summary>
        private     Action<string>          m_pOnPlayerAutenticated;
        /// <summary>
        /// Serves as the player id and authentication flag only while no implementation is
        /// registered; LogOut clears it.
        /// </summary>
        public static string m_sDebugGCId;
        public IRenrenorSocialGameCenter Implementation
        {
            get
            {
                return m_lImplementation;
            }
            // Any assignment, including null, calls LoginOnStart. With null and m_LoginOnStart
            // set, LogIn reports failure to a null callback, so nothing further happens.
            internal set
            {
                m_lImplementation = value;

                LoginOnStart();
            }
        }
		
		//////
		// Methods
		//////
		
		public void Start()
        {
        }
		
		private void OnApplicationPause(bool pauseStatus)
		{
		}
		
		private void LoginOnStart()
		{
			if(m_LoginOnStart)
			{
				LogIn(null);
			}
		}

        // Custom Functions
        public static void RegisterGCSystem(IRenrenorSocialGameCenter pImplem)
        {
            // Registration works only when the singleton exists and no implementation is set, so
            // later registrations are ignored until RemoveGCSystem clears the slot.
            if (HasInstance() && GetInstance().Implementation == null)
            {
                GetInstance().Implementation = pImplem;
            }
        }

        public static void RemoveGCSystem(IRenrenorSocialGameCenter pImplem)
        {
            // Clears only the implementation passed in, so a different registered one stays in
            // place.
            if (HasInstance() && GetInstance().Implementation == pImplem)
            {
                GetInstance().Implementation = null;
            }
        }

        // IRenrenorSocialGameCenter
        public int CancelAmount
        {
            get
            {
                // Persisted count of login attempts since the last success: LogIn increments it
                // before each attempt and OnAuthenticate resets it to 0.
                return PlayerPrefs.GetInt("RenrenorGameCenter_LoginCancelAmount", 0);
            }

            set
            {
                PlayerPrefs.SetInt("RenrenorGameCenter_LoginCancelAmount", value);
            }
        }
        public string StoredID
        {
            get
            {
                // Returns null when no id has been stored.
                return PlayerPrefs.GetString("RenrenorGameCenter_UserID", null);
            }

            set
            {
                PlayerPrefs.SetString("RenrenorGameCenter_UserID", value);
            }
        }

        public bool IsGameCenterAvailableFirstLogin()
        {
            // True only while the counter is below 1, so after one attempt that did not succeed
            // this stays false until a later login succeeds.
            return CancelAmount < 1;
        }

        // IRenrenorSocialGameCenter
        private void OnAuthenticate()
        {
            CancelAmount = 0;

            string ID = GetPlayerIdentifier();

            if (m_pOnPlayerAutenticated != null)
            {
                m_pOnPlayerAutenticated(null);
            }

            // StoredID is written after the callback runs, so a callback that reads StoredID still
            // sees the previous player's id.
            StoredID = ID;
            PlayerPrefs.Save();

            RenrenorTriggerManager.TriggerEvent("OKTLIB_ON_GAME_CENTER_AUTHENTICATED", this);
        }
        // IRenrenorSocialGameCenter
        private void OnFailedAuthenticate(string sError, bool bBlock = false)
        {

            if (m_pOnPlayerAutenticated != null)
            {
                m_pOnPlayerAutenticated(sError);
            }
		}

        // IRenrenorSocialGameCenter
        public void LogIn(Action<string> pOnResponse)
        {

            m_pOnPlayerAutenticated = pOnResponse;

            // not logged in, so we authenticate the user
            if (Implementation != null)
            {
                // Counted and saved before the platform call, so an attempt that never reports
                // back still counts against IsGameCenterAvailableFirstLogin.
                CancelAmount++;
                PlayerPrefs.Save();

                Implementation.LogIn((string sError) => {
                    if (string.IsNullOrEmpty(sError))
                    {
                        OnAuthenticate();
                    }
                    else
                    {
                        OnFailedAuthenticate(sError, false);
                    }
                    return;

                });


            }
            else
            {
                OnFailedAuthenticate("Implementation is null!", false);
            }
		}

        // IRenrenorSocialGameCenter
        public void LogOut(Action<string> pOnResponse)
		{
			if(Implementation != null)
			{
				Implementation.LogOut(pOnResponse);
			}

            // Cleared even when an implementation handles the logout, without waiting for
            // pOnResponse.
            m_sDebugGCId = null;
		}
			
		// IRenrenorSocialGameCenter
		public string GetPlayerName()
        {
				if(Implementation != null)
				{
					return Implementation.GetPlayerName();
				}
				
				return null;
		}

        // IRenrenorSocialGameCenter
        public string GetPlayerIdentifier()
		{
				if(Implementation != null)
				{
					return Implementation.GetPlayerIdentifier();
				}

                // Falls back to the debug id when no implementation is registered, and that id may
                // be null.
                return m_sDebugGCId;
		}

        // IRenrenorSocialGameCenter
        public bool IsAuthenticated()
        {
            if (Implementation != null)
            {
                return Implementation.IsAuthenticated();

            }

            return m_sDebugGCId != null;
        }

        // IRenrenorSocialGameCenter
        public string GetServiceName()
        {
                if(Implementation != null)
                {
                    return Implementation.GetServiceName();
                }
                else
                {
                    // Returns an empty string, not null, when no implementation is registered.
                    return string.Empty;
                }
        }
		
		// IRenrenorSocialGameCenter
		public void PushScore(string sLeaderboardId, long lScore)
		{
			// Empty leaderboard ids are dropped before any authentication check.
			if (string.IsNullOrEmpty(sLeaderboardId))
			{
				return;		
			}
			
			if(Implementation != null && IsAuthenticated())
            {
                Implementation.PushScore(sLeaderboardId, lScore);
			}
		}
		
		// IRenrenorSocialGameCenter
		public void ShowLeaderboards(string sLeaderboardId)
		{
			if(Implementation != null && IsAuthenticated())
			{
				Implementation.ShowLeaderboards(sLeaderboardId);
			}
		}
		
		// IRenrenorSocialGameCenter
		public void PushAchievement(string sAchievementIdentifier, float fPercent)
		{
			if(Implementation != null && IsAuthenticated())
			{
				Implementation.PushAchievement(sAchievementIdentifier, fPercent);
			}
		}
		
		// IRenrenorSocialGameCenter
		public void ShowAchievements()
		{
			if(Implementation != null && IsAuthenticated())
			{
				Implementation.ShowAchievements();
			}
		}

		// IRenrenorSocialGameCenter
		public IAchievement GetAchievementById( string sId )
		{
			// Rejects null, empty and one-character ids, so only ids of two or more characters
			// reach the implementation.
			if( string.IsNullOrEmpty( sId ) || sId.Length <= 1 )
			{
				Debug.LogError( "Trying to get null Achievement, are you crazy??" );
				return null;
			}

            {
                if(Implementation != null && IsAuthenticated())
                {
                   IAchievement pResult = Implementation.GetAchievementById(sId);

                    if( pResult != null)
                    {
                        return pResult;
                    }
                }
            }

            // Also null when no implementation is set, when the player is not authenticated, or
            // when the implementation finds no such achievement.
            return null;
        }

		// Methods
		[System.Diagnostics.Conditional("DEBUG")]
		public static void Log(string sLog)
		{
			UnityEngine.Debug.Log( "[RenrenorGC] " + sLog );

		}
		
	}       
}
