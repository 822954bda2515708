/*
 * Initializes the ad system, achievements and notifications in that order, each after waiting for
 * the service it needs to appear. All waits share one deadline counted from the start of
 * ExecuteStep, so m_fTimeout bounds the whole node rather than each stage. A timeout at any stage
 * still reports success with "timed out" and skips the remaining stages, so the tree carries on.
 */
using UnityEngine;
using System.Collections;
using Solmevio.CoroutineTrees;
using System;
using Solmevio.Amazon;
using System.Collections.Generic;
using Solmevio.Patterns;
using Solmevio.Patterns.Behavioral.Observer;
using Solmevio.Gameplay.Event;
using Solmevio.Store;
using Solmevio.Trigger;
using Solmevio.IAP.Security;
using Solmevio.Web;
using Solmevio.Utils.Extensions;
using Solmevio.Localization;
using Solmevio.AdSystem.Config;
using Solmevio.Utils;

public class PluginInitNode : BaseCoroutineNode
{
    /// <summary>
    /// In seconds; converted with SecondsToTick and compared against elapsed UtcNow ticks.
    /// </summary>
    protected float m_fTimeout = 20;
    protected long m_iStartTime;

    public override string[] InputContextVariables
    {
        get { return new string[0]; }
    }

    public override string NodeDescription
    {
        get { return "Initializes AdSystem and Achievements. Facebook and Analytics starts automatically, by the way."; }
    }

    public override string[] OutputContextVariables
    {
        get { return new string[0]; }
    }

    protected bool TimedOut
    {
        get
        {
            // Wall-clock ticks are used, so the deadline keeps running even while the game's time
            // scale is zero.
            return DateTime.UtcNow.Ticks - m_iStartTime > m_fTimeout.SecondsToTick();
        }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        m_iStartTime = DateTime.UtcNow.Ticks;
        yield return new WaitUntil(() => GameDataDownloader.GetInstance() != null || TimedOut);

        if (TimedOut)
        {
            if (dNotifySuccess != null)
                dNotifySuccess("timed out");
            yield break;
        }

        yield return new WaitUntil(() => RenrenorDirect.AdSystem != null || TimedOut);

        if (TimedOut)
        {
            if (dNotifySuccess != null)
                dNotifySuccess("timed out");
            yield break;
        }

        // A missing or empty ad config file leaves the ad system uninitialized, but the node
        // continues.
        AdSystemConfig pAdSystemConfig = GenerateAdSystemConfig();

        if(pAdSystemConfig != null)
        {
            RenrenorDirect.AdSystem.Initialize(pAdSystemConfig);
        }

        yield return new WaitUntil(() => RenrenorDirect.Achievements != null || TimedOut);

        if (TimedOut)
        {
            if (dNotifySuccess != null)
                dNotifySuccess("timed out");
            yield break;
        }

        // GameDataDownloader was awaited in the first stage. The achievements JSON is passed on
        // exactly as returned.
        string sAchievementsJson = GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.Achievements);
        RenrenorDirect.Achievements.Initialize(sAchievementsJson);

        yield return new WaitUntil(() => RenrenorDirect.Notifications != null || TimedOut);

        if (TimedOut)
        {
            if (dNotifySuccess != null)
                dNotifySuccess("timed out");
            yield break;
        }

        RenrenorDirect.Notifications.Initialize();

        if (dNotifySuccess != null)
            dNotifySuccess("success");
    }

    /// <summary>
    /// Returns null when the downloaded AdSystemConfig file is null or empty; otherwise parses it
    /// into a new config.
    /// </summary>
    private AdSystemConfig GenerateAdSystemConfig()
    {
        AdSystemConfig sAdSystemConfig = null;

        string sAdSystemjson = GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.AdSystemConfig);

        if(!string.IsNullOrEmpty(sAdSystemjson)){
            sAdSystemConfig = new AdSystemConfig(sAdSystemjson);
        }

        return sAdSystemConfig;
    }
}
