/*
 * Results screen. The first time this object becomes the active camera target after a reset, it
 * hides the action buttons, shows the skip buttons and builds a set of label, record, mission and
 * progress animations from the run's figures. It then starts them all at once. Start and the reset
 * handler clear the animated flag, so each new game replays the sequence exactly once; Skip stops
 * the coroutines and jumps every animation to its end.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using Social = SocialShare;

public class UIResultsManager : MonoBehaviour
{
	public LabelAnimation distance;
	public NewRecordAnimation bestDistance;
	public LabelAnimation coins;
	public LabelAnimation totalCoins;
	public ProgressBarAnimation accumulated;
	public MissionAnimation missions;
	public GameChangerResult gcResult;

	public List<GameObject> buttons;
	public List<GameObject> skipButtons;
	
	private List<IAnimation> animations;
	private int collectableIndex;
	private float collectableProgress;
	
	private bool animated;
	
	void Awake()
	{
		GameCycle.OnGameReset += OnGameReset;
	}

	void OnDestroy()
	{
		GameCycle.OnGameReset -= OnGameReset;
	}
	
	void OnCameraChanged(GameObject go)
	{
		// Stops coroutines before the guard, so a camera change to any object halts a running
		// results animation.
		StopAllCoroutines();
		
		if (gameObject != go || animated)
		{
			return;	
		}
		
		foreach (var skip in skipButtons)
		{
			skip.SetActive(true);
		}
		
		foreach (var button in buttons)
		{
			button.SetActive(false);	
		}
		
		// Restores normal time speed so the animations run at full rate.
		Time.timeScale = 1;
		
		animations = new List<IAnimation>();
		animations.Add(distance.Update(0, GameManager.Distance));
		// A run equal to or above the stored best gets the record animation; otherwise the best is
		// written as plain text. For example, with distance 800 and best 750 the record animation
		// is added.
		if (GameManager.Distance >= Profile.BestRun)
		{
			animations.Add(bestDistance.Update(Profile.BestRun, Profile.BestRun));
		}
		else
		{
			bestDistance.label.text = Profile.BestRun.ToString();
		}
		animations.Add(coins.Update(0, GameManager.SoftCurrency));
		// Total coins count up from the wallet balance to the balance plus this run's coins, for
		// example 1200 up to 1350 for 150 coins earned.
		animations.Add(totalCoins.Update(Wallet.CurrentSoftCurrency, Wallet.CurrentSoftCurrency + GameManager.SoftCurrency));
		animations.Add(missions.Update(GameManager.Missions, MissionManager.ActiveMissions));
		animations.Add(accumulated.Update(RunningMeterManager.RunningMeters));
		
		StartCoroutine(Animate());
	}
	
	void Start()
	{
		accumulated.Init(RunningMeterManager.Index, RunningMeterManager.RunningMeters);
		missions.Init(MissionManager.ActiveMissions);
		// Disables Update and marks the results as not yet animated. OnGameReset reuses this to
		// rearm the screen for the next run.
		animated = enabled = false;
	}
	
	void Update()
	{
		if (!animations.All((a) => { return a.Done; }))
		{
			return;
		}
	}
	
	private void Facebook()
	{
		Social.Show("FacebookOnResults");
	}
	
	private void Rank()
	{
		Leaderboard.Open("Score");
	}
	
	private void Twitter()
	{
		Social.Show("TwitterOnResults");
	}
	
	private void Quit()
	{
		GameCycle.QuitGame();
		Application.LoadLevel("MainMenuScene");
	}
	
	private void PlayAgain()
	{
		GameCycle.ResetGame();
	}
	
	private void Skip()
	{
		StopAllCoroutines();
		foreach (var anim in animations)
		{
			anim.Skip();
		}
	}
	
	private void Back()
	{
	}
	
	private void Confirmed()
	{
	}
	
	private void Canceled()
	{
	}
	
	private IEnumerator Animate()
	{
		// Sets animated first so repeat camera changes return early. Enabling the component lets
		// Update run while the animations play.
		animated = enabled = true;
		
		foreach (var anim in animations)
		{
			// Each animation runs as its own coroutine, so they play in parallel rather than one
			// after another.
			StartCoroutine(anim.Animate());
		}
		yield return null;
	}

	void OnGameReset()
	{
		Start();	
	}
}
