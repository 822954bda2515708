/*
 * Starts tutorials when game events arrive. Trigger data read from XML names a trigger event,
 * optional per-parameter conditions and optional evaluated expressions. The singleton component
 * wraps each trigger for a defined, not yet completed tutorial group and subscribes it to its
 * event. When the trigger validates, that group is started. While a tutorial runs all wrapped
 * triggers are unsubscribed; when one completes, its own triggers are dropped and the rest are
 * subscribed again.
 */
using Solmevio;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.XML;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// One trigger rule read from XML; the name attribute is the tutorial group that the rule starts.
/// </summary>
public class TutorialTriggerData : BaseXMLData
{
    protected string m_sName;
    protected string m_sTriggerName;
    protected string[] m_vTriggerCondition;
    protected string[] m_vEvalValue;
    protected string[] m_vEvalCondition;

    public TutorialTriggerData() { }

    public override void SetXmlNode(XmlNode pNode)
    {
        base.SetXmlNode(pNode);
        if (pNode != null)
        {
            m_sName = GetStringAttribute("name", null);
            string sTriggerName = GetString("Trigger", null);
            m_sTriggerName = TutorialHelper.ConvertValueTriggerName(sTriggerName);
            m_vTriggerCondition = GetStringArray("TriggerCondition", null);
            m_vEvalValue = GetStringArray("EvalValue", null);
            m_vEvalCondition = GetStringArray("EvalCondition", null);
        }
    }

    public string GetTriggerEventName() { return m_sTriggerName; }
    public string GetTutorialGroupName() { return m_sName; }

    /// <summary>
    /// Eval checks run only when a TriggerCondition exists. Without one, any event validates and
    /// the eval expressions are ignored.
    /// </summary>
    public virtual bool IsValidated(RenrenorTriggerEvent pEvent)
    {
        bool bValidated = false;

        if(m_vTriggerCondition == null)
        {
            bValidated = true;
        }
        else if(IsValidatedTrigger(pEvent) && IsValidatedEval())
        {
            bValidated = true;
        }

        return bValidated;
    }

    /// <summary>
    /// Parameters are compared with the conditions by position, up to the shorter length; empty
    /// conditions are skipped, and no parameters means a pass.
    /// </summary>
    public virtual bool IsValidatedTrigger(RenrenorTriggerEvent pEvent)
    {
        bool bResult = true;

        object[] vEvent = pEvent.GetParams();
        if (vEvent != null && vEvent.Length > 0)
        {
            for(int iIndex = 0, iMax = Mathf.Min(vEvent.Length, m_vTriggerCondition.Length); iIndex < iMax; ++iIndex)
            {
                string sCondition = m_vTriggerCondition[iIndex];
                if (string.IsNullOrEmpty(sCondition))
                {
                    continue;
                }

                object pData = vEvent[iIndex];
                bResult = RenrenorGeneralUtility.IsValueInValidation(pData, sCondition);
                if (!bResult)
                {
                    break;
                }
            }
        }

        return bResult;
    }

    /// <summary>
    /// Each expression is evaluated on every call and checked against the condition at the same
    /// index; the first failure stops the loop.
    /// </summary>
    public virtual bool IsValidatedEval()
    {
        bool bResult = true;

        if (!HasEvalValidation())
        {
            return bResult;
        }

        for (int i = 0; i < m_vEvalValue.Length; i++)
        {
            string sEval = m_vEvalValue[i];
            string sCondition = m_vEvalCondition[i];

            object pValue = RenrenorEval.Eval(sEval, RenrenorEval.EVAL_OPTIONS.NOT_FROM_XML);

            bResult = RenrenorGeneralUtility.IsValueInValidation(pValue, sCondition);

            if (!bResult)
            {
                break;
            }
        }

        return bResult;
    }

    /// <summary>
    /// Requires a non-empty value list and a condition list of the same length; with mismatched
    /// lengths the eval check is skipped and passes.
    /// </summary>
    public bool HasEvalValidation()
    {
        bool bResult = false;
        if (m_vEvalValue != null && m_vEvalCondition != null && m_vEvalValue.Length > 0 && m_vEvalCondition.Length == m_vEvalValue.Length)
        {
            bResult = true;
        }
        return bResult;
    }
}

/// <summary>
/// Needs TutorialSettingsFactory filled before InitTriggers, since triggers for groups it does not
/// know are not created.
/// </summary>
public class TutorialTriggerer : SingletonComponent<TutorialTriggerer>
{
    [DebuggerDisplay("{DebuggerDisplay}")]
    protected class WrappedTrigger
    {
        public TutorialTriggerData m_pData;
        protected bool m_bInit = false;

        public WrappedTrigger(TutorialTriggerData pData) { m_pData = pData; }

