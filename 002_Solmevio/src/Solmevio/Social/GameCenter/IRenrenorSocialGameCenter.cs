/*
 * Leaderboard and achievement service. It signs in and out with string callbacks, reports the
 * player's name and id, pushes scores as long and achievement progress as a float percent, and
 * shows leaderboards and achievements. GetAchievementById returns Unity's IAchievement.
 */
using System;
using UnityEngine.SocialPlatforms;
namespace Solmevio.Social.GameCenter
{
	public interface IRenrenorSocialGameCenter
	{
		string GetPlayerName();
		string GetPlayerIdentifier();
		void LogIn(Action<string> pOnResponse);
		void LogOut(Action<string> pOnResponse);
		bool IsAuthenticated();
		string GetServiceName();
		void PushScore(string sLeaderboardId, long iScore);
		void ShowLeaderboards(string sLeaderboardId);
		void PushAchievement(string sAchievementIdentifier, float fPercent);
		void ShowAchievements();
		IAchievement GetAchievementById(string sId);
	}
}
