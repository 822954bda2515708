/*
 * Holds how one tutorial step looks and behaves and builds a step from an XML node, then groups
 * the steps into named tutorials. SetXmlNode or the fluent setters fill the fields. At run time
 * SetFocus, SetArrowsVisible and the start and end delegates use those fields to move widgets,
 * show arrows and run commands, and IsValidated checks finishing-trigger events against
 * per-parameter conditions. SetFocus and SetArrowsVisible each expect a true call before the
 * matching false call, because the false path undoes what the true path recorded.
 * TutorialSettingsFactory keeps the static group index that other code reads to find tutorials by
 * group name.
 */
using Solmevio;
using Solmevio.Localization;
using Solmevio.Spawnpool;
using Solmevio.Utils;
using Solmevio.XML;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

using Solmevio.Trigger;

/// <summary>
/// One tutorial step; the setters return this so calls can be chained, and SetXmlNode fills the
/// same fields from data.
/// </summary>
public class TutorialSettings : BaseXMLData
{
    /// <summary>
    /// Only Locked counts as locking for IsLockInput, and only TapToStep counts for EndsWithTap.
    /// </summary>
    public enum LOCK_INPUT_TYPE
    {
        Free,       // Input is not locked and blocked
        Locked,     // Input is locked and blocked
        TapToStep   // Input is locked, but can continue by tapping (same as being locked but unblocked...for now)
    }

    public enum BACK_ACTION
    {
        Default = 0,
        Skip = 1,   // Behave like clicking somewhere away from the focus (closes popups normally)
        Finish = 2, // Behave like clicking in the spot that is shown in the tutorial normally
        Ignore  // Will do nothing. Make sure to include something yourself, if not done may cause unpredicted behaviour.
    }

    public string m_sName;
    public bool m_bShowBorders = false;
    public LOCK_INPUT_TYPE m_eLockInputType = LOCK_INPUT_TYPE.Free;
    public BACK_ACTION m_eBackAction = BACK_ACTION.Default;
    /// <summary>
    /// Seconds; any value above zero turns the behaviour on through IsAutoFinish, and zero or less
    /// turns it off. m_fAutoCancel works the same way.
    /// </summary>
    public float m_fAutoFinish = 0;
    public float m_fAutoCancel = 0;
    public int m_iMessageId = 0;
    /// <summary>
    /// SetMessage resets this to Vector3.one when called with no offset.
    /// </summary>
    public Vector3 m_vMessageOffset = Vector3.one;
    public object m_DataOnStart = null;
    public object m_DataOnEnd = null;
    public Action<object> m_delOnStart = null;
    public Action<object> m_delOnEnd = null;
    public Action m_delOnStartSimple = null;
    public Action m_delOnEndSimple = null;
    /// <summary>
    /// m_vArrows is rebuilt with the same length as this array, so index i of one belongs to index
    /// i of the other.
    /// </summary>
    protected TutorialArrowSetting[] m_vArrowSettings = null;
    protected TutorialArrow[] m_vArrows = null;
    /// <summary>
    /// When set, the arrow target for index 0 is resolved through GetWidgetEval each time arrows
    /// are shown, replacing that setting's m_tTarget.
    /// </summary>
    protected string m_sArrowTargetEval = null;
    protected bool m_bFocusCheckPanel = false;
    /// <summary>
    /// Raw expressions read from the FocusWidget node; InitEvalFocusTargets turns them into widgets
    /// each time focus is enabled.
    /// </summary>
    protected string[] m_vFocusValueSource =null;
    protected UIWidget[] m_vFocusTargets = null;
    /// <summary>
    /// Original parents of the focus widgets, by index; non-null means the widgets are currently
    /// moved under the tutorial popup.
    /// </summary>
    protected Transform[] m_vFocusTargetsParent = null;
    protected UIPanel m_pPanelChanged = null;
    protected string[] m_vFinishingTrigger = null;
    protected string[] m_vFinishTriggerCondition = null;
    protected RenrenorTriggerEvent m_pEvent = null;
    protected string m_sCommandOnStart = null;
    protected string m_sCommandOnFinish = null;
    /// <summary>
    /// Three states: null leaves pause alone, true asks for a pause, false asks for an unpause,
    /// read through IsPause and IsUnpause.
    /// </summary>
    protected bool? m_bPauseState = null;
	
