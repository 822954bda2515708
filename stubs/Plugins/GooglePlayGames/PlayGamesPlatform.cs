// Stand-in for the Google Play Games plug-in: GooglePlayGames.PlayGamesPlatform, the Google Play Games
// social platform (Activate makes it UnityEngine.Social.Active). There is no Google service: it works over
// the platform active before it (UnityEngine.Social's local platform), whose local account signs in and
// keeps scores and achievement progress. On top of it the player can sign out; while signed out nothing is
// reported or loaded and there is no events client. Events are counted (PlayGamesEventsClient); the
// platform's screens are not drawn, showing one is logged.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform s_pInstance;

		private readonly ISocialPlatform m_pPlatform;
		private readonly PlayGamesLocalUser m_pLocalUser;
		private readonly PlayGamesEventsClient m_pEvents = new PlayGamesEventsClient();

		private PlayGamesPlatform(ISocialPlatform pPlatform)
		{
			m_pPlatform = pPlatform;
			m_pLocalUser = new PlayGamesLocalUser(pPlatform.localUser);
		}

		public static bool DebugLogEnabled { get; set; }

		// Made over the platform active now; made again when Social.Active was replaced by another.
		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_pInstance == null || (Social.Active != s_pInstance && Social.Active != s_pInstance.m_pPlatform))
					s_pInstance = new PlayGamesPlatform(Social.Active);
				return s_pInstance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			PlayGamesPlatform pInstance = Instance;
			Social.Active = pInstance;
			Log("activated");
			return pInstance;
		}

		public ILocalUser localUser
		{
			get { return m_pLocalUser; }
		}

		public IEventsClient Events
		{
			get { return m_pLocalUser.authenticated ? m_pEvents : null; }
		}

		public void SignOut()
		{
			m_pLocalUser.SignOut();
			Log("signed out");
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (m_pLocalUser.authenticated)
				m_pPlatform.ReportScore(score, board, callback);
			else if (callback != null)
				callback(false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (m_pLocalUser.authenticated)
				m_pPlatform.ReportProgress(achievementID, progress, callback);
			else if (callback != null)
				callback(false);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (m_pLocalUser.authenticated)
				m_pPlatform.LoadAchievements(callback);
			else if (callback != null)
				callback(new IAchievement[0]);
		}

		// An achievement with progress kept for the player, as 100 steps; null when signed out or unknown.
		public Achievement GetAchievement(string achId)
		{
			Achievement pResult = null;
			LoadAchievements((IAchievement[] vAchievements) =>
			{
				foreach (IAchievement pAchievement in vAchievements)
				{
					if (pAchievement.id == achId)
						pResult = new Achievement(pAchievement.id, pAchievement.completed, !pAchievement.hidden, (int)Math.Round(pAchievement.percentCompleted), 100);
				}
			});
			return pResult;
		}

		public void ShowAchievementsUI()
		{
			if (!m_pLocalUser.authenticated)
				Debug.LogError("ShowAchievementsUI can only be called after authentication.");
			else
				m_pPlatform.ShowAchievementsUI();
		}

		public void ShowLeaderboardUI()
		{
			ShowLeaderboardUI(null);
		}

		// An empty id shows every leaderboard.
		public void ShowLeaderboardUI(string leaderboardId)
		{
			if (!m_pLocalUser.authenticated)
			{
				Debug.LogError("ShowLeaderboardUI can only be called after authentication.");
				return;
			}
			if (string.IsNullOrEmpty(leaderboardId))
			{
				m_pPlatform.ShowLeaderboardUI();
				return;
			}

			UnityEngine.SocialPlatforms.Local pLocal = m_pPlatform as UnityEngine.SocialPlatforms.Local;
			long[] vScores = pLocal != null ? pLocal.GetScores(leaderboardId) : new long[0];
			long lBest = 0;
			foreach (long lScore in vScores)
				lBest = Math.Max(lBest, lScore);
			Debug.Log("Google Play Games: ShowLeaderboardUI " + leaderboardId + " (" + vScores.Length + " scores, best " + lBest + ")");
		}

		internal static void Reset()
		{
			s_pInstance = null;
			DebugLogEnabled = false;
		}

		internal static void Log(string sMessage)
		{
			if (DebugLogEnabled)
				Debug.Log("Google Play Games: " + sMessage);
		}
	}
}
