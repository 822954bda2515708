/*
 * Opens the splash screen window when its panel prefab exists and is enabled, then holds the node,
 * polling once per frame, until that window is no longer open. An existing but disabled prefab
 * still counts as success without opening anything; only a missing prefab reports failure.
 */
using UnityEngine;
using System.Collections;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using System;

public class LoadSplashScreenNode : BaseCoroutineNode {

    public override string[] InputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

    public override string NodeDescription
    {
        get 
        { 
            return "Loads the game's splash screen."; 
        }
    }

    public override string[] OutputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, System.Action<string> dNotifySuccess, System.Action<string> dNotifyFailure)
    {
        var pWindowPrefab = UIRenrenorPanel.GetPanelPrefab<SplashScreenWindow>();
        if (pWindowPrefab != null)
        {
            if (pWindowPrefab.IsEnabled())
            {
                SplashScreenWindow pWindow = UIWindowManager.OpenWindow<SplashScreenWindow>();
                // A null window returned by OpenWindow skips the wait and goes straight to
                // success.
                while (pWindow != null && pWindow.IsOpen())
                {
                    yield return null;
                }
                dNotifySuccess("Splash screen loaded!!!");
            }
            else
            {
                dNotifySuccess("Splash screen loaded, but not enabled!");
            }
        }
        else
        {
            dNotifyFailure("Splash screen prefab does not exist!");
        }
    }
}
