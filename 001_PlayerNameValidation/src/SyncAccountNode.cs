/*
 * Synchronizes the account through PlayerDataManager.SyncAccount and waits for its callback, up to
 * a limit. A passed response counts as success. A failed response still counts as success unless
 * ProcessLogin returns true. On timeout, a first login fails; otherwise m_bFailOnTimeout chooses
 * between failure and success.
 */
using System;
using System.Collections;
using Solmevio.Patterns;
using Solmevio.CoroutineTrees;
using Solmevio.Localization;
using Solmevio.Utils;
using UnityEngine;

public class SyncAccountNode : BaseCoroutineNode
{
	[Tooltip("When true, timeout will yield a fail, instead of success.")]
	public bool m_bFailOnTimeout = false;

	protected bool? m_bOnSyncSuccessfull			= null;
	
	public override string[] InputContextVariables
	{
		get
		{
			return new string[]{ "NeedSynchronization" };
		}
	}
	
	public override string[] OutputContextVariables
	{
		get
		{
			return new string[]{};
		}
	}
	
	public override string NodeDescription
	{
		get
		{
			return "Synchronizes account information locally.";
		}
	}
	
	protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
	{
		m_bOnSyncSuccessfull = null;
		PlayerDataManager.GetInstance().SyncAccount(new Solmevio.Web.RenrenorWebRequestCallback((pRequest, pResponse) =>
		{
			// Success is assumed first and then overridden only when the response failed and
			// ProcessLogin asks for it.
			m_bOnSyncSuccessfull = true;

			if (!pResponse.Passed())
			{
				bool bForceClear = PlayerDataManager.GetInstance().ProcessLogin();
				if (bForceClear)
				{	
					m_bOnSyncSuccessfull = false;
				}
			}
		}));

		RenrenorStopwatch pRenrenorStopwatch = new RenrenorStopwatch();
		pRenrenorStopwatch.Start();

		while(m_bOnSyncSuccessfull == null)
		{
			// Once GetTimePast exceeds 10, the step ends here. A callback arriving later still
			// sets the field but no longer affects the result.
			if (pRenrenorStopwatch.GetTimePast() > 10f)
			{
				if (GameUtility.IsFirstLogin())
				{
					dNotifyFailure("Timeout");
				}
				else
				{
					if (m_bFailOnTimeout)
					{
						dNotifyFailure("timeout: failed sync account");
					}
					else
					{
						dNotifySuccess("timeout: skip sync account");
					}
				}
				yield break;
			}
			yield return null;
		}

		if(m_bOnSyncSuccessfull.Value)
		{
			dNotifySuccess("Synched with Success");
		}
		else
		{
			dNotifyFailure("Synched not completed");
		}
	}
}
