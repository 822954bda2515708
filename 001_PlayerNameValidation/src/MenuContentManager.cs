/*
 * Runs the main menu screens and a license check. Awake replaces the cameras list with the five
 * menu screens, sets isLicensed to true and reads the stored Profile.ApplicationPirated value.
 * Stored values 0 and 1 set a default and start a web request, and CheckConnection may then
 * overwrite that default with the platform's genuine result and save it. ChangeToChooseCharacter
 * reads isLicensed, so the result decides whether play is reachable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuContentManager : ContentManager 
{
	public GameObject mainMenu;
	public GameObject chooseCharacter;
	public GameObject store;
	public GameObject collectables;
	public GameObject loading;
	// The address that tests connectivity before the genuine check.
	public string connectionTestUrl = "http://www.google.com";

	private bool isLicensed;
	private WWW www;

	protected override void Awake()
	{
		base.Awake();
		// A new list is assigned, so anything the base Awake put in cameras is dropped.
		cameras = new List<GameObject>();
		cameras.Add(mainMenu);
		cameras.Add(chooseCharacter);
		cameras.Add(store);
		cameras.Add(collectables);
		cameras.Add(loading);

		// Starting at true means any stored value other than 0, 1 or 2 leaves the app licensed,
		// because no switch case changes it.
		isLicensed = true;
		CheckLicense();
	}

	private void Start()
	{
		ChangeToMainMenu();
	}

	// Update is called once per frame
	void Update () 
	{
		// Uses the same once-per-press blockInput pattern as the game scene's Update.
		if(Input.GetKey(KeyCode.Escape))
		{
			if(blockInput) return;

			if(currentScreen == "MainMenu")
			{
				Application.Quit();
			}
			else if(currentScreen == "ChooseCharacter")
			{
				ChangeToMainMenu();
			}
			else if(currentScreen == "Store" || currentScreen == "Upgrades" || currentScreen == "Consumables" || currentScreen == "Coins")
			{
				store.GetComponent<UIStoreManager>().ResetCheckbox();
				ChangeToMainMenu();
			}
			else if(currentScreen == "Collectables" || currentScreen == "Facts" || currentScreen == "Pictures" || currentScreen == "SoundTracks" || currentScreen == "Wallpapers")
			{
				collectables.GetComponent<UICollectableManager>().ResetCheckbox();
				ChangeToMainMenu();
			}
			else if(currentScreen == "Popup")
			{
				currentStack.Back();
				currentScreen = "Store";
			}
			else if(currentScreen == "Options" || currentScreen == "Credits")
			{
				currentStack.Back();
			}
			blockInput = true;
		}
		else
		{
			blockInput = false;
		}
	}

	private void ChangeToMainMenu()
	{
		Show();
		ChangeTo(mainMenu);
	}

	private void ChangeToChooseCharacter()
	{
		// When isLicensed is false, a warning popup with a Go button replaces the screen change.
		if(isLicensed)
			ChangeTo(chooseCharacter);
		else
			Popup.ShowMessage("Warning", "This is not a genuine application, buy the correct one.", new List<Popup.Button>(){new Popup.Button("Go", GoToPurchasePage)});

	}

	private void ChangeToStore()
	{
		ChangeTo(store);
	}

	private void ChangeToCollectables()
	{
		ChangeTo(collectables);
	}

	public void ChangeToLoading()
	{
		ChangeTo(loading);
	}

	public void SetScreen(string name, ContentStack stack = null)
	{
		currentScreen = name;
		currentStack = stack;
	}

	private void CheckLicense()
	{
		// For example, a stored 1 makes isLicensed false until a later successful request and
		// genuine check set it back to true.
		int appPiratedPref = Profile.ApplicationPirated;
		switch(appPiratedPref)
		{
			case 0:	//try to connect
				TryToConnect(true);
				break;
			case 1:	//Pirated App
				TryToConnect(false);
				break;
			case 2: //Original App
				isLicensed = true;
				break;
		}
	}

	private void TryToConnect(bool _default)
	{
		// This default stays in force while the request is pending, and also afterwards if the
		// request fails or no genuine check is available.
		isLicensed = _default;
		// The request is kept in a field so the coroutine can wait on it and read its error.
		www = new WWW(connectionTestUrl);
		StartCoroutine(CheckConnection(_default));
	}

	private IEnumerator CheckConnection(bool _default)
	{
		int applicationPirated = 0;
		// Yielding the request suspends the coroutine until the download finishes.
		yield return www; 
	    // A failed connection changes neither isLicensed nor the stored profile value, so the next
	    // launch checks again.
	    if (www.error != null) 
		{
	        print("Faild to connect to internet.");
	    } else {
	        print("Connected to internet");
			// The result is stored in the profile only when the platform can run the genuine
			// check.
			if(Application.genuineCheckAvailable)
			{
				if(Application.genuine)
				{
					isLicensed = true;
					applicationPirated = 2;
				}
				else
				{
					isLicensed = false;
					applicationPirated = 1;
				}
				print("Genuine: " + Application.genuine);
				Profile.ApplicationPirated = applicationPirated;
			}
	    }
	}

	private void GoToPurchasePage() { }
}
