using System;
using System.Collections;
using Solmevio.CoroutineTrees;

/// <summary>
/// Tree node that turns on the notification and reward controllers (kept across scenes, since the
/// menu's centers and badges use them) and asks the server for the player's notifications and
/// pending rewards. The answers fill the centers when they arrive; the node does not wait for them.
/// </summary>
public class RequestPlayerInboxNode : BaseCoroutineNode
{
	public override string[] InputContextVariables
	{
		get
		{
			return new string[0];
		}
	}

	public override string[] OutputContextVariables
	{
		get
		{
			return new string[0];
		}
	}

	public override string NodeDescription
	{
		get
		{
			return "Requests the player's notifications and pending rewards";
		}
	}

	protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
	{
		if (GameWebService.GetInstance() == null || !GameWebService.GetInstance().IsReady())
		{
			dNotifySuccess("offline");
			yield break;
		}

		GameNotificationController.SetEnabled(true);
		DontDestroyOnLoad(GameNotificationController.GetInstance().gameObject);
		GameNotificationController.GetInstance().RequestUpdate();

		GameRewardController.SetEnabled(true);
		DontDestroyOnLoad(GameRewardController.GetInstance().gameObject);
		GameRewardController.GetInstance().RequestUpdate();

		dNotifySuccess("requested");
	}
}
