/*
 * Switches the game scene's screens in response to the game cycle and the Escape key. Awake
 * appends every screen object to the inherited cameras list and subscribes handlers to GameCycle's
 * static events, and OnDestroy removes those handlers again. Each handler pops or clears the
 * inherited screens collection and then calls one of the ChangeTo wrappers. Update chooses what
 * Escape does from the currentScreen string, which other components set through SetScreen.
 */
using System;
using UnityEngine;

/// <summary>
/// Content manager for game scene.
/// </summary>
public class GameContentManager : ContentManager 
{
	public GameObject pause;
	public GameObject currentMissions;
	public GameObject inGame;
	public GameObject equips;
	public GameObject collectables;
	public GameObject store;
	public GameObject results;
	public GameObject tutorial;
    public GameObject StartSpecial;
    public GameObject FinishSpecial;

    /// <summary>
    /// JumpS returns this event's invocation list, so call it only after at least one handler is
    /// subscribed: with none, the event field is null and the call throws.
    /// </summary>
    public static event Action<bool> OnJumpButton;

    public static Delegate[] JumpS()
    {
        return OnJumpButton.GetInvocationList();
    }

	protected override void Awake()
	{
		// Base setup must run first, because the adds below append to the cameras list that the
		// base leaves in place rather than creating a new one.
		base.Awake();
		
		cameras.Add(pause);
		cameras.Add(currentMissions);
		cameras.Add(inGame);
		cameras.Add(results);
		cameras.Add(equips);
		cameras.Add(collectables);
		cameras.Add(store);
		cameras.Add(tutorial);
        cameras.Add(StartSpecial);
        cameras.Add(FinishSpecial);

		// These events are static, so the subscriptions outlive this object unless OnDestroy
		// removes them.
		GameCycle.OnGameInit += OnGameInit;
		GameCycle.OnGameModeChanged += OnGameModeChanged;
		GameCycle.OnGameResumed += OnGameResumed;
		GameCycle.OnGameOver += OnGameOver;
		GameCycle.OnGamePaused += OnGamePaused;
		GameCycle.OnGameReset += OnGameReset;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
		GameCycle.OnGameModeChanged -= OnGameModeChanged;
		GameCycle.OnGameResumed -= OnGameResumed;
		GameCycle.OnGameOver -= OnGameOver;
		GameCycle.OnGamePaused -= OnGamePaused;
		GameCycle.OnGameReset -= OnGameReset;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// GetKey stays true on every frame the key is held, so blockInput limits each press to one
		// action: the first frame acts and sets the flag, and a frame with the key up clears it. A
		// press held for ten frames triggers one pause, not a pause and a resume in turn.
		if(Input.GetKey(KeyCode.Escape))
		{
			if(blockInput) return;
			print(currentScreen);
			//HUD
			if(currentScreen == "HUD")
			{
				GameCycle.PauseGame();
			}
			//Pause
			else if(currentScreen == "Pause")
			{
				GameCycle.ResumeGame();
			}
			//Results
			else if(currentScreen == "Results")
			{
				// Leaving the results screen ends the cycle before the main menu scene is loaded
				// by name.
				GameCycle.QuitGame();
				Application.LoadLevel("MainMenuScene");
			}
			//Store
			else if(currentScreen == "Store" || currentScreen == "Upgrades" || currentScreen == "Consumables" || currentScreen == "Coins")
			{
				store.GetComponent<UIStoreManager>().ResetCheckbox();
				Back();
			}
			else if(currentScreen == "Popup")
			{
				// Steps back in the stack passed to SetScreen, then records Store as the screen
				// now showing.
				currentStack.Back();
				currentScreen = "Store";
			}

			blockInput = true;
		}
		else
		{
			blockInput = false;
		}
	}

	private void ChangeToPause()
	{
		ChangeTo(pause);
	}

	private void ChangeToCurrentMissions()
	{
		ChangeTo(currentMissions);
	}

	public void ChangeToInGame()
	{
		// The background is turned off before the in-game and special screens, but not before the
		// other screens.
		background.Deactivate();
		ChangeTo(inGame);
	}

	public void ChangeToStory()
	{
	}

	private void ChangeToEquips()
	{
		ChangeTo(equips);
	}

	private void ChangeToCollectables()
	{
		ChangeTo(collectables);
	}

	private void ChangeToStore()
	{
		ChangeTo(store);
	}

	private void ChangeToResults()
	{
		ChangeTo(results);
	}

	private void ChangeToTutorial()
	{
	}

    private void ChangeToStartSpecial()
    {
        background.Deactivate();
        ChangeTo(StartSpecial);
    }

    private void ChangeTFinishSpecial()
    {
        background.Deactivate();
        ChangeTo(FinishSpecial);
    }
	private void OnGameLoaded()
	{
		Show();
		ChangeToCurrentMissions();
	}

	private void OnGameInit(GameMode gameMode)
	{
		background.Deactivate();
		// Pops only when screens holds at least one entry, so a first init on an empty collection
		// is skipped safely.
		if(screens != null && screens.Count > 0)
			screens.Pop();
		ChangeToEquips();
	}

	private void OnGameModeChanged(GameMode gameMode)
	{
		if(screens != null && screens.Count > 0)
			screens.Pop();
		// Only Normal switches screens here; any other mode just leaves the top entry popped.
		switch(gameMode)
		{
			case GameMode.Normal:
				ChangeToInGame();
				break;
		}
	}

	private void OnGameResumed()
	{
		background.Deactivate();
		Back();
	}

	private void OnGameOver()
	{
		Show();
		screens.Pop();
		ChangeToResults();
	}

	private void OnGamePaused()
	{
		Show();
		ChangeToPause();
	}

	private void OnGameReset()
	{
		// A reset empties the whole history rather than popping one entry, then shows the current
		// missions screen.
		screens.Clear();
		ChangeToCurrentMissions();
	}

	private void JumpPress()
	{
	}

	private void JumpRelease()
	{
	}	

	/// <summary>
	/// Stores the name that Update compares against and the stack used by the Popup branch; the
	/// stack defaults to null.
	/// </summary>
	public void SetScreen(string name, ContentStack stack = null)
	{
		currentScreen = name;
		currentStack = stack;
	}
}
