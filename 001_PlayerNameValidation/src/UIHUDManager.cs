/*
 * Drives the in-game HUD. It listens to screen, mission and collectable events, subscribing in
 * Awake and unsubscribing in OnDestroy. Completed missions are queued and shown one at a time on a
 * sliding bar: Update opens the bar, retracts it after timeToRetract seconds, and frees the slot
 * once the tween has had time to finish. A separate bar shows the distance left to the next
 * collectable until that collectable is completed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHUDManager : Solmevio.Utils.AutoReferenceMonoBehaviour 
{
	public UISprite[] health;
	public UILabel[] collectedNotes;
	public UILabel[] distance;
	
	public UILabel missionAcomplished;
	public GameObject distanceToCollectableBar;
	public UILabel distanceToCollectable;
	public UISprite collectableIcon;
	public UISprite missionIcon;
	
	public UISlider energy;
	public TweenPosition missionCompletedBar;
	/// <summary>
	/// Seconds the mission bar stays open before it is toggled closed.
	/// </summary>
	public float timeToRetract;
	
	public GameObject[] bootsCollectedScreens;
	public GameObject[] headphonesCollectedScreens;
	
	private int maxLifes = 3;
	private int currentLife = 3;
	private string fullHeartName = "hud_lifeOn";
	private string emptyHeartName = "hud_lifeOff";
	
	private ContentStack contentStack;
	private Mission currentMission;
	private float startingTime;
	/// <summary>
	/// False while the bar is open. True while it is retracting, which is the second phase before
	/// currentMission is cleared.
	/// </summary>
	private bool retracted;
	private bool dead = false;
	private Vector3 startPosition;
	
	private Queue<Mission> queuedMissions;

	void Awake()
	{
		dead = false;
		contentStack = GetComponent<ContentStack>();
		
		ContentManager.OnScreenChanged += OnScreenChanged;
		ContentStack.OnScreenChanged += OnScreenChanged;
		
		// Mission events
		MissionManager.OnMissionCompleted += OnMissionCompleted;
		
		// Collectable events
		CollectableManager.OnCollectableAlmostCompleted += OnCollectableAlmostCompleted;
		CollectableManager.OnCollectableCompleted += OnCollectableCompleted;
	}
	
	void OnEnable()
	{
		// Recreated on every enable, so missions still queued when the object is disabled are
		// dropped.
		queuedMissions = new Queue<Mission>();
		startPosition = missionCompletedBar.transform.localPosition;
	}

	void OnDestroy()
	{
		ContentManager.OnScreenChanged -= OnScreenChanged;
		ContentStack.OnScreenChanged -= OnScreenChanged;
		
		// Mission events
		MissionManager.OnMissionCompleted -= OnMissionCompleted;
		
		// Collectable events
		CollectableManager.OnCollectableAlmostCompleted -= OnCollectableAlmostCompleted;
		CollectableManager.OnCollectableCompleted -= OnCollectableCompleted;
	}

	void Update()
	{		
		// A new mission is dequeued only once the previous one has been fully cleared, so notices
		// never overlap.
		if (queuedMissions.Count > 0 && currentMission == null)
		{
			currentMission = queuedMissions.Dequeue();
			startingTime = Time.time;
			retracted = false;
			missionIcon.spriteName = currentMission.Icon;
			missionAcomplished.text = currentMission.LocalizedDescription;
			missionCompletedBar.SendMessage("Toggle", SendMessageOptions.DontRequireReceiver);	
		}
		
		if (currentMission == null)
		{
			return;
		}
		
		// Worked example with timeToRetract 2 and tween duration 0.5. The bar opens at t=0 and is
		// toggled closed once elapsed time passes 2. Adding the duration to startingTime means the
		// same test passes again only after t=2.5, when currentMission is cleared.
		if(Time.time - startingTime > timeToRetract)
		{
			if(!retracted)
			{
				missionCompletedBar.SendMessage("Toggle", SendMessageOptions.DontRequireReceiver);
				startingTime += missionCompletedBar.duration;
				retracted = true;
			}
			else
			{
				currentMission = null;
				retracted = false;
			}
		}
	}
	
	void Pause()
	{
		// Ignored while dead is true.
		if (!dead)
		{
			GameCycle.PauseGame();
		}
	}
	
	
	void UpdateHealthSprites(int life)
	{
	}
	
	void ChoosePowerUpInfo(PowerUpName powerUpName, int index)
	{
	}
	
	private void OnScreenChanged(string previous, string current)
	{
		// Opens the HUD window only when the new screen is "HUD" or "Menu"; other screens are
		// ignored.
		if (current != "HUD" && current != "Menu")
		{
			return;
		}
		UIWindowManager.OpenWindow<GameplayHUDWindow>();
	}
	
	/// <summary>
	/// Sets the icon only when the bar becomes visible, so the icon chosen first stays for the rest
	/// of the countdown. The distance text is refreshed on every call, for example 120 remaining
	/// gives "120m".
	/// </summary>
	private void OnCollectableAlmostCompleted(Collectable completed, int remaining)
	{
		if (!distanceToCollectableBar.active)
		{
			collectableIcon.spriteName = completed.Icon;
			distanceToCollectableBar.SetActive(true);
		}
		
		distanceToCollectable.text =  remaining + "m";
	}
	
	private void OnCollectableCompleted(Collectable completed)
	{
		if (distanceToCollectableBar.active)
		{
			distanceToCollectableBar.SetActive(false);
		}
	}
	
	private void OnMissionCompleted(Mission mission)
	{
		queuedMissions.Enqueue(mission);
	}
	
	private void OnPowerUpResumeClicked()
	{
		contentStack.ShowFirstScreen();
	}
}
