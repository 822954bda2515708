using System.Collections;

using UnityEngine;

using Solmevio.JSON;
using Solmevio.Patterns;
using Solmevio.RewardCenter;
using Solmevio.Trigger;
using Solmevio.Web;

/// <summary>
/// Feeds the reward center from the server: RequestUpdate loads the player's pending rewards into
/// the RewardManager, and a reward whose collect starts (a card's Collect) is collected on the
/// server, then finished as a success (its items go to the player) or a cancel.
/// </summary>
public class GameRewardController : SingletonComponent<GameRewardController>
{
	#region Static

	public static void SetEnabled(bool bEnable)
	{
		if (bEnable)
		{
			if (GetInstance() == null)
			{
				GameObject goController = new GameObject("GameRewardController");
				goController.AddComponent<GameRewardController>();
			}
		}
		else if (GetInstance() != null)
		{
			Destroy(GetInstance().gameObject);
		}
	}

	#endregion
	#region MonoBehaviour

	protected void OnEnable()
	{
		RenrenorTriggerManager.AddEvent(REWARD_EVENT.OnItemCollectStart, OnItemCollectStart);
	}

	protected void OnDisable()
	{
		RenrenorTriggerManager.RemoveEvent(this);
	}

	#endregion
	#region Server

	public void RequestUpdate()
	{
		GameWebService.GetInstance().CallRequestPlayerPedingRewards(OnRequestUpdate);
	}

	protected void OnRequestUpdate(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
	{
		// A failed request keeps the rewards already known.
		if (pResponse.Passed())
		{
			ArrayList lResult = RenrenorGameWebServiceBase.GetJsonObjectResponse(pResponse).ToArray("result");
			SingletonClass<RewardManager>.GetInstance().SetRewards<GameRewardData>(lResult ?? new ArrayList());
		}
	}

	protected void OnItemCollectStart(RenrenorTriggerEvent pEvent)
	{
		RewardData pReward = pEvent.GetParam<RewardData>();
		if (pReward == null)
		{
			return;
		}

		GameWebService.GetInstance().CallProcessCollectReward(pReward.GetId(), (pRequest, pResponse) =>
		{
			if (pResponse.Passed())
			{
				pReward.DoCollectSuccess();
			}
			else
			{
				pReward.DoCollectCancel();
			}
		});
	}

	#endregion
}
