/*
 * A platform whose OnEnterFinishTrigger passes the call to a static hook; if no handler is
 * subscribed, the call does nothing.
 */
using UnityEngine;
using Solmevio.Patterns;
using System;

public class FinishModPlatformPosition : PlatformPosition
{
    public static Action OnFinishTriggerEnter;

    public void OnEnterFinishTrigger()
    {
        if (OnFinishTriggerEnter != null)
        {
            OnFinishTriggerEnter.Invoke();
        }
    }
}
