using Solmevio.Social.GameCenter;
using UnityEngine;

/// <summary>
/// The main menu's access to the social game center (the RenrenorSocialGameCenter that RenrenorDirect
/// makes): signed-in state, signing in and out, and its leaderboard and achievement screens.
/// </summary>
public static class GameSocialGameCenter
{
	private const string DEBUG_TITLE = "[GameSocialGameCenter]: ";

	public static bool IsLoggedIn()
	{
		RenrenorSocialGameCenter pGameCenter = RenrenorSocialGameCenter.GetInstance();
		return pGameCenter != null && pGameCenter.IsAuthenticated();
	}

	/// <summary>
	/// Signs out when signed in, else signs in; a failure is logged.
	/// </summary>
	public static void ToggleGameCenterLoggedState()
	{
		RenrenorSocialGameCenter pGameCenter = RenrenorSocialGameCenter.GetInstance();
		if (pGameCenter == null)
		{
			Debug.LogWarning(DEBUG_TITLE + "No game center.");
			return;
		}

		if (pGameCenter.IsAuthenticated())
		{
			pGameCenter.LogOut((string sError) =>
			{
				if (!string.IsNullOrEmpty(sError))
				{
					Debug.LogWarning(DEBUG_TITLE + "Could not sign out: " + sError);
				}
			});
		}
		else
		{
			pGameCenter.LogIn((string sError) =>
			{
				if (!string.IsNullOrEmpty(sError))
				{
					Debug.LogWarning(DEBUG_TITLE + "Could not sign in: " + sError);
				}
			});
		}
	}

	/// <summary>
	/// Every leaderboard (no id given).
	/// </summary>
	public static void ShowLeaderboards()
	{
		RenrenorSocialGameCenter pGameCenter = RenrenorSocialGameCenter.GetInstance();
		if (pGameCenter != null)
		{
			pGameCenter.ShowLeaderboards(string.Empty);
		}
	}

	public static void ShowAchievements()
	{
		RenrenorSocialGameCenter pGameCenter = RenrenorSocialGameCenter.GetInstance();
		if (pGameCenter != null)
		{
			pGameCenter.ShowAchievements();
		}
	}
}
