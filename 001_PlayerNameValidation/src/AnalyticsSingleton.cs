/*
 * Builds one process-wide analytics manager and attaches Unity Analytics to it, plus GameAnalytics
 * when that component exists on this object or its children. Other scripts reach the manager
 * through Instance after this component's Awake has run.
 */
using GameAnalyticsSDK;
using Solmevio.Analytics;
using System;
using UnityEngine;

public class AnalyticsSingleton : MonoBehaviour
{
    private static RenrenorAnalyticsManager m_pAnalyticsInstance;

    /// <summary>
    /// Throws until the first Awake has created the manager, so scripts whose Awake may run earlier
    /// must not read it until Start or later.
    /// </summary>
    public static RenrenorAnalyticsManager Instance { get { if (m_pAnalyticsInstance == null) throw new Exception("You cannot call this instance in Awake."); return m_pAnalyticsInstance; } }

    protected virtual void Awake()
    {
        if(m_pAnalyticsInstance == null)
        {
            m_pAnalyticsInstance = new RenrenorAnalyticsManager();

            //Unity Analytics
            m_pAnalyticsInstance.AddAnalyticSystem(new RenrenorUnityAnalyticsImplementation());

            //GameAnalytics
            GameAnalytics pGAInstance = GetComponentInChildren<GameAnalytics>();
            if (pGAInstance != null)
            {
                m_pAnalyticsInstance.AddAnalyticSystem(new RenrenorGameAnalyticsImplementation(pGAInstance));
            }
        }
    }
}
