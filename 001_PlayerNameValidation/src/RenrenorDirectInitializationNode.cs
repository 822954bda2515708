/*
 * Makes sure the game center service is authenticated, attempting a login when it is not and the
 * player has not refused before. Every outcome, including a failed login or a timeout, is reported
 * as success so the tree keeps going. A login error is stored in PlayerPrefs, and nothing in this
 * class sets it back, so later runs skip the login attempt.
 */
using UnityEngine;
using System.Collections;
using Solmevio.CoroutineTrees;
using System;
using Solmevio.Utils;
using System.Collections.Generic;
using Solmevio.Patterns;
using Solmevio.Patterns.Behavioral.Observer;
using Solmevio.Gameplay.Event;
using Solmevio.Store;
using Solmevio.Trigger;
using Solmevio.Web;
using Solmevio.Localization;
using Solmevio.AdSystem.Config;

public class RenrenorDirectInitializationNode : BaseCoroutineNode {

    protected bool? m_bRenrenorDirectInitialized;

    private const string REFUSED_GAME_CENTER_KEY = "REFUSED_GAME_CENTER";
    private const int REFUSED_GAME_CENTER = 1;
    private const int DID_NOT_REFUSE_GAME_CENTER = 0;

    [SerializeField]
    protected float m_fTimeout = 5;
    /// <summary>
    /// Holds Time.time at the start, so unlike the tick-based nodes this timeout follows scaled
    /// game time.
    /// </summary>
    protected float m_iStartTime;
    
    public override string[] OutputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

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
            return "Initializes the RenrenorDirect components.";
        }
    }

    protected bool TimedOut
    {
        get
        {
            return Time.time - m_iStartTime > m_fTimeout;
        }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        m_iStartTime = Time.time;
        // The same start time bounds both this wait and the later login wait, so the whole node
        // ends once m_fTimeout seconds have passed.
        yield return new WaitUntil(() => RenrenorDirect.GameCenter != null || TimedOut);

        if (TimedOut)
        {
            if (dNotifySuccess != null)
                dNotifySuccess ("Task timed out. Move along.");
            yield break;
        }
            

        if (RenrenorDirect.GameCenter != null && !RenrenorDirect.GameCenter.IsAuthenticated())
        {
            if (HasRefusedGameCenter())
                {
                if (dNotifySuccess != null)
                    dNotifySuccess ("Refused to Login. Move along.");
                yield break;
                }

            RenrenorDirect.GameCenter.LogIn(
                delegate(string sError)
                {
                    // Ignores a callback that arrives after the node has stopped executing.
                    if (!IsExecuting)
                        return;

                    if (string.IsNullOrEmpty(sError))
                    {
                        if (dNotifySuccess != null)
                            dNotifySuccess("Authenticated");
                    }
                    else
                    {
                        // Marks the refusal so that HasRefusedGameCenter returns true on later
                        // runs.
                        PlayerPrefs.SetInt(REFUSED_GAME_CENTER_KEY, REFUSED_GAME_CENTER);

                        if (dNotifySuccess != null)
                            dNotifySuccess("Could not authenticate GameCenter. Error: " + sError);
                    }
                });

            // The node waits out the full timeout even after the login callback has reported. The
            // timeout notice goes out only if IsExecuting is still true at that point.
            yield return new WaitUntil(() => TimedOut);

            if (IsExecuting && dNotifySuccess != null)
                dNotifySuccess("Task timed out. Move along.");
        }
        else
        {
            if (dNotifySuccess != null)
                dNotifySuccess("Authenticated");
        }

        yield break;
    }

    /// <summary>
    /// Creates the key as 0 on first use and saves it, then returns true for any nonzero stored
    /// value.
    /// </summary>
    private bool HasRefusedGameCenter()
    {
        if (!PlayerPrefs.HasKey(REFUSED_GAME_CENTER_KEY))
        {
            PlayerPrefs.SetInt(REFUSED_GAME_CENTER_KEY, DID_NOT_REFUSE_GAME_CENTER);
            PlayerPrefs.Save();
        }

        int gameCenterValue = PlayerPrefs.GetInt(REFUSED_GAME_CENTER_KEY);
        return Convert.ToBoolean(gameCenterValue);
    }
}
