/*
 * Info popup that shows a title and a description held in a UIInput inside a scroll view. Show
 * fetches the instance from UIPopupManager, fills both texts, sets whether the description parses
 * color markup and whether the right-hand drag area takes input, and then opens it. The stored
 * text is written back on each input change, and the input's collider is turned off when the popup
 * sleeps.
 */
using UnityEngine;
using Solmevio.Localization;
using Solmevio.Utils;

public class GameInfoPopup : GameBasePopup
{
    [SerializeField]
    [Header( "GameInfoPopup" )]
    protected UIRenrenorLabel m_labelTitle = null;

    [SerializeField]
    protected UIInput m_inputDescription = null;

    [SerializeField]
    protected UIScrollView m_scrollContent = null;

    [SerializeField]
    protected UIDragScrollView m_pScrollDragViewRight = null;

    protected string m_sText;

    protected override void OnWake()
    {
        base.OnWake();

        if(m_scrollContent != null)
        {
            // Returns the scroll view to its start each time the popup wakes.
            m_scrollContent.ResetPosition();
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

        SetSelectionEnabled( false );
    }

    public void OnInputChange()
    {
        // Writes the last text given to SetDescription back into the input, so typed edits are
        // replaced.
        SetDescription( m_sText );
    }

    public void SetTitle( string sText )
    {
        if(m_labelTitle != null)
        {
            // The title is applied through Scheduler.Execute, and the collider is resized after
            // the new text is set.
            Scheduler.Execute( () =>
            {
                m_labelTitle.text = sText;
                m_labelTitle.ResizeCollider();
            }, null );
        }
    }

    public void SetDescription( string sText )
    {
        m_sText = sText;
        if(m_inputDescription != null)
        {
            m_inputDescription.value = sText;
            // Setting defaultText as well keeps the same text shown when the input value is empty.
            m_inputDescription.defaultText = sText;
        }
    }

    public void SetSelectionEnabled( bool bEnabled )
    {
        if(m_inputDescription != null )
        {
            Collider col = m_inputDescription.GetComponent<Collider>();
            if(col != null)
            {
                col.enabled = bEnabled;

                // The collider is resized only when enabled, to fit the input widget's current
                // size.
                if(bEnabled)
                {
                    m_inputDescription.GetComponent<UIWidget>().ResizeCollider();
                }
            }
        }
    }

    public static GameInfoPopup Show( string sTitle, string sDescription, bool bIgnoreColorFormat )
    {
        GameInfoPopup pPopup = null;

        pPopup = UIPopupManager.GetPopup<GameInfoPopup>();

        if(pPopup != null)
        {
            pPopup.SetTitle( sTitle );
            pPopup.SetDescription( sDescription );

            // With bIgnoreColorFormat true, markup is shown as plain text and the right drag
            // collider is on; with false, markup is parsed and that collider is off.
            if(pPopup.m_inputDescription != null)
            {
                UILabel label = pPopup.m_inputDescription.label;
                if(label != null)
                {
                    label.supportEncoding = !bIgnoreColorFormat;
                }
            }

            if(pPopup.m_pScrollDragViewRight != null)
            {
                Collider scrollCol = pPopup.m_pScrollDragViewRight.GetComponent<Collider>();
                if(scrollCol != null)
                {
                    scrollCol.enabled = bIgnoreColorFormat;
                }
            }

            pPopup.Open();
        }

        // Null when the manager returns no popup.
        return pPopup;
    }

    public static GameInfoPopup Show( string sTitle, string sDescription )
    {
        // Color markup is parsed by default.
        return Show(sTitle, sDescription, false);
    }
}
