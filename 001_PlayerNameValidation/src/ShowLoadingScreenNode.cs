/*
 * Opens the loading screen and drives its progress from the coroutine tree's node-started and
 * node-finished events. The total step count is the number of nodes from this one to the end of
 * the tree's child order. Each finishing node adds one unit, and each starting node's name is
 * shown as the progress text. The handlers unregister and close the window when progress reaches
 * 1, or when a finished node has no parent still running.
 */
using UnityEngine;
using System.Collections;
using Solmevio.CoroutineTrees;
using System;
using System.Collections.Generic;
using Solmevio.Patterns;
using Solmevio.Patterns.Behavioral.Observer;
using Solmevio.Gameplay.Event;
using Solmevio.Trigger;

public class ShowLoadingScreenNode : BaseCoroutineNode
{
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
            return "Shows the loading screen.";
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
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnStartLoadingMainMenu);

        LoadingScreenWindow pWindow = UIWindowManager.OpenWindow<LoadingScreenWindow>();
        UIWindowManager.ClearHistory();

        if (pWindow != null)
        {
            CoroutineTree pCoroutineTree = GetComponentInParent<CoroutineTree>();
            if (pCoroutineTree != null)
            {
                BaseCoroutineNode[] vNozes = pCoroutineTree.GetComponentsInChildren<BaseCoroutineNode>();

                RenrenorTriggerManager.AddEvent("Solmevio.CoroutineTrees.Started", OnStartNode);
                RenrenorTriggerManager.AddEvent("Solmevio.CoroutineTrees.Finished", OnFinishNode);

                // Example: with 10 nodes and this one at index 3, the total is 7; if this node is
                // not found, all 10 count.
                int iIndex = Array.IndexOf(vNozes, this);
                int iTotal = vNozes.Length;
                if (iIndex != -1)
                    iTotal -= iIndex;

                pWindow.SetTotal(iTotal);
                pWindow.SetLoadProgress(0.01f, true);
            }

            // Waits for the window's opening animation before clearing the version label and
            // reporting success.
            while (pWindow.IsAnimating ())
            {
                    yield return null;
            }
            pWindow.SetVersionLabel(string.Empty);
            dNotifySuccess("Successefully opend the LoadingScreenWindow.");
        }
        else
        {
            dNotifyFailure("Failed get a reference to the LoadingScreenWindow");
        }
    }

    protected void OnStartNode(RenrenorTriggerEvent pEvent)
    {
        BaseCoroutineNode pNode = pEvent.GetParam<BaseCoroutineNode>(0);
        if (pNode != null)
        {
            LoadingScreenWindow.SetProgessText(pNode.Name);    
        }        
    }

    protected void OnFinishNode(RenrenorTriggerEvent pEvent)
    {
        float fValue; 
        // At more than half progress the second AddProgress argument is true, otherwise false.
        // fValue is the progress after the unit is added.
        if (LoadingScreenWindow.GetProgress() > 0.5f)
            fValue = LoadingScreenWindow.AddProgress(1f, true);
        else
            fValue = LoadingScreenWindow.AddProgress(1f, false);

        bool bRemove = false;
        if (fValue >= 1f)
        {
            bRemove = true;
        }
        else
        {
            BaseCoroutineNode pNode = pEvent.GetParam<BaseCoroutineNode>(0);
            if (pNode != null)
            {
                // A finished node whose parent is null or done ends the tracking early, even when
                // progress is below 1.
                if (pNode.Parent == null || pNode.Parent.IsDone)
                {
                    bRemove = true;
                }
            }
            else
            {
                // A finish event that carries no node parameter also ends the tracking.
                bRemove = true;
            }
        }

        if (bRemove)
        {
            // Called before closing the window, so this node's registrations are removed in the
            // same step that ends the tracking.
            RenrenorTriggerManager.RemoveEvent(this);
            UIWindowManager.CloseWindow<LoadingScreenWindow>();
        }
    }
}
