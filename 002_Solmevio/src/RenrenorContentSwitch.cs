/*
 * Keeps a list of components and makes one of them the only active one: SetEnabled turns the
 * chosen component's GameObject on and every other listed one off. The change can run through an
 * NGUI tween, chosen per call or by the stored default.
 */
using System.Collections.Generic;
using Solmevio.Utils;
using UnityEngine;


public class RenrenorContentSwitch
{
    protected readonly List<Component> m_lTargets = new List<Component>();
    /// <summary>
    /// Stays null until SetDefaultPlayTween is called, and the one-argument SetEnabled then treats
    /// it as false.
    /// </summary>
    protected bool? m_bPlayTween = null;

    public RenrenorContentSwitch() {}

    public void Add(Component pTarget)
    {
        if(pTarget != null)
            m_lTargets.Add(pTarget);
    }
    public void AddRange(Component[] vTargets)
    {
        m_lTargets.AddRange(vTargets);
    }
    public void SetEnabled(Component pTarget)
    {
        SetEnabled(pTarget, m_bPlayTween ?? false);
    }
    /// <summary>
    /// A target that is not in the list leaves every listed object disabled; null entries are
    /// skipped.
    /// </summary>
    public void SetEnabled(Component pTarget, bool bPlayTween)
    {
        for(int i = 0; i < m_lTargets.Count; i++)
        {
            Component pView = m_lTargets[i];
            if(pView != null)
                SetTargetEnabled(pView.gameObject, pView == pTarget, bPlayTween);
        }
    }
    
    public bool IsEnabled(Component pTarget)
    {
        bool bIsEnabled = false;
        if(pTarget != null)
        {
            for(int i = 0; i < m_lTargets.Count; i++)
            {
                if(pTarget == m_lTargets[i])
                    bIsEnabled = pTarget.gameObject.activeSelf;
            }
        }
        return bIsEnabled;
    }

    protected virtual void SetTargetEnabled(GameObject pGameObject, bool bEnabled, bool bPlayTween)
    {
        // When a tween starts, showing still activates the object directly, while hiding leaves
        // deactivation to the tween. If no tween plays, both directions fall back to SetActive.
        if(bPlayTween)
        {
            if(RenrenorNGUITools.PlayTween(bEnabled, pGameObject))
            {
                if(bEnabled) // Only play 1 animation direction (to avoid reversing tween when using NGUI)
                    SetTargetEnabled(pGameObject, bEnabled, false);
            }
            else
                SetTargetEnabled(pGameObject, bEnabled, false);
        }
        else
            pGameObject.SetActive(bEnabled);
    }

    public void SetDefaultPlayTween(bool bPlayTween)
    {
        m_bPlayTween = bPlayTween;
    }
}
