using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles UI of current missions Screen
/// </summary>
public class UICurrentMissionsManager : MonoBehaviour 
{
	/// <summary>
	/// Label containing number of total missions completed
	/// </summary>
	public UILabel totalMissions;
	/// <summary>
	/// List of current UI missions
	/// </summary>
	public List<UIMission> missions;

	/// <summary>
	/// Manager to change screens
	/// </summary>
	public GameContentManager contentManager;

	/// <summary>
	/// The selected game mode
	/// </summary>
	private GameMode modeSelected;

	#region Properties

	public GameMode ModeSelected { get { return modeSelected; } }

	#endregion

	#region Event Handlers

	/// <summary>
	/// Handles the start-clicked event
	/// </summary>
	private void OnStartClicked() 
	{
		OnStartGameButton(GameMode.Normal);
	}

	/// <summary>
	/// Handles the tutorial-clicked event
	/// </summary>
	private void OnTutorialClicked() 
	{
		OnStartGameButton(GameMode.Tutorial);
	}

	/// <summary>
	/// Handles the story-clicked event
	/// </summary>
	private void OnStoryClicked()
	{
		modeSelected = GameMode.Normal;
		if(Profile.FirstGame)
		{
			Profile.FirstGame = false;
		}
		contentManager.ChangeToStory();
	}

	/// <summary>
	/// Method to redirect any button to selected mode
	/// </summary>
	/// <param name="gameMode">Selected mode</param>
	private void OnStartGameButton(GameMode gameMode) 
	{
		modeSelected = gameMode;
	}

	/// <summary>
	/// Handles the screen shown event -> Updates mission status
	/// </summary>
	/// <param name="go">GameObjet of the screen that has been shown</param>
	private void OnCameraChanged(GameObject go) 
	{
		// i is shared by both loops. The first fills slots with active missions, the second hides
		// the remaining slots. Active missions must not outnumber the slots in missions.
		int i = 0;
		if(gameObject != go)
            return;
		//Get active missions
		List<Mission> active = MissionManager.ActiveMissions;
		//Get all missions
		List<Mission> all    = MissionManager.AllMissions;

		int completed = 0;
		foreach(Mission mission in all)
		{
			if(mission.Completed)
				completed++;
		}
		// For example, 7 done out of 30 shows "7/30".
		totalMissions.text = completed + "/" + all.Count;
		//Set active missions active in UI
		for(;i < active.Count; i++)
			missions[i].Mission = active[i];

		//Dispose the other missions
		for(;i < missions.Count; i++)
			missions[i].HideMission();
	}
    #endregion
}
