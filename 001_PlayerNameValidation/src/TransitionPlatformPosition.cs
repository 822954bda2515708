/*
 * A transition platform whose three entry points pass calls to static hooks for its init, center
 * and finish triggers. The finish entry point also raises a game trigger event that carries this
 * platform.
 */
using UnityEngine;
using Solmevio.Patterns;
using System;
using Solmevio.Trigger;

public class TransitionPlatformPosition : PlatformPosition {
    public static Action OnCenterTriggerEnter;
    public static Action OnInitTriggerEnter;
    public static Action OnFinishTriggerEnter;
    
    public void _OnInitTriggerEnter()
	{
        if (OnInitTriggerEnter != null)
		{
			OnInitTriggerEnter.Invoke();
		}
    }

    public void _OnCenterTriggerEnter()
    {
        if (OnCenterTriggerEnter != null)
        {
            OnCenterTriggerEnter.Invoke();
        }
    }

    public void _OnFinishTriggerEnter()
    {
        if (OnFinishTriggerEnter != null)
        {
            OnFinishTriggerEnter.Invoke();
        }
        
		// Runs whether or not a hook is subscribed.
		RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTransitionPlatformEnter, new object[] { this });
    }
}