    public TutorialSettings() { }
    public TutorialSettings(string sName)
    {
        m_sName = sName;
    }

    public bool HasBorder() { return m_bShowBorders; }

    public bool EndsWithTap()
    {
        if(m_eLockInputType == LOCK_INPUT_TYPE.TapToStep)
        {
            return true;
        }
        return false;
    }
    public bool IsLockInput()
    {
        return (m_eLockInputType == LOCK_INPUT_TYPE.Locked);
    }

    public BACK_ACTION GetBackAction() { return m_eBackAction; }

    public bool IsAutoFinish() { return m_fAutoFinish > 0; }

    public bool IsAutoCancel() { return m_fAutoCancel > 0; }

	public bool HasMessage()
	{
		if (Lokaki.HasText(m_iMessageId))
			return true;
		else
			return false;
	}
	
	public string GetMessage()
	{
        return Lokaki.GetText(m_iMessageId);
	}
	
    /// <summary>
    /// True only if at least one entry is non-null; an array holding only nulls counts as no arrow.
    /// </summary>
    public bool HasArrow()
    {
        if (m_vArrowSettings != null)
        {
            for (int i = 0; i < m_vArrowSettings.Length; i++)
            {
                if (m_vArrowSettings[i] != null)
                {
                    return true;
                }
            }
        }

        return false;
    }


    public TutorialSettings SetBordersVisible(bool bVisible)
    {
        m_bShowBorders = bVisible;

        return this;
    }
    /// <summary>
    /// Passing false leaves the current lock type as it is, so it cannot undo Locked or TapToStep.
    /// </summary>
    public TutorialSettings SetLocksInput(bool bLockInput)
    {
        if(bLockInput)
        {
            m_eLockInputType = LOCK_INPUT_TYPE.Locked;
        }
        return this;
    }
    public TutorialSettings SetBackAction(BACK_ACTION eAction)
    {
        m_eBackAction = eAction;
        return this;
    }
    public TutorialSettings SetAutoFinish(float fTime)
    {
        m_fAutoFinish = fTime;
        return this;
    }
    public TutorialSettings SetAutoCancel(float fTime)
    {
        m_fAutoCancel = fTime;

        return this;
    }
    /// <summary>
    /// The offset is stored as given; with no offset it becomes Vector3.one, not zero.
    /// </summary>
    public TutorialSettings SetMessage(int iTextId, Vector3? vOffset = null)
    {
        m_iMessageId = iTextId;

        if (vOffset != null)
        {
            m_vMessageOffset = vOffset.Value;
        }
        else
        {
            m_vMessageOffset = Vector3.one;
        }

        return this;
    }

    public TutorialSettings SetFinishingTrigger(params string[] vEvent)
    {
        m_vFinishingTrigger = vEvent;
        return this;
    }
    /// <summary>
    /// Each condition is trimmed and stored in a new array, so a null entry in the input would
    /// throw here; a null array clears all conditions.
    /// </summary>
    public TutorialSettings SetFinishTriggerCondition(string[] vCondition)
    {
        if (vCondition != null)
        {
            m_vFinishTriggerCondition = new string[vCondition.Length];
            for (int i = 0; i < vCondition.Length; ++i)
            {
                m_vFinishTriggerCondition[i] = vCondition[i].Trim();
            }
        }
        else
        {
            m_vFinishTriggerCondition = null;
        }
        return this;
    }

    // Delegates
    public void SetStartDelegate(Action<object> del, object data)
    {
        // The data object is stored with the delegate and handed to it when DoStartDelegate runs.
        m_delOnStart = del;
        m_DataOnStart = data;
    }
    public void SetStartDelegate(Action del)
    {
        m_delOnStartSimple = del;
    }
    public void SetEndDelegate(Action<object> del, object data)
    {
        m_delOnEnd = del;
        m_DataOnEnd = data;
    }
    public void SetEndDelegate(Action del)
    {
        m_delOnEndSimple = del;
    }

    public TutorialSettings SetPause(bool bPause)
    {
        m_bPauseState = bPause;
        return this;
    }
    public bool IsPause()
    {
        return m_bPauseState.HasValue && m_bPauseState.Value == true;
    }
    public bool IsUnpause()
    {
        return m_bPauseState.HasValue && m_bPauseState.Value == false;
    }



