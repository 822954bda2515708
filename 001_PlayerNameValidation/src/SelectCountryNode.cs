/*
 * Makes sure the profile has a country before the tree continues. If CountryId is zero or below,
 * web builds derive it from the system language and save without waiting. Other builds open
 * SelectCountryPopup without a close button and wait for it to close. ExecuteStep reports success
 * once SelectCountry ends, including when no profile exists.
 */
using System;
using System.Collections;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Localization;
using Solmevio.Utils;
using UnityEngine;

public class SelectCountryNode : BaseCoroutineNode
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
			return "SelectCountryNode";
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
		// The nested coroutine runs to its end before success is reported.
		yield return StartCoroutine(SelectCountry());
		dNotifySuccess("Country ok");
	}
	#endregion

	#region MISC
	protected IEnumerator SelectCountry()
	{
		bool bForceSelectCountry = false;
		// Without a profile, an error is logged and no country is forced.
		if (Profile.GetInstance() != null)
		{
			int iCountry = Profile.GetInstance().ProfileData.CountryId;
			if (iCountry <= 0)
			{
				bForceSelectCountry = true;
			}
		}
		else
		{
			Debug.LogError("Profile NOT FOUND! skipping select country... should have profile.");
		}

		if (bForceSelectCountry)
		{
			if (GameUtility.IsWebPlatform())
			{
				int iDefaultCountry = 0;
				// The default country comes from the system language and is written straight into
				// the profile data.
				iDefaultCountry = SelectCountryPopup.GetCountryBasedOnLanguage(Lokaki.GetSystemLanguage());

				PlayerDataManager.Data.ProfileData.CountryId = iDefaultCountry;

				// Saved with false and no callback, so the step does not wait for the save to
				// finish.
				PlayerDataManager.GetInstance().SavePlayerProgress(false, null);
			}
			else
			{
				SelectCountryPopup pPopup = UIPopupManager.OpenPopup<SelectCountryPopup>();
				if (pPopup != null)
				{
					pPopup.SetCloseButtonVisible(false);
					yield return new WaitForRenrenorPanelCloseAnimation(pPopup);
				}
			}
		}
	}
	#endregion
}
