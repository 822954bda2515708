/*
 * Chooses which pickup configuration a platform uses next. One selector per platform name lives in
 * a static dictionary. On each request it reloads the configs and their per-level probabilities
 * when the level index or floor has changed. It then draws a weighted random index and tries not
 * to repeat the previous pick.
 */
using System.Collections.Generic;
using Solmevio.Patterns;
using UnityEngine;

public class PlatformInteractionConfigSelector
{
    /// <summary>
    /// Starting at -1 and None means the first request always loads data.
    /// </summary>
    int m_iLastLevel = -1;
    Platform.Floor m_eLastFloor = Platform.Floor.None;
    string m_sName;
    List<ConfigData> m_pLastData;
    float[] m_ProbabilityList;
    static Dictionary<string, PlatformInteractionConfigSelector> m_pPlatformInteractionConfigSelectorDict;

    public PlatformInteractionConfigSelector(string sName)
    {
        m_sName = sName;
    }

    public bool LevelHasChenged(Platform.Floor eFloor)
    {
        return m_iLastLevel != LevelManager.Instance.CurrentLevelIdx || m_eLastFloor != eFloor;
    }

    public void UpdateConfigIfNeeded(Platform.Floor eFloor)
    {
        if (!LevelHasChenged(eFloor))
        {
            return;
        }
        m_iLastLevel = LevelManager.Instance.CurrentLevelIdx;
        m_eLastFloor = eFloor;
        m_pLastData = PlatformPickupManager.GetInstance().GetConfigsForPlatform(m_sName, m_eLastFloor);
        if (m_pLastData == null || m_pLastData.Count <= 0)
        {
            return;
        }

        m_ProbabilityList = new float[m_pLastData.Count];

        for (int i = 0; i < m_pLastData.Count; i++)
        {
            // Weights are read for the current level index, and index i of this array matches
            // config i in m_pLastData.
            m_ProbabilityList[i] = m_pLastData[i].GetProbabilityValueAt(m_iLastLevel, 1f);
        }
    }

    /// <summary>
    /// Starts far out of range, so the first draw is never rejected as a repeat.
    /// </summary>
    int iLastInteractionIdx = 99999;
    public ConfigData GetNext(Platform.Floor eFloor)
    {
        UpdateConfigIfNeeded(eFloor);

        if (m_ProbabilityList == null || m_ProbabilityList.Length <= 0)
        {
            return null;
        }

        int iRandomIdx = -1;
        int iCounter = 0;

        // At most 11 draws are made; if every draw equals the previous index, the last one is kept
        // anyway.
        do
        {
            iRandomIdx = SelectionModeByProbability.GetProbabilityIndex(m_ProbabilityList, m_sName);
            if (iRandomIdx != iLastInteractionIdx)
            {
                break;
            }
        }
        while (iCounter++ < 10);

        iLastInteractionIdx = iRandomIdx;
        // Returns null when the drawn index has no matching config.
        if (m_pLastData == null || iRandomIdx >= m_pLastData.Count)
        {
            return null;
        }
        return m_pLastData[iRandomIdx];
    }

    public static PlatformInteractionConfigSelector GetSelector(string sName)
    {
        if (m_pPlatformInteractionConfigSelectorDict == null)
        {
            m_pPlatformInteractionConfigSelectorDict = new Dictionary<string, PlatformInteractionConfigSelector>();
        }
        // Creates the entry on the first request, so each name always maps to the same selector
        // afterwards.
        if (!m_pPlatformInteractionConfigSelectorDict.ContainsKey(sName))
        {
            m_pPlatformInteractionConfigSelectorDict.Add(sName, new PlatformInteractionConfigSelector(sName));
        }
        PlatformInteractionConfigSelector pSelector;
        m_pPlatformInteractionConfigSelectorDict.TryGetValue(sName, out pSelector);
        return pSelector;
    }
}
