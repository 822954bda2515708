/*
 * Displays one mission with title, description, icon, first reward, progress bar and one of three
 * states: collected, collectable or not completed. SetMission fills the widgets and Refresh
 * repeats it with the stored mission. Triggers for completion, partial completion and collection
 * refresh the view when they carry this mission. The collect button calls DoCollect on it.
 */
using UnityEngine;
using Solmevio.RewardCenter;
using Solmevio.Utils;
using Solmevio.Localization;
using Solmevio.Trigger;

public class UIViewMission : AutoReferenceMonoBehaviour
{
    [Tooltip("active: shows all mission info; deactive: shows data for 'null' mission")]
    [SerializeField]
    [Header("Contents")]
    protected UIRenrenorToggledObjects m_pToggleAvailable;

    [Header("States")]
    [Tooltip("Toggle for 'collected' state with a ✔ ")]
    [SerializeField]
    protected Transform m_tCollected;

    [SerializeField]
    [Tooltip("Toggle for 'Collectable' state with 1 collect button")]
    protected Transform m_tCollectable;

    [SerializeField]
    [Tooltip("Toggle for 'In Progress' state with a ☓ ")]
    protected Transform m_tNotCompleted;

    [Header("Widgets")]
    [SerializeField]
    protected UIRenrenorLabel m_labelTitle;

    [SerializeField]
    protected UIRenrenorLabel m_labelDescription;

    [SerializeField]
    protected UIViewGameRewardDataItem m_pViewRewardDataItem;

    [SerializeField]
    protected UIRenrenorSprite m_spriteIcon;

    [SerializeField]
    protected UIProgressBar m_barProgress;

    protected RenrenorContentSwitch m_pContentSwitch;
    protected Mission m_pMission;

    /// <summary>
    /// All three triggers route to OnChangeMissionData, which ignores missions other than the shown
    /// one.
    /// </summary>
    protected void OnEnable()
    {
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnMissionCompleted, OnChangeMissionData);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPartialMissionCompleted, OnChangeMissionData);
        RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnMissionCollected, OnChangeMissionData);
    }

    /// <summary>
    /// Stops running tweens, then resets the widget alpha to 1 so a tween stopped part way does not
    /// leave the view at a lower alpha when it is shown again.
    /// </summary>
    protected void OnDisable()
    {
        RenrenorNGUITools.StopTweenAll(gameObject);
        RenrenorTriggerManager.RemoveEvent(this);

        UIWidget pWidget = GetComponent<UIWidget>();

        if (pWidget != null)
        {
            pWidget.alpha = 1;
        }
    }

    public void Refresh()
    {
        SetMission(m_pMission);
    }

    /// <summary>
    /// A null mission only switches m_pToggleAvailable off; other widgets keep earlier values. A
    /// collected reward takes priority over Completed, so a completed and collected mission shows
    /// m_tCollected.
    /// </summary>
    public void SetMission(Mission pMission)
    {
        m_pMission = pMission;
        bool bAvailable = pMission != null ? true : false;

        if (pMission != null)
        {
            if (m_labelTitle != null)
            {
                m_labelTitle.text = pMission.LocalizedTitle;
            }

            if (m_labelDescription != null)
            {
                m_labelDescription.text = pMission.LocalizedDescription;
            }

            if (pMission.WasRewardCollected())
            {
                GetContentSwitch().SetEnabled(m_tCollected);
            }
            else if (pMission.Completed)
            {
                GetContentSwitch().SetEnabled(m_tCollectable, false);
            }
            else
            {
                GetContentSwitch().SetEnabled(m_tNotCompleted, false);
            }

            if (m_spriteIcon != null)
            {
                m_spriteIcon.spriteName = pMission.Icon;
            }

            if (m_pViewRewardDataItem != null)
            {
                // A first reward that is not a GameRewardDataItem arrives as null, and the item
                // view then only stores null.
                m_pViewRewardDataItem.SetRewardDataItem(pMission.GetFirstRewardDataItem() as GameRewardDataItem);
            }

            if (m_barProgress != null)
            {
                m_barProgress.value = pMission.Percentage;
            }
        }

        if (m_pToggleAvailable != null)
        {
            m_pToggleAvailable.SetToggle(bAvailable);
        }
    }

    public Mission GetMission()
    {
        return m_pMission;
    }

    /// <summary>
    /// Built on first use, with tweens played by default when switching states.
    /// </summary>
    public RenrenorContentSwitch GetContentSwitch()
    {
        if (m_pContentSwitch == null)
        {
            m_pContentSwitch = new RenrenorContentSwitch();
            m_pContentSwitch.Add(m_tCollected);
            m_pContentSwitch.Add(m_tCollectable);
            m_pContentSwitch.Add(m_tNotCompleted);
            m_pContentSwitch.SetDefaultPlayTween(true);
        }

        return m_pContentSwitch;
    }

    /// <summary>
    /// Refreshes only when the event carries the same Mission instance as the one shown.
    /// </summary>
    protected void OnChangeMissionData(RenrenorTriggerEvent pEvent)
    {
        Mission pMission = pEvent.GetParam<Mission>();

        if (pMission == m_pMission)
        {
            Refresh();
        }
    }

    public void OnClickCollect()
    {
        if (m_pMission != null)
        {
            m_pMission.DoCollect();
        }
    }
}
