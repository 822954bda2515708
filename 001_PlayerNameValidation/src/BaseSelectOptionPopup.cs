/*
 * Base for popups that list selectable options in a pooled, scrollable grid with a confirm button.
 * On wake it builds the options through the overridable InitOptions. When a scroll view is
 * assigned, that build is deferred through the scheduler so the scroll panel's depth can be set
 * first. Subclasses fill in InitOptions and ConfirmSelection, and the confirm button reaches
 * ConfirmSelection through OnClickConfirm.
 */
using UnityEngine;

public abstract class BaseSelectOptionPopup : GameBasePopup
{

    //----------------------------------------------
    // Fields
    //----------------------------------------------
    [Header("BaseSelectOptionPopup")]
    [SerializeField] protected Solmevio.Spawnpool.SpawnPool m_poolOptions;
    [SerializeField] protected UIScrollView m_scrollOptions;
    [SerializeField] protected UIGrid m_gridOptions;
    [SerializeField] protected UIButton m_buttonConfirm;


    protected override void Awake()
    {
        base.Awake();

        if (m_poolOptions != null && m_poolOptions.GetPrefab() != null)
        {
            // Suffixes the pool name with the prefab's instance ID, so pools whose GameObjects
            // share a name but hold different prefabs get distinct names; a pool named Options
            // whose prefab ID is 5120 becomes Options5120.
            m_poolOptions.m_PoolName = m_poolOptions.name + m_poolOptions.GetPrefab().GetInstanceID();
        }
    }
    
    protected override void OnWake()
    {
        base.OnWake();

        if(m_scrollOptions != null)
        {
            Solmevio.Utils.Scheduler.Execute(() =>
            {
                // The scroll panel sits one depth above the popup's panel so the options draw over
                // the popup's own widgets; a popup panel at depth 10 puts the scroll panel at 11.
                m_scrollOptions.panel.depth = GetPanel().depth + 1;
                InitOptions();
            });
        }
        else
        {
            InitOptions();
        }
    }

    protected override void AfterWake()
    {
        base.AfterWake();
    }

    protected override void OnClose()
    {
        base.OnClose();
    }

    protected override void OnSleep()
    {
        base.OnSleep();
    }

    public virtual void InitOptions()
    {

    }

    //----------------------------------------------
    // EVENTS
    //----------------------------------------------
    public void OnClickConfirm()
    {
        ConfirmSelection();
    }

    public void SnapToOptionView(Transform tOptionView, bool bImmediate = false)
    {
        if(tOptionView == null)
        {
            return;
        }

        // Centering needs a UICenterOnChild on the grid; without one this method does nothing.
        UICenterOnChild pCenterOnChild = m_gridOptions.GetComponent<UICenterOnChild>();
        if(pCenterOnChild != null && tOptionView != null)
        {
            if(bImmediate)
            {
                // For an immediate snap, springStrength is raised to float.MaxValue for this one
                // CenterOn call and then restored, so the view jumps straight to the option while
                // later snaps still animate at the configured strength.
                float fSpringStrength = pCenterOnChild.springStrength;
                pCenterOnChild.springStrength = float.MaxValue;
                pCenterOnChild.CenterOn(tOptionView);
                pCenterOnChild.springStrength = fSpringStrength;
            }
            else
            {
                pCenterOnChild.CenterOn(tOptionView);
            }
        }
    }

    public virtual void ConfirmSelection()
    {
        
    }

    public void SetButtonConfirmEnabled(bool bEnabled)
    {
        if(m_buttonConfirm != null)
        {
            m_buttonConfirm.isEnabled = bEnabled;
        }
    }
}
