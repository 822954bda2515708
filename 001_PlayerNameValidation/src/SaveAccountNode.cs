/*
 * Saves player progress through PlayerDataManager, passing true and OnSync as the callback, then
 * waits for that callback. The bool it delivers decides between success and failure. m_bPassed is
 * reset to null before each save so the poll waits for the new result.
 */
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using System;
using System.Collections;
using UnityEngine;

public class SaveAccountNode : BaseCoroutineNode
{
	protected bool?	m_bPassed	= null;
	
	public override string[] InputContextVariables
	{
		get
		{
			return new string[] {};
		}
	}
	
	public override string[] OutputContextVariables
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
			return "Save Player Local and send to server";
		}
	}
	
	protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
	{
		m_bPassed = null;
		PlayerDataManager.GetInstance().SavePlayerProgress(true, OnSync);
		
		// There is no timeout, so the step waits for as long as OnSync is not called.
		while(m_bPassed == null)
		{
			yield return null;
		}

		if(m_bPassed.Value == true)
		{
			dNotifySuccess("saved player");
		}
		else
		{
			dNotifyFailure("failed to save.");
		}
	}
	
	protected void OnSync(bool bSuccess)
	{
		m_bPassed = bSuccess;
	}
}
