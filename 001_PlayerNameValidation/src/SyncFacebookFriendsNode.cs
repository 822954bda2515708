/*
 * Requests Facebook friends when every precondition holds, then sends them to
 * PlayerDataManager.SyncFacebookFriends. A passed response updates the last-get-friends counter.
 * ExecuteStep does not wait for either the friends request or the server reply.
 */
using System;
using System.Collections;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Localization;
using Solmevio.Utils;
using UnityEngine;
using Solmevio.Web;
using Solmevio.Social.Facebook;

public class SyncFacebookFriendsNode : BaseCoroutineNode
{
	#region INHERITED_METHODS
	public override string[] InputContextVariables
	{
		get
		{
			return new string[] {};
		}
	}
	
	public override string NodeDescription
	{
		get
		{
			return "SyncFacebookFriendsNode";
		}
	}
	
	public override string[] OutputContextVariables
	{
		get
		{
			return new string[] {};
		}
	}
	
	protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
	{
		yield return StartCoroutine(SyncFacebookFriends());
	}

	#endregion
	
	#region MISC
	protected void OnRequestFbFriends(FBUserData[] vUserData)
	{
		PlayerDataManager.Instance.SyncFacebookFriends(vUserData, new RenrenorWebRequestCallback((pRequest, pResponse) =>
		{
			if (pResponse.Passed())
			{
				// The counter is updated only on a passed response; a failed sync leaves it
				// unchanged.
				PlayerDataManager.Instance.UpdateLastGetFriendsCounter();
			}
		}));
	}

	protected IEnumerator SyncFacebookFriends()
	{
		// && short-circuits, so the Facebook null check runs before IsLogged. An empty FbId also
		// skips the request.
		if (PlayerDataManager.Instance.MayGetFriends() &&
		    RenrenorWebServiceBase.Instance.IsReady() &&
		    RenrenorDirect.Facebook != null &&
		    RenrenorDirect.Facebook.IsLogged () &&
		    PlayerDataManager.Data.ProfileData.FbId != string.Empty)
		{
			// OnRequestFbFriends receives the friend list and forwards it to the server.
			RenrenorDirect.Facebook.GetFriendsModule().GetFriends(OnRequestFbFriends, true);
		}
		
		yield break;
	}
	#endregion
}
