/*
 * Plays background music on one scene object, choosing a clip by name in response to game-cycle,
 * screen, character and panel events, and keeps the music volume in PlayerPrefs. Awake builds the
 * name-to-clip table, subscribes the handlers and applies the saved volume, and OnDestroy
 * unsubscribes them. The static volume methods reach the component through Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	private const string MUSIC_VOLUME_KEY = "MusicVolumeKey";

	[Serializable]
	public class AudioInformation
	{
		public string name;

		public AudioClip audioClip;
	}

	public AudioSource audioSource;

	public List<MusicManager.AudioInformation> musics;

	/// <summary>
	/// Built in Awake from musics; a duplicate name makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<string, AudioClip> musicDictionary;

	private int index;

	/// <summary>
	/// Captured in Awake before the saved volume is applied, so ToggleOnOff returns to the
	/// inspector level and not to the saved one.
	/// </summary>
	private float initialVolume;

	private string activeMusic;

	private List<string> playList;

	private static MusicManager _instance;

	/// <summary>
	/// Uses the instance set in Awake, or searches the scene when none is set or the stored object
	/// has been destroyed.
	/// </summary>
	private static MusicManager Instance
	{
		get
		{
			if (MusicManager._instance == null)
			{
				MusicManager._instance = (MusicManager)UnityEngine.Object.FindObjectOfType(typeof(MusicManager));
			}
			return MusicManager._instance;
		}
	}

	private void Awake()
	{
		MusicManager._instance = this;
		this.index = 0;
		this.initialVolume = this.audioSource.volume;
		this.musicDictionary = new Dictionary<string, AudioClip>();
		foreach (MusicManager.AudioInformation current in this.musics)
		{
			this.musicDictionary.Add(current.name, current.audioClip);
		}
		GameCycle.OnGameQuit += new Action(this.OnGameQuit);
		GameCycle.OnGameOver += new Action(this.GameCycle_OnGameOver);
		GameCycle.OnGameInit += new Action<GameMode>(this.GameCycle_OnGameInit);
		PlayerMesh.OnChangeMesh += new Action<CharacterName>(this.PlayerMesh_OnChangeMesh);
		ContentManager.OnScreenChanged += new Action<string, string>(this.HandleScreenManagerOnScreenChanged);
		Solmevio.Trigger.RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_CLOSE, new Action<Solmevio.Trigger.RenrenorTriggerEvent>(this.RenrenorNguiOnPanelOnClose));
		Solmevio.Trigger.RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, new Action<Solmevio.Trigger.RenrenorTriggerEvent>(this.RenrenorNguiOnPanelOnWake));
		// Starts the menu clip right away, as if the main menu screen had just opened.
		this.HandleScreenManagerOnScreenChanged(string.Empty, "mainmenu");
		// A saved volume is applied without being saved again; with no saved value, full volume is
		// set and stored.
		if (PlayerPrefs.HasKey("MusicVolumeKey"))
		{
			float fVol = PlayerPrefs.GetFloat("MusicVolumeKey");
			MusicManager.SetVolume(fVol, false);
		}
		else
		{
			float fVol2 = 1f;
			MusicManager.SetVolume(fVol2, true);
		}
	}

	private void OnDestroy()
	{
		// The new delegates compare equal to those added in Awake because they wrap the same
		// method and instance, so each subscription is removed.
		GameCycle.OnGameOver -= new Action(this.GameCycle_OnGameOver);
		GameCycle.OnGameQuit -= new Action(this.OnGameQuit);
		GameCycle.OnGameInit -= new Action<GameMode>(this.GameCycle_OnGameInit);
		PlayerMesh.OnChangeMesh -= new Action<CharacterName>(this.PlayerMesh_OnChangeMesh);
		ContentManager.OnScreenChanged -= new Action<string, string>(this.HandleScreenManagerOnScreenChanged);
		Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(this);
	}

	public static bool IsOn()
	{
		// False when there is no instance or the volume is exactly zero.
		return !(MusicManager.Instance == null) && !(MusicManager.Instance.audioSource.volume == 0f);
	}

	public static void ToggleOnOff(bool bPersist = true)
	{
		if (MusicManager.Instance == null)
		{
			return;
		}
		// Switches between initialVolume and zero. For example, with an initial volume of 0.8, a
		// volume of 0.8 becomes 0 and 0 becomes 0.8. Any other non-zero level becomes 0.
		MusicManager.Instance.audioSource.volume = (MusicManager.Instance.audioSource.volume == 0f) ? MusicManager.Instance.initialVolume : 0f;
		if (bPersist)
		{
			PlayerPrefs.SetFloat("MusicVolumeKey", MusicManager.Instance.audioSource.volume);
			PlayerPrefs.Save();
		}
	}

	public static void SetVolume(float fVol, bool bPersist = true)
	{
		if (MusicManager.Instance == null || MusicManager.Instance.audioSource == null)
		{
			return;
		}
		// Clamped to 0..1, so 1.5 becomes 1 and -0.2 becomes 0.
		MusicManager.Instance.audioSource.volume = Mathf.Clamp01(fVol);
		if (bPersist)
		{
			PlayerPrefs.SetFloat("MusicVolumeKey", MusicManager.Instance.audioSource.volume);
			PlayerPrefs.Save();
		}
	}

	public static float GetVolume()
	{
		if (MusicManager.Instance == null || MusicManager.Instance.audioSource == null)
		{
			return 0f;
		}
		return MusicManager.Instance.audioSource.volume;
	}

	private void PlayMusic(string name, bool bLoop = true)
	{
		// Asking for the clip that is already active does nothing, so it keeps playing from its
		// current position.
		if (this.activeMusic == name)
		{
			return;
		}

		this.activeMusic = name;
		base.enabled = false;

		this.audioSource.loop = bLoop;
		this.audioSource.Stop();
		this.audioSource.time = 0f;

		// An unknown name leaves the source stopped, and because activeMusic still holds that
		// name, asking for it again stays silent.
		if (this.musicDictionary.ContainsKey(this.activeMusic))
		{
			this.audioSource.clip = this.musicDictionary[this.activeMusic];
			this.audioSource.Play();
		}
	}

	/// <summary>
	/// Switches to playlist mode: it stops the source, turns off looping, enables the component and
	/// picks a random start index into the list.
	/// </summary>
	private void PlayMusic(List<string> playList, bool bLoop = true)
	{
		this.audioSource.loop = false;
		this.audioSource.Stop();
		this.playList = playList;
		base.enabled = true;
		this.index = UnityEngine.Random.Range(0, this.playList.Count);
	}

	private string NextMusic()
	{
		// Post-increments index and wraps with modulo; index 4 with three songs returns item 1.
		return playList[this.index++ % this.playList.Count];
	}

	private void HandleScreenManagerOnScreenChanged(string previous, string current)
	{
		if (current == "mainmenu")
		{
			this.PlayMusic("menu", true);
		}
	}

	private void GameCycle_OnGameInit(GameMode obj)
	{
		this.OnGameLoaded();
	}

	private void OnGameLoaded()
	{
		this.PlayMusic("play", true);
		float[] array = new float[]
		{
			0f,
			23f,
			41f,
			33f
		};
		// Starts the play clip at one of four offsets, in seconds. When play was already active,
		// PlayMusic returns early but the position still jumps.
		this.audioSource.time = array[UnityEngine.Random.Range(0, array.Length)];
	}

	private void OnGameQuit()
	{
		this.PlayMusic("menu", true);
	}

	private void GameCycle_OnGameOver()
	{
		this.PlayMusic("results", false);
	}

	private void PlayerMesh_OnChangeMesh(CharacterName obj)
	{
		// Any other character leaves the current music unchanged.
		switch (obj)
		{
		case CharacterName.Char_1:
			this.PlayMusic("play", true);
			break;
		case CharacterName.Char_2:
			this.PlayMusic("biker", true);
			break;
		}
	}

	protected void RenrenorNguiOnPanelOnWake(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
	{
		UIRenrenorPanel param = pEvent.GetParam<UIRenrenorPanel>(0);
		// Only a PlayIntroWindow changes the music here, and its closing brings the menu clip
		// back.
		bool flag = param is PlayIntroWindow;
		if (flag)
		{
			this.PlayMusic("BGM_Intro_Music", true);
		}
	}

	protected void RenrenorNguiOnPanelOnClose(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
	{
		UIRenrenorPanel param = pEvent.GetParam<UIRenrenorPanel>(0);
		bool flag = param is PlayIntroWindow;
		if (flag)
		{
			this.PlayMusic("menu", true);
		}
	}
}
