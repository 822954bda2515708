// Stand-in for the Unity service: UnityEngine.SocialPlatforms.Local, the social platform of a player with
// no platform service (Social.Active by default). Scores and achievement progress are kept in memory for
// the signed-in local user (see Impl.LocalUser); a report answers true when signed in, else false. The
// platform has no UI to show, so showing one is logged.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform
	{
		private readonly LocalUser m_pLocalUser = new LocalUser();
		private readonly Dictionary<string, Achievement> m_pAchievements = new Dictionary<string, Achievement>();
		private readonly Dictionary<string, List<long>> m_pScores = new Dictionary<string, List<long>>();

		public ILocalUser localUser
		{
			get { return m_pLocalUser; }
		}

		// The scores reported to a leaderboard, in order.
		public long[] GetScores(string board)
		{
			List<long> pScores;
			return m_pScores.TryGetValue(board, out pScores) ? pScores.ToArray() : new long[0];
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (m_pLocalUser.authenticated)
			{
				List<long> pScores;
				if (!m_pScores.TryGetValue(board, out pScores))
					m_pScores[board] = pScores = new List<long>();
				pScores.Add(score);
			}
			Answer(callback, m_pLocalUser.authenticated);
		}

		// Progress never goes down: a lower report keeps the kept value.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (m_pLocalUser.authenticated)
			{
				Achievement pAchievement;
				if (!m_pAchievements.TryGetValue(achievementID, out pAchievement) || pAchievement.percentCompleted < progress)
					m_pAchievements[achievementID] = new Achievement(achievementID, progress);
			}
			Answer(callback, m_pLocalUser.authenticated);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			IAchievement[] pResult = m_pLocalUser.authenticated ? new List<Achievement>(m_pAchievements.Values).ToArray() : new IAchievement[0];
			if (callback != null)
				callback(pResult);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Social: ShowAchievementsUI (" + m_pAchievements.Count + " achievements)");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Social: ShowLeaderboardUI (" + m_pScores.Count + " leaderboards)");
		}

		private static void Answer(Action<bool> pCallback, bool bResult)
		{
			if (pCallback != null)
				pCallback(bResult);
		}
	}
}