    /// <summary>
    /// Clears m_sArrowTargetEval so these explicit targets are not overwritten by an expression
    /// target when arrows are shown.
    /// </summary>
    public void SetArrowTargets(params TutorialArrowSetting[] vSettings)
    {
        m_vArrowSettings = vSettings;
        m_sArrowTargetEval = null;
    }
    /// <summary>
    /// The widget array has the same length as the input, and a slot stays null when its transform
    /// is null or has no UIWidget. A null input array leaves the previous targets untouched.
    /// </summary>
    public void SetFocusTargets(params Transform[] vFocusTargets)
    {
        if(vFocusTargets == null)
        {
            return;
        }

        m_vFocusTargets = new UIWidget[vFocusTargets.Length];
        for(int i = 0; i < vFocusTargets.Length; i++)
        {
            if(vFocusTargets[i] != null)
            {
                UIWidget pWidget = vFocusTargets[i].GetComponent<UIWidget>();
                if(pWidget != null)
                {
                    m_vFocusTargets[i] = pWidget;
                }
            }          
        }
    }
    public void SetFocusTargets(params UIWidget[] vFocusTargets)
    {
        m_vFocusTargets = vFocusTargets;
    }
    /// <summary>
    /// True for any non-empty array, even if every slot is null.
    /// </summary>
    public bool HasFocus()
    {
        bool bHas = false;

        if((m_vFocusTargets != null) && (m_vFocusTargets.Length > 0))
        {
            bHas = true;
        }

        return bHas;
    }

    /// <summary>
    /// Runs the start command first, then the simple delegate, then the data delegate. The
    /// delegates are cleared after they run, so they fire once, but the command string stays and is
    /// evaluated on every call. DoEndDelegate follows the same order for the end.
    /// </summary>
    public void DoStartDelegate()
    {
        if (!string.IsNullOrEmpty(m_sCommandOnStart))
        {
            RenrenorEval.Eval(m_sCommandOnStart, RenrenorEval.EVAL_OPTIONS.NOT_FROM_XML);
        }

        if (m_delOnStartSimple != null)
        {
            m_delOnStartSimple();
            m_delOnStartSimple = null;
        }
        if (m_delOnStart != null)
        {
            m_delOnStart(m_DataOnStart);
            m_delOnStart = null;
            m_DataOnStart = null;
        }
    }
    public void DoEndDelegate()
    {
        if (!string.IsNullOrEmpty(m_sCommandOnFinish))
        {
            RenrenorEval.Eval(m_sCommandOnFinish, RenrenorEval.EVAL_OPTIONS.NOT_FROM_XML);
        }

        if (m_delOnEndSimple != null)
        {
            m_delOnEndSimple();
            m_delOnEndSimple = null;
        }
        if (m_delOnEnd != null)
        {
            m_delOnEnd(m_DataOnEnd);
            m_delOnEnd = null;
            m_DataOnEnd = null;
        }
    }