        /// <summary>
        /// The flag makes Init idempotent, so resuming after a pause never subscribes the same
        /// handler twice.
        /// </summary>
        public void Init()
        {
            if (!m_bInit)
            {
                m_bInit = true;
                RenrenorTriggerManager.AddEvent(m_pData.GetTriggerEventName(), OnTrigger);
            }
        }
        /// <summary>
        /// Resets the flag so a later Init subscribes again.
        /// </summary>
        public void Cancel()
        {
            if(m_bInit)
            {
                RenrenorTriggerManager.RemoveEvent(m_pData.GetTriggerEventName(), OnTrigger);
            }
            m_bInit = false;
        }

        protected void OnTrigger(RenrenorTriggerEvent pEvent)
        {
            if(m_pData.IsValidated(pEvent))
            {
                Tutorial.Start(m_pData.GetTutorialGroupName());
            }
        }

        public String DebuggerDisplay
        {
            get { return String.Format("Tutorial: \"{0}\"", m_pData.GetTutorialGroupName()); }
        }
    }

    protected TutorialTriggerData[] m_vTriggerData = null;
    protected List<WrappedTrigger> m_lActiveTriggers = null;

    protected void Start()
    {
        InitTriggers(TutorialLoader.Load());
    }

    protected void OnDestroy()
    {
        CancelTrigger();
    }

    public void Refresh()
    {
        InitTriggers(m_vTriggerData);
    }

    /// <summary>
    /// Replaces all active triggers. If the factory has no group list yet, no trigger is created.
    /// </summary>
    public void InitTriggers(TutorialTriggerData[] vTriggerData)
    {
        m_vTriggerData = vTriggerData;

        CancelTrigger();

        m_lActiveTriggers = new List<WrappedTrigger>();
        string[] vValidTutorialGroups = TutorialSettingsFactory.GetTutorialGroupAll();
        if(vValidTutorialGroups != null)
        {
            for (int i = 0; i < vTriggerData.Length; i++)
            {
                TutorialTriggerData pTrigger = vTriggerData[i];
                string sGroupName = pTrigger.GetTutorialGroupName();

                // Skips groups that the profile marks as completed, so a finished tutorial is
                // never started again by its trigger.
                if (!Profile.IsTutorialCompleted(sGroupName) && TutorialSettingsFactory.IsTutorialGroupDefined(sGroupName))
                {
                    WrappedTrigger pWrappedTrigger = new WrappedTrigger(pTrigger);
                    pWrappedTrigger.Init();
                    m_lActiveTriggers.Add(pWrappedTrigger);
                }
            }
        }

        // The game-level listeners are only added when at least one trigger is active.
        if (m_lActiveTriggers.Count > 0)
        {
            RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialStarted, OnTutorialStarted);
            RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialCompleted, OnTutorialCompleted);

            RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnEndLoadingGameplay, OnEndLoadingGameplay);
        }
    }
    protected void PauseTrigger()
    {
        if (m_lActiveTriggers != null)
        {
            for (int i = 0; i < m_lActiveTriggers.Count; ++i)
            {
                m_lActiveTriggers[i].Cancel();
            }
        }
    }
    protected void ResumeTrigger()
    {
        if (m_lActiveTriggers != null)
        {
            for (int i = 0; i < m_lActiveTriggers.Count; ++i)
            {
                m_lActiveTriggers[i].Init();
            }
        }
    }
    protected void CancelTrigger()
    {
        PauseTrigger();

        if(m_lActiveTriggers != null)
        {
            m_lActiveTriggers.Clear();
        }
    }

    public TutorialTriggerData GetTriggerData(string sName)
    {
        TutorialTriggerData pResult = null;

        if(m_vTriggerData != null)
        {
            for(int i = 0; i < m_vTriggerData.Length; ++i)
            {
                if(m_vTriggerData[i].GetTutorialGroupName() == sName)
                {
                    pResult = m_vTriggerData[i];
                    break;
                }
            }
        }

        return pResult;
    }

    /// <summary>
    /// Unsubscribes every wrapped trigger, so no other tutorial can start while one is running.
    /// </summary>
    protected void OnTutorialStarted(RenrenorTriggerEvent pEvent)
    {
        PauseTrigger();
    }
    protected void OnTutorialCompleted(RenrenorTriggerEvent pEvent)
    {
        if (m_lActiveTriggers != null && m_lActiveTriggers.Count > 0)
        {
            string sName = pEvent.GetParam<string>(0);

            // Walks backwards so RemoveAt does not skip the element after a removed one.
            for (int i = m_lActiveTriggers.Count - 1; i >= 0; --i)
            {
                WrappedTrigger pWrapped = m_lActiveTriggers[i];
                if (pWrapped.m_pData.GetTutorialGroupName() == sName)
                {
                    pWrapped.Cancel();
                    m_lActiveTriggers.RemoveAt(i);
                }
            }

            // Subscribes the remaining triggers again, undoing the pause from OnTutorialStarted.
            ResumeTrigger();
        }
    }

    protected void OnEndLoadingGameplay(RenrenorTriggerEvent pEvent)
    {
        if(TutorialHelper.IsTutorialPlatform())
        {
            TutorialHelper.ResetGetStartTutorial();
        }
    }
}
