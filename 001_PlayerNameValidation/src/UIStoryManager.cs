/*
 * Pages through a sequence of story screens. Each time this object becomes the camera target, the
 * next page is shown and the page counter advances past it, so currentPage - 1 always points at
 * the page on screen. When a page's animation ends after playing, Close disables it and shows the
 * next one. A game reset rewinds the counter and clears the played flags.
 */
using UnityEngine;

public class UIStoryManager : MonoBehaviour 
{
	public ChangeImageAnimation[] storyPage;

	public UICurrentMissionsManager currentMissionsManager;

	private int currentPage;
	
	public float individualScreenTime = 3f;
	
	private float lastTime;
	
	void Awake()
	{
		GameCycle.OnGameReset += OnGameReset;	
	}

	void OnDestroy()
	{
		GameCycle.OnGameReset -= OnGameReset;
	}

	void Start () 
	{
		currentPage = 0;
	}

	void Update () 
	{
	}
	
	public void ActivateScreen(int index)
	{
		// Disables this component whenever a page is switched.
		enabled = false;
		
		foreach(ChangeImageAnimation currentScreen in storyPage)
		{
			currentScreen.gameObject.SetActive(false);
		}

		// An index past the last page leaves every page hidden.
		if (index < storyPage.Length)
		{
			storyPage[index].gameObject.SetActive(true);
		}
	}

	private void Close()
	{
		// Example: after the first camera change currentPage is 1 and page 0 is showing. Close
		// disables page 0's animation, shows page 1 and moves the counter to 2.
		storyPage[currentPage - 1].enabled = false;
		ActivateScreen(currentPage++);
	}

	void OnCameraChanged(GameObject go)
	{
		if (gameObject != go)
		{
			enabled = false;
			return;	
		}

		// Post-increment: page currentPage is shown, then the counter moves past it.
		ActivateScreen(currentPage++);
		enabled = true;
	}
	
	private void CloseAnimation()
	{
		// Any exception is swallowed, including the out-of-range index when no page has been shown
		// yet (currentPage 0).
		try
		{
		storyPage[currentPage - 1].FadeOut();
		}
		catch (System.Exception)
		{
		}
	}

	private void OnAnimationEnd()
	{
		if (storyPage[currentPage - 1].Played)
		{
			Close();
		}
	}

	void OnGameReset()
	{
		currentPage = 0;
		foreach (var page in storyPage)
		{
			page.Played = false;
		}
	}
}