    /// <summary>
    /// With true, spawns one pooled arrow for each setting that has a target and fades the arrows
    /// in. With false, fades out and despawns the arrows spawned before. Nothing happens when there
    /// are no arrow settings or the pool is missing.
    /// </summary>
    public void SetArrowsVisible(bool bVisible)
    {
        if(m_vArrowSettings == null)
        {
            // don't warn before in case there are no arrows
            return;
        }

        SpawnPool pPool = PoolManager.GetInstance().GetPool<SpawnPool>("TutorialArrowPool");
        if(pPool == null)
        {
            return;
        }

        if (bVisible)
        {
            // Slots stay null where a setting is null or has no target.
            m_vArrows = new TutorialArrow[m_vArrowSettings.Length];
            for (int i = 0; i < m_vArrowSettings.Length; i++)
            {
                TutorialArrowSetting pSetting = m_vArrowSettings[i];
                if(pSetting != null)
                {
                    // Only index 0 takes the expression target, which matches SetXmlNode building
                    // a single setting from ArrowTarget.
                    if(m_sArrowTargetEval != null && i == 0)
                    {
                        UIWidget pUiObject = GetWidgetEval(m_sArrowTargetEval);
                        if (pUiObject != null)
                        {
                            m_vArrowSettings[i].m_tTarget = pUiObject.cachedTransform;
                        }
                    }

                    if (m_vArrowSettings[i].m_tTarget != null)
                    {
                        TutorialArrow pArrow = pPool.Spawn<TutorialArrow>();
                        if (pArrow != null)
                        {
                            pArrow.SetTarget(m_vArrowSettings[i]);
                            m_vArrows[i] = pArrow;
                        }
                    }
                }
            }

            // Fades every arrow from alpha 0 to 1 over 0.3 seconds.
            ClbFade.DoAlpha(m_vArrows, EZAnimation.ANIM_MODE.FromTo, 0f, 1f, EZAnimation.linear, 0.3f);
        }
        else if(m_vArrows != null)
        {
            float fFadeTime = 0.3f;
            // The fade gets its own copy of the references because the loop below nulls the
            // entries of m_vArrows before the fade ends.
            IColorable[] vClone = new IColorable[m_vArrows.Length];
            Array.Copy(m_vArrows, vClone, vClone.Length);
            ClbFade.DoAlpha(vClone, EZAnimation.ANIM_MODE.FromTo, 1f, 0f, EZAnimation.linear, fFadeTime);

            for (int i = 0; i < m_vArrows.Length; i++)
            {
                if(m_vArrows[i] != null)
                {
                    m_vArrows[i].SetTarget(null);
                    // The despawn is delayed by the fade time so each arrow stays visible while it
                    // fades out.
                    pPool.Despawn(m_vArrows[i].gameObject, fFadeTime);
                    m_vArrows[i] = null;
                }
            }            
        }
        else
        {
            // Someting is off...there shouldn't be a call made to remove arrows without making sure arrows exist first
            pPool.DespawnAll();
            Debug.LogWarning("Calling SetArrowsVisible(false) without calling SetArrowsVisible(true) before! Depawning ALL Arrows just in case");
        }
    }

