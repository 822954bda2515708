using Solmevio.Social.GameCenter;
using UnityEngine;

/// <summary>
/// Legacy access to a leaderboard by its id: shown through the social game center when signed in.
/// </summary>
public static class Leaderboard
{
	public static void Open(string sLeaderboardId)
	{
		RenrenorSocialGameCenter pGameCenter = RenrenorSocialGameCenter.GetInstance();
		if (pGameCenter != null && pGameCenter.IsAuthenticated())
		{
			pGameCenter.ShowLeaderboards(sLeaderboardId);
		}
		else
		{
			Debug.LogWarning("[Leaderboard]: " + sLeaderboardId + " cannot be opened, the game center is not signed in.");
		}
	}
}
