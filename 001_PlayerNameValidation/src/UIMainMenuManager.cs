/*
 * Main menu handlers for the options screen, credits screen, audio toggles and quitting the
 * application. The content manager is looked up once in Awake and used by both screen switches.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMainMenuManager : MonoBehaviour
{
	public List<UIMission> missions;

	public UIImageToggleButton fxButton;
	public UIImageToggleButton musicButton;
	
	private MenuContentManager menuContentManager;
	
	void Awake()
	{
		menuContentManager = (MenuContentManager) FindObjectOfType(typeof(MenuContentManager));
	}
	
	private void ToggleMusic()
	{
		MusicManager.ToggleOnOff(true);
	}
	
	private void ToggleSound()
	{
		FXManager.ToggleOnOff(true);
	}
	
	private void ShowFirstScreen()
	{
		// i is declared outside the loops so the second loop continues from the first unused slot.
		// The missions list needs at least as many slots as there are active missions.
		int i = 0;
		List<Mission> activeMissions = MissionManager.ActiveMissions;
		for (i = 0; i < activeMissions.Count; i++)
		{
			missions[i].Mission = activeMissions[i];
		}
		
		for (; i < missions.Count; i++)
		{
			missions[i].HideMission();
		}
		
		// Syncs the toggle visuals to the current audio state before the screen is shown.
		fxButton.isOn = FXManager.IsOn();
		musicButton.isOn = MusicManager.IsOn();
		
		menuContentManager.SetScreen("Options", GetComponent<ContentStack>());
	}
	
	private void Close()
	{
		Application.Quit();
	}
	
	private void ShowSecondScreen()
	{
		menuContentManager.SetScreen("Credits", GetComponent<ContentStack>());
	}
}