    /// <summary>
    /// True if at least one trigger name is non-empty.
    /// </summary>
    public bool HasTutorialFinishingTrigger()
    {
        bool bResult = false;
        if(m_vFinishingTrigger != null)
        {
            for(int i = 0; i < m_vFinishingTrigger.Length; ++i)
            {
                if(!string.IsNullOrEmpty(m_vFinishingTrigger[i]))
                {
                    bResult = true;
                    break;
                }
            }
        }
        return bResult;
    }
    public string[] GetTutorialFinishingTrigger()
    {
        return m_vFinishingTrigger;
    }
    /// <summary>
    /// Stores the event for IsValidatedTrigger to read. With no conditions at all, any event
    /// validates.
    /// </summary>
    public virtual bool IsValidated(RenrenorTriggerEvent pEvent)
    {
        bool bResult = false;
        m_pEvent = pEvent;

        if (m_vFinishTriggerCondition == null)        
        {
            bResult = true;
        }
        else if(IsValidatedTrigger())
        {
            bResult = true;
        }

        return bResult;
    }
    /// <summary>
    /// Compares the event's parameters with the conditions by position, only up to the shorter of
    /// the two lengths. An empty condition is skipped, and an event with no parameters passes. The
    /// first failing parameter stops the loop and fails the check.
    /// </summary>
    public virtual bool IsValidatedTrigger()
    {
        bool bResult = true;

        object[] vEvent = m_pEvent.GetParams();
        if(vEvent != null && vEvent.Length > 0)
        {
            // For example, parameters [5, "shop"] with conditions ["", "shop"] skip index 0 and
            // check only "shop" at index 1.
            for (int iIndex = 0, iMax = Mathf.Min(vEvent.Length, m_vFinishTriggerCondition.Length); iIndex < iMax; ++iIndex)
            {
                string sCondition = m_vFinishTriggerCondition[iIndex];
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
    /// Rebuilds m_vFocusTargets from the stored expressions. Expressions that give no widget are
    /// dropped, so the indices of the result can differ from the indices of the sources.
    /// </summary>
    protected void InitEvalFocusTargets() // called in SetFocus now
    {
        if(m_vFocusValueSource != null)
        {
            List<UIWidget> vFocusTargets = new List<UIWidget>(m_vFocusValueSource.Length);
            for(int i = 0; i < m_vFocusValueSource.Length; i++)
            {
                UIWidget pUiObject = null;

                string sCommand = m_vFocusValueSource[i].Trim();
                pUiObject = GetWidgetEval(sCommand);

                if(pUiObject != null)
                {
                    vFocusTargets.Add(pUiObject);
                }
            }

            SetFocusTargets(vFocusTargets.ToArray());
        }
    }

    /// <summary>
    /// A command that starts with a double quote is taken as a quoted object name: the first and
    /// last characters are stripped and the name is looked up with GameObject.Find. Any other
    /// command is evaluated, and its result is used when it is a UIWidget, or a Component or
    /// GameObject that carries one. Null is returned otherwise.
    /// </summary>
    protected UIWidget GetWidgetEval(string sCommand)
    {
        UIWidget pUiObject = null;
        // Reads the first character, so the command must not be empty.
        if (sCommand[0] == '\"')
        {
            GameObject pObj = GameObject.Find(sCommand.Substring(1, sCommand.Length - 2));
            if(pObj != null)
            {
                pUiObject = pObj.GetComponent<UIWidget>();
            }            
        }
        else
        {
            object pValue = RenrenorEval.Eval(sCommand, RenrenorEval.EVAL_OPTIONS.NOT_FROM_XML);
            if (pValue is UIWidget)
            {
                pUiObject = (UIWidget)pValue;
            }
            else if (pValue is Component)
            {
                Component pComponent = (Component)pValue;
                pUiObject = pComponent.GetComponent<UIWidget>();
            }
            else if (pValue is GameObject)
            {
                GameObject pObj = (GameObject)pValue;
                pUiObject = pObj.GetComponent<UIWidget>();
            }
        }
        return pUiObject;
    }

    /// <summary>
    /// Enabling moves each focus widget under the tutorial popup's transform and records its old
    /// parent. Disabling puts every widget back and clears the record.
    /// </summary>
    public void SetFocus(bool bEnabled)
    {
        if(bEnabled)
        {
            InitEvalFocusTargets();

            // The null check on the parents array stops a second enable from overwriting the
            // recorded original parents with the popup itself. Without a popup nothing is moved,
            // the array stays null, and a later disable does nothing.
            if (m_vFocusTargets != null && m_vFocusTargetsParent == null)
            {
                TutorialPopup pPopup = UIPopupManager.GetPopup<TutorialPopup>(false);
                if (pPopup != null)
                {
                    Transform tPopupParent = pPopup.transform;
                    // Sized like the target array so that parent i belongs to widget i when the
                    // widgets are restored.
                    m_vFocusTargetsParent = new Transform[m_vFocusTargets.Length];
                    for (int i = 0; i < m_vFocusTargets.Length; i++)
                    {
                        if (m_vFocusTargets[i] != null)
                        {
                            Transform tCurr = m_vFocusTargets[i].cachedTransform;
                            m_vFocusTargetsParent[i] = tCurr.parent;
                            tCurr.parent = tPopupParent;
                            NGUITools.MarkParentAsChanged(m_vFocusTargets[i].gameObject);
                            // Only the last panel found is remembered, so only that panel gets its
                            // sorting order reset when focus is disabled.
                            if(m_bFocusCheckPanel)
                            {
                                UIPanel pPanel = tCurr.GetComponentInChildren<UIPanel>();
                                if(pPanel != null)
                                {
                                    pPanel.sortingOrder = 1;
                                    m_pPanelChanged = pPanel;
                                }                 
                            }                          
                        }
                    }
                }
            }
        }
        else if(m_vFocusTargets != null && m_vFocusTargetsParent != null)
        {
            // Assumes the target array still has the same length it had when the parents were
            // recorded.
            for(int i = 0; i < m_vFocusTargets.Length; i++)
            {
                UIWidget pFocusTarget = m_vFocusTargets[i];
                if (pFocusTarget != null)
                {
                    pFocusTarget.cachedTransform.parent = m_vFocusTargetsParent[i];
                    NGUITools.MarkParentAsChanged(pFocusTarget.gameObject);
                    if (m_bFocusCheckPanel && m_pPanelChanged != null)
                    {
                        m_pPanelChanged.sortingOrder = 0;
                    }
                }
            }

			// Clearing this lets the next enable reparent the widgets again.
			m_vFocusTargetsParent = null;
        }
    }

    protected void InitEvalArrowTargets()
    {

    }

    /// <summary>
    /// Reads one step from its XML node. The order matters: LockInput is read before Message, so a
    /// Message that taps to continue replaces Locked with TapToStep.
    /// </summary>
    public override void SetXmlNode(XmlNode pNode)
    {
        base.SetXmlNode(pNode);

        // Stays -1 unless a Message node sets a real id.
        m_iMessageId = -1;

        // Pause wins if both Pause and Unpause nodes are present.
        if (HasNode("Pause"))
            SetPause(true);
		else if (HasNode("Unpause"))
            SetPause(false);

        XmlAttribute pName = pNode.Attributes["name"];
        if (pName != null)
        {
            m_sName = pName.Value;
        }

        if (HasNode("LockInput"))
        {
            SetLocksInput(true);
        }

        if (HasNode("Message"))
        {
            string sMessage = GetString("Message", null);
            int iMessage = 0;
            if(sMessage != null)
            {
                // Format is "id[,tap]". For "12" the id is 12 and tapping continues the step; for
                // "12,0" or "12, false" the id is 12 and the lock type is not changed to
                // TapToStep.
                string[] vMessageArgs = sMessage.Trim().Split(new char[] { ',' });

                iMessage = int.Parse(vMessageArgs[0]);

                bool bTapToContinue = true;
                if(vMessageArgs.Length > 1)
                {
                    string sTapToContinue = vMessageArgs[1].Trim();
                    if(sTapToContinue == "0" || sTapToContinue.ToLowerInvariant() == "false")
                    {
                        bTapToContinue = false;
                    }
                    else
                    {
                        bTapToContinue = true;
                    }
                }
                if(bTapToContinue)
                {
                    m_eLockInputType = LOCK_INPUT_TYPE.TapToStep;
                }
            }

            // The default is passed as a value, so with no MessageOffset node the offset becomes
            // zero, not the Vector3.one that SetMessage uses for null.
            Vector3 vMessageOffset = GetVector3("MessageOffset", Vector3.zero);

            SetMessage(iMessage, vMessageOffset);
        }

        if (HasNode("FinishTrigger"))
        {
            // GO triggers have the game object instance name before the event's name in their values...
            // this huge line just converts the event's string to its real value...pretty bulky...
            string[] triggerNames = GetStringArray("FinishTrigger", null);
            for (int i = 0; i < triggerNames.Length; ++i)
            {
                triggerNames[i] = TutorialHelper.ConvertValueTriggerName(triggerNames[i].Trim());
            }
            // The conditions are always reset here, so a FinishTrigger node without
            // FinishTriggerCondition leaves no conditions and any event finishes the step.
            SetFinishingTrigger(triggerNames);
            if (HasNode("FinishTriggerCondition"))
            {
                SetFinishTriggerCondition(GetStringArray("FinishTriggerCondition", null));
            }
            else
            {
                SetFinishTriggerCondition(null);
            }
        }

        if (HasNode("FocusWidget"))
        {
            m_vFocusValueSource = GetStringArray("FocusWidget", null);
        }


        // Both times are always overwritten, whether or not their nodes exist; the helper turns
        // the raw string into a number.
        float fAutoFinishTime = 0;
        string sAutoFinish = GetString("AutoFinish", null);
        fAutoFinishTime = TutorialHelper.ConvertValueFloat(sAutoFinish);
        SetAutoFinish(fAutoFinishTime);

        float fAutoCancelTime = 0;
        string sAutoCancel = GetString("AutoCancel", null);
        fAutoCancelTime = TutorialHelper.ConvertValueFloat(sAutoCancel);
        SetAutoCancel(fAutoCancelTime);

        if (HasNode("ArrowTarget"))
        {
            // The arrow setting is built with no target; SetArrowsVisible resolves the target from
            // this expression each time the arrows are shown.
            m_sArrowTargetEval = GetString("ArrowTarget", null).Trim();

            var pSetting = new TutorialArrowSetting(null, TutorialArrow.ARROW_POSITION.TOP, null);
            pSetting.m_vOffset = GetVector3("ArrowTargetOffset", Vector3.zero);
            if (HasNode("ArrowTargetFrameRate"))
            {
                pSetting.m_iFrameRate = GetInt("ArrowTargetFrameRate", 0);
            }
            if (HasNode("ArrowTargetFrameStart"))
            {
                pSetting.m_iFrameStart = GetInt("ArrowTargetFrameStart", 0);
            }

            // Replaces any arrow settings that were set before.
            m_vArrowSettings = new TutorialArrowSetting[] { pSetting };
        }

        if (HasNode("FocusWidgetWithPanel"))
        {
            m_bFocusCheckPanel = true;
        }

        // Both commands are re-read on every call, so a node without them clears the previous
        // commands.
        m_sCommandOnFinish = GetString("CommandOnFinish", null);
        m_sCommandOnStart = GetString("CommandOnStart", null);
    }
}

/// <summary>
/// Static index of tutorial steps grouped by name; the protected constructor on an abstract class
/// keeps it from being created.
/// </summary>
public abstract class TutorialSettingsFactory
{
    protected static Dictionary<string, TutorialSettings[]> m_dTutorialSettings;
    protected static string[] m_vTutorialGroup;

    protected TutorialSettingsFactory() { } // Seal the class

    /// <summary>
    /// Groups steps under the group name taken from each step's name. Groups keep the order in
    /// which they first appear, and steps keep their input order inside a group. For example, steps
    /// named "Shop 1", "Map 1", "Shop 2" would give the groups [Shop, Map] with Shop holding two
    /// steps. Each call replaces the whole index.
    /// </summary>
    public static void SetTutorias(TutorialSettings[] vAll)
    {
        Dictionary<string, List<TutorialSettings>> dTemp = new Dictionary<string, List<TutorialSettings>>();
        List<string> vGroup = new List<string>();
        for (int i = 0; i < vAll.Length; i++)
        {
            TutorialSettings pSettings = vAll[i];

            string sGroupName = GetTutorialGroupName(pSettings);
            List<TutorialSettings> vGroupList;
            if (!dTemp.TryGetValue(sGroupName, out vGroupList))
            {
                vGroupList = new List<TutorialSettings>();
                dTemp[sGroupName] = vGroupList;
                vGroup.Add(sGroupName);
            }
            vGroupList.Add(pSettings);
        }
        // Both static fields are rebuilt together so the group list and the dictionary always hold
        // the same keys.
        m_vTutorialGroup = vGroup.ToArray();

        m_dTutorialSettings = new Dictionary<string, TutorialSettings[]>();
        for(int i = 0; i < m_vTutorialGroup.Length; i++)
        {
            string sGroupName = m_vTutorialGroup[i];
            TutorialSettings[] vGroupTutorias = dTemp[sGroupName].ToArray();
            m_dTutorialSettings[sGroupName] = vGroupTutorias;
        }
    }

    public static string[] GetTutorialGroupAll()
    {
        return m_vTutorialGroup;
    }

    /// <summary>
    /// Returns false until SetTutorias has run.
    /// </summary>
    public static bool IsTutorialGroupDefined(string sGroupName)
    {
        bool bDefined = false;

        if(m_vTutorialGroup != null)
        {
            for(int i = 0; i < m_vTutorialGroup.Length; i++)
            {
                if(m_vTutorialGroup[i] == sGroupName)
                {
                    bDefined = true;
                    break;
                }
            }
        }

        return bDefined;
    }

    /// <summary>
    /// Returns null for an unknown group; the dictionary only exists after SetTutorias has run.
    /// </summary>
    public static TutorialSettings[] GetTutorialByGroupName(string sName)
    {
        TutorialSettings[] vTemp;
        m_dTutorialSettings.TryGetValue(sName, out vTemp);
        return vTemp;
    }

    public static string GetTutorialGroupName(TutorialSettings pSetting)
    {
        if (pSetting != null)
        {
            return GetTutorialGroupName(pSetting.m_sName);
        }
        return null;
    }
    public static string GetTutorialGroupName(string sName)
    {
        return RenrenorGeneralUtility.GetFirstWord(sName);
    }
}
