/*
 * Runs the account-creation step. When Facebook is available, it opens LoginWindow and waits until
 * the window calls back CreateAccount. Without Facebook, it calls CreateAccount directly and
 * succeeds as a guest. CreateAccount only sets m_bAccountCreated to true, which is what ends the
 * wait. ClearNode resets all three flags so a reused node waits again.
 */
using System;
using System.Collections;
using Solmevio.Patterns;
using Solmevio.CoroutineTrees;
using Solmevio.Localization;
using Solmevio.Utils;
using UnityEngine;

public class CreateAccountNode : BaseCoroutineNode
{
	protected bool? m_bAccountCreated				= null;
	protected bool m_bCreatedAccountError			= false;
	protected bool m_bIsOnline						= false;
	
	public override string[] InputContextVariables
	{
		get
		{
			return new string[]{ "HasAccount" };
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
			return "Creates an account using the deivce's credentials.";
		}
	}
	
	public override void ClearNode ()
	{
		base.ClearNode();
		
		m_bAccountCreated				= null;
		m_bCreatedAccountError			= false;
		m_bIsOnline						= false;
	}
	
	protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
	{
		m_bIsOnline = pContext.GetValue<bool>("ConnectionDetected");

		bool bShowLoginOption = true;
		if (GameUtility.HasFacebook())
		{
			bShowLoginOption = true;
		}
		else
		{
			bShowLoginOption = false;
		}

		if (bShowLoginOption)
		{
			LoginWindow pWindow = UIWindowManager.OpenWindow<LoginWindow>();
			pWindow.SetOnLoginFinished(CreateAccount);
			
			// First waits for the window's opening animation; the window is fetched again on every
			// frame.
			while (UIWindowManager.GetWindow<LoginWindow>(false).IsAnimating())
			{
				yield return null;
			}
			
			// Ends when either the created flag gets a value or the error flag is raised.
			while (m_bAccountCreated == null && !m_bCreatedAccountError)
			{
				yield return null;
			}
			
			// The error flag is checked first, so it wins if both flags are set.
			if (m_bCreatedAccountError)
			{
				dNotifyFailure("Error creating account!");
			}
			else if (m_bAccountCreated != null && m_bAccountCreated.Value == true)
			{
				dNotifySuccess("Account successfully created!");
			}
		}
		else
		{
			CreateAccount();
			dNotifySuccess("Account successfully created! (as Guest, no Facebook option)");
		}
	}
	
	protected void OnCreateAccount()
	{
		m_bAccountCreated = true;
	}

	/// <summary>
	/// Public so LoginWindow can hold it as its finish callback through SetOnLoginFinished.
	/// </summary>
	public void CreateAccount()
	{
		OnCreateAccount();
	}
}
