using Solmevio.Localization;
using Solmevio.Social.Sharing;
using Solmevio.Utils;
using UnityEngine;

/// <summary>
/// Legacy sharing of the old results screen, called by the id of the share (e.g. "FacebookOnResults",
/// "TwitterOnResults"): the id's channel posts the run's distance. Facebook goes through the game's feed
/// post, Twitter through the scene's sharing component; without one, nothing is shared.
/// </summary>
public static class SocialShare
{
	public static void Show(string sShareId)
	{
		if (sShareId.StartsWith("Facebook"))
		{
			GameUtility.ShareFacebookScore(GameManager.Distance);
			return;
		}

		RenrenorSharing pSharing = Object.FindObjectOfType<RenrenorSharing>();
		if (sShareId.StartsWith("Twitter") && pSharing != null)
		{
			string sText = Lokaki.GetText((int)ELokakiStrings.MESSAGE_SCORE_UPDATE).Replace("<Distance>", RenrenorGeneralUtility.ThousandFormat(GameManager.Distance)).Replace("<BestDistance>", RenrenorGeneralUtility.ThousandFormat(Profile.BestRun));
			if (pSharing.ShareByTwitter(sText, GameServerDefs.GetData().GetStoreUrl()))
			{
				return;
			}
		}
		Debug.LogWarning("[SocialShare]: " + sShareId + " cannot be shared here.");
	}
}
