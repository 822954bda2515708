// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.ISocialPlatform (the members the game calls).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportScore(long score, string board, Action<bool> callback);

		void ReportProgress(string achievementID, double progress, Action<bool> callback);

		void LoadAchievements(Action<IAchievement[]> callback);

		void ShowAchievementsUI();

		void ShowLeaderboardUI();
	}
}
