/*
 * Pause screen handlers. When this object becomes the active camera target, and again on Back, it
 * syncs the audio toggles and fills the mission slots from the current run's missions. It also
 * forwards resume, restart and quit to GameCycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPauseManager : MonoBehaviour
{	
	public List<UIMission> missions;

	public UIImageToggleButton fxButton;
	public UIImageToggleButton musicButton;
	
	void OnCameraChanged(GameObject go)
	{
		// Camera-change messages for other objects are ignored.
		if (gameObject != go)
		{
			return;	
		}
	
		fxButton.isOn = FXManager.IsOn();
		musicButton.isOn = MusicManager.IsOn();
		
		int i = 0;
		List<Mission> gameObjects = GameManager.Missions;
		// A null mission list returns after the toggles are synced, leaving the slots as they
		// were.
		if (gameObjects == null)
		{
			return;	
		}
		
		// Slots are filled in order and the rest are hidden. The slot list must be at least as
		// long as the mission list.
		for (i = 0; i < gameObjects.Count; i++)
		{
			missions[i].Mission = gameObjects[i];
		}
		
		for (; i < missions.Count; i++)
		{
			missions[i].HideMission();
		}
	}
	
	private void Back()
	{
		fxButton.isOn = FXManager.IsOn();
		musicButton.isOn = MusicManager.IsOn();
		
		int i = 0;
		List<Mission> gameObjects = GameManager.Missions;
		if (gameObjects == null)
		{
			return;	
		}
		for (i = 0; i < gameObjects.Count; i++)
		{
			missions[i].Mission = gameObjects[i];
		}
		
		for (; i < missions.Count; i++)
		{
			missions[i].HideMission();
		}
	}
	
	private void Resume()
	{
		GameCycle.ResumeGame();
	}
	
	private void Restart()
	{
		GameCycle.ResetGame();
	}
	
	private void QuitGame()
	{
		GameCycle.QuitGame();
		// Ends the game cycle before loading the menu scene.
		Application.LoadLevel("MainMenuScene");
	}
	
	private void ToggleMusic()
	{
		MusicManager.ToggleOnOff(true);
	}
	
	private void ToggleSound()
	{
		FXManager.ToggleOnOff(true);
	}
}
