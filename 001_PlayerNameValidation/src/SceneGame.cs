/*
 * Entry behaviour for the game scene. Players tagged for the gameplay tutorial get the intro
 * window; once it closes, the game loads. Everyone else gets the main menu. In both cases the
 * stored best run is then pushed to the leaderboard, when both singletons exist.
 */
using System.Collections;
using UnityEngine;
using Solmevio.Trigger;
using Solmevio.Patterns;
using Solmevio.PlayerSegmentSystem;

public class SceneGame : MonoBehaviour 
{
	IEnumerator Start()
	{
		if (PlayerSegmentSystem.HasTag(GAME_SEGMENT_TAGS.GameplayTutorial.ToString()))
		{
			PlayIntroWindow pWindow = UIWindowManager.OpenWindow<PlayIntroWindow>();

			// If the window could not be opened, the game loads at once instead of waiting for a
			// close event.
			if (pWindow != null)
				RenrenorTriggerManager.AddEvent (RenrenorNGUIDefs.EVENT_PANEL_ON_CLOSE, OnPanelOnSleep);
			else
				GameUtility.LoadGame();

		}
		else
		{
			UIWindowManager.Preload<MainMenuWindow>();

			// Waits one frame between preloading and opening the menu window.
			yield return null;
			UIWindowManager.OpenWindow<MainMenuWindow>();
		}


        if (PlayerDataManager.HasInstance() && Profile.HasInstance())
        {
            int iBestRun = Profile.BestRun;
            PlayerDataManager.GetInstance().UpdateLeaderboardScore(iBestRun);
        }

		yield break;
	}

    protected void OnApplicationPause(bool bPause)
    {
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnApplicationPause, bPause);
    }
		
	/// <summary>
	/// Handles panel-close events. Only a close whose first parameter is a PlayIntroWindow loads
	/// the game; that event is then cancelled. Any other panel close passes through untouched.
	/// </summary>
	protected void OnPanelOnSleep(RenrenorTriggerEvent pEvent)
	{
		if (pEvent.HasParam<PlayIntroWindow>(0))
		{
			GameUtility.LoadGame();

			pEvent.Cancel();
		}
	}

}
