/*
 * Forces a usable player name, on non-web builds only. Guest profiles go straight to the rename
 * popup. Other profiles have their name checked by every validator except NoChange; a failing
 * check first shows an alert, then the rename popup. Web builds and missing profiles skip both.
 * ExecuteStep reports success once SelectName finishes.
 */
using System;
using System.Collections;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Localization;
using Solmevio.Utils;
using UnityEngine;
using PlayerNameValidation;

public class SelectNameNode : BaseCoroutineNode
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
			return "SelectNameNode";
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
		yield return StartCoroutine(SelectName());
		dNotifySuccess("Name ok");
	}

	#endregion
	
	#region MISC
	protected IEnumerator SelectName()
	{
		bool bForceSelectName = false;

		if (GameUtility.IsWebPlatform())
		{
		}
		else
		{
			if (Profile.GetInstance() != null)
			{
				ProfileData pProfileData = Profile.GetInstance().ProfileData;
				
				// Guest profiles are sent to the rename popup without running the validators.
				if (!bForceSelectName && pProfileData.IsGuest())
				{
					bForceSelectName = true;
				}
				
				if (!bForceSelectName)
				{
					// Every validator except NoChange is applied to the current name. A non-null
					// result is the failing validation, and null means the name passed.
					BaseValidation[] vValidators = ValidationHelper.GetAllValidatorsExcept(new Type[] {typeof(NoChange)});
					string sName = pProfileData.GetName();
					BaseValidation pValidation = ValidationHelper.ValidateName(pProfileData, sName, vValidators);
			
					// Waits one frame before reacting to the validation result.
					yield return null;
			
					if (pValidation != null)
					{
						// The alert must close before the rename popup opens.
						GenericPopup popup = GenericPopup.SpawnConfirm(Lokaki.GetText(Texts.TEXT_ID.LBL_LOGIN_ALERT), Lokaki.GetText(Texts.TEXT_ID.OPTIONS_SELECT_NAME), null);
						yield return new WaitForRenrenorPanelCloseAnimation(popup);
						
						bForceSelectName = true;
					}
				}
			}
			else
			{
				Debug.LogError("Profile NOT FOUND! skipping select name... should have profile.");
			}
			
			
			if (bForceSelectName)
			{	
				SelectNamePopup pPopup = UIPopupManager.OpenPopup<SelectNamePopup>();
				if (pPopup != null)
				{
					// Opens the popup in forced-rename mode and holds the step until it closes.
					pPopup.SetForceRename(true);
					yield return new WaitForRenrenorPanelCloseAnimation(pPopup);
				}
			}
		}
	}
	#endregion
}
