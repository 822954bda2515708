using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ContentManager : MonoBehaviour
{	
	public ContentController background;
	protected List<GameObject> cameras;
	protected Stack<GameObject> screens;
	protected GameObject currentActiveScreen;
	protected GameObject previousActiveScreen;
	
	protected string currentScreen = string.Empty;
	protected ContentStack currentStack;
	protected bool blockInput;
	public static event Action<string,string> OnScreenChanged;

	
	/// <summary>
	/// Only subscribes to the static stack event and never unsubscribes.
	/// </summary>
	protected virtual void Awake()
	{
		//Last screen is always pushed, lets initialize the stack
		screens = new Stack<GameObject>();
		cameras = new List<GameObject>();
		ContentStack.OnScreenChangedStack += ChangeCurrentScreen;
	}

	/// <summary>
	/// On disable it reports a move from the current screen to none.
	/// </summary>
	private void OnDisable()
	{
		ScreenChanged();
	}
	
	/// <summary>
	/// A camera is pushed only once; every registered camera is then told, so only the matching
	/// stack and switchers react.
	/// </summary>
	protected void ChangeTo(GameObject camera)
	{
		//Push the reported camera to be able to know which screen is active - Each screen can make a unique stack thanks to ContentStack class
		if(!screens.Contains(camera))
		{
			screens.Push(camera);
		}
		else
		{
			while(screens.Peek() != camera) screens.Pop();
		}

		//Report to all registered cameras the camera change
		foreach(GameObject periscope in cameras)
		{
			periscope.SendMessage("OnCameraChanged", camera, SendMessageOptions.DontRequireReceiver);
		}
		
		ScreenChanged(camera);
	}
	
	/// <summary>
	/// Keeps at least one entry; it closes the current tab and then shows the screen below it
	/// again.
	/// </summary>
	protected void Back()
	{
		if(screens.Count <= 1) return;
		
		currentActiveScreen.SendMessage ("OnTabClosed",SendMessageOptions.DontRequireReceiver);
		screens.Pop();
		ChangeTo(screens.Peek());
	}
	
	/// <summary>
	/// The previous screen is stored before the active one is cleared; the event fires only when a
	/// screen was active.
	/// </summary>
	protected void Close()
	{	
		previousActiveScreen = currentActiveScreen;
		
		if(background)
			background.Deactivate();
		
		if(currentActiveScreen == null) return;
		
		currentActiveScreen.SendMessage ("OnTabClosed",SendMessageOptions.DontRequireReceiver);
		currentActiveScreen = null;

		//Report the change on the event if there is observers
		if(OnScreenChanged != null) OnScreenChanged(previousActiveScreen.name,string.Empty);
	}
	
	protected void Show()
	{	
		if(background)
			background.Activate();
	}
	
	protected void Exit()
	{
		if(OnScreenChanged != null && currentActiveScreen != null) OnScreenChanged(currentActiveScreen.name,string.Empty);
		Application.Quit();
	}
	
	private void ScreenChanged()
	{
		ScreenChanged(null);
	}
	
	/// <summary>
	/// Both the old and the new camera must have a ContentSwitcher, because GetComponent here is
	/// not checked for null.
	/// </summary>
	private void ScreenChanged(GameObject camera)
	{
		previousActiveScreen = currentActiveScreen;
		currentActiveScreen = camera;
		
		//Retrieve the last screen active name
		ContentController tmpContentController;
		string oldScreen = String.Empty;
		if( previousActiveScreen != null)
		{
			tmpContentController = previousActiveScreen.GetComponent<ContentSwitcher>().screen;
			
			if(tmpContentController != null)
			{
				oldScreen = tmpContentController.gameObject.name;
			}
		}
		
		//Retrieve the current screen
		currentScreen = String.Empty;
		if( currentActiveScreen != null )
		{
			tmpContentController = currentActiveScreen.GetComponent<ContentSwitcher>().screen;
			
			if(tmpContentController != null)
			{
				currentScreen = tmpContentController.gameObject.name;
			}
		}
		
		if(OnScreenChanged != null) OnScreenChanged(oldScreen, currentScreen);
	}
	
	private void ChangeCurrentScreen(ContentStack stack, string current)
	{
		currentScreen = current;
		currentStack = stack;
	}
}
