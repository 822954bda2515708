/*
 * Prepares the gameplay scene as one step of a coroutine tree, then reports success through the
 * supplied callback. It turns off background running, then adds the "ParticlePreview" scene
 * additively and waits until the "Gameplay" scene reports loaded before unloading it again. The
 * static flag makes that preview pass happen only once for as long as the static keeps its value.
 * It then preloads the HUD popups, window and frame, and runs a slowed-down preload before
 * initialising a normal-mode game.
 */
using System.Collections;

using UnityEngine;

using Solmevio.Utils;
using Solmevio.CoroutineTrees;
using Solmevio.Trigger;
using UnityEngine.SceneManagement;
using System;

public class LoadGameplay : BaseCoroutineNode
{
	/// <summary>
	/// Static, so it is shared by every instance of this node: once set, later executions skip the
	/// preview load and unload.
	/// </summary>
	public static bool m_ParticleScenePreloaded = false; 

	public override string[] InputContextVariables 
	{
		get { return new string[] { }; }
	}

	public override string NodeDescription 
	{
		get { return "Initializes the game's settings."; }
	}

	public override string[] OutputContextVariables 
	{
		get { return new string[]{};}
	}


	protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure) 
	{
		Application.runInBackground = false;
		yield return null;
		
		if(!m_ParticleScenePreloaded)
		{
			SceneManager.LoadScene("ParticlePreview", LoadSceneMode.Additive);
			yield return null;

			// Polls once per frame. The loop ends only when "Gameplay" is loaded, not when
			// "ParticlePreview" finishes loading.
			while (!SceneManager.GetSceneByName("Gameplay").isLoaded) 
			{ 

				Debug.Log (SceneManager.GetSceneByName("Gameplay").isLoaded);
				yield return null; 
			}

			SceneManager.UnloadScene("ParticlePreview"); 
			m_ParticleScenePreloaded = true;
		}

		// Runs on every execution, including ones that skipped the preview block, so the preloads
		// below always see a loaded "Gameplay" scene.
		while (!SceneManager.GetSceneByName("Gameplay").isLoaded) 
		{ 
			yield return null; 
		}

		UIPopupManager.Preload<ConsumablePowerPopup>();
		UIPopupManager.Preload<PausePopup>();
		UIWindowManager.Preload<GameplayHUDWindow>();
		UIFrameManager.Preload<WalletCurrencyFrame>();
		
		GameCycle.PreloadGame(GameMode.Normal);
		// Between PreloadGame and InitGame the game runs at one hundredth speed for four frames.
		// InitGame is called only after those frames, and normal speed is restored straight after
		// it.
		Time.timeScale = 0.01f;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		GameCycle.InitGame(GameMode.Normal);
		Time.timeScale = 1f;
		
		dNotifySuccess("ok");
	}
}
