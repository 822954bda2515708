/*
 * Pooled, general-purpose message popup with a title, a description, and confirm and cancel
 * buttons. A static ManagedSpawnPool is built once from a Resources prefab, and Spawn and
 * SpawnForQueue take instances from it. ShowConfirm or ShowYesCancel fill the labels, store
 * per-button callbacks and open the popup. A button click records an INPUT_TYPE through OnClick
 * and closes the popup unless custom close is set. When the popup sleeps, OnSleep runs the
 * callback matching the recorded input, then the close callback, resets the popup's fields and
 * returns the object to the pool.
 */
using Solmevio.Localization;
using Solmevio.Spawnpool;
using UnityEngine;
using Solmevio.Utils;

public class GenericPopup : GameBasePopup
{
    /// <summary>
    /// Recorded by OnClick and read in OnSleep to pick which callback runs.
    /// </summary>
    public enum INPUT_TYPE
    {
        None,
        Closed,
        Confirmed,
        Canceled,
        ThirdOption
    }

    private const string RESOURCE_PATH = "Prefabs/Popup/GenericPopup";

    private static ManagedSpawnPool m_GenericPopupPool = null;
    /// <summary>
    /// Set on the first load attempt, so after a failed load the pool stays null and loading is not
    /// retried until Clear.
    /// </summary>
    private static bool m_bAlreadyLoaded = false;

    public static ManagedSpawnPool GetGenericPopupPool()
    {
        if(m_GenericPopupPool == null && m_bAlreadyLoaded == false)
        {
            m_bAlreadyLoaded = true;
            string sResourceFilePath = RESOURCE_PATH;

            // The prefab must carry a GenericPopup component; if the file or the component is
            // missing, an error is logged and null is returned.
            GameObject goPrefab = (GameObject)Resources.Load( sResourceFilePath, typeof( GameObject ) );
            if(goPrefab == null)
            {
                Debug.LogError( "Couldn't find \"" + sResourceFilePath + "\"! Make sure you have created that prefab correctly!" );
                return null;
            }

            if(goPrefab.GetComponent<GenericPopup>() == null)
            {
                Debug.LogError( "Couldn't find GenericPopup Component in this prefab!", goPrefab );
                return null;
            }

            // The pool is named after the prefab with a "Pool" suffix and is marked persistent.
            m_GenericPopupPool = SpawnPool.Create<ManagedSpawnPool>( goPrefab, goPrefab.name + "Pool", false, 0 );
            m_GenericPopupPool.m_Persistent = true;
        }

        return m_GenericPopupPool;
    }

    public static void Clear()
    {
        // Empties the pool and resets both static fields, so the next GetGenericPopupPool call
        // loads the prefab again.
        if(m_GenericPopupPool)
        {
            m_GenericPopupPool.Clear( false );
        }
        m_GenericPopupPool = null;
        m_bAlreadyLoaded = false;
    }

    public static GenericPopup Spawn()
    {
        GenericPopup pPopup = GetGenericPopupPool().Spawn<GenericPopup>();
        // Scale is reset because a pooled instance can come back at the 1.3 scale where
        // DoHideAnimationPattern1 leaves it.
        pPopup.transform.localScale = Vector3.one;

        return pPopup;
    }

    public static GenericPopup SpawnForQueue(UIPopupManager.DelegateCommand delegateOnCall, int? iPriority = null)
    {
        GenericPopup pPopup = Spawn();
        // When UIPopupManager reports that it is not free, the instance starts inactive before it
        // is queued.
        if(UIPopupManager.GetInstance().IsFreePopup() == false)
        {
            pPopup.gameObject.SetActive( false );
        }

        // Without a priority, the command is queued at priority 0.
        if(iPriority.HasValue)
        {
            pPopup.Queue(delegateOnCall, iPriority.Value );
        }
        else
        {
            pPopup.Queue( delegateOnCall, 0 );
        }

        return pPopup;
    }

    [SerializeField]
    [Header( "GenericPopup" )]
    protected UILabel m_labelTitle = null;

    [SerializeField]
    protected UILabel m_labelDescription = null;

    [SerializeField]
    protected UIRenrenorButton m_buttonConfirm = null;

    [SerializeField]
    protected UIRenrenorButton m_buttonCancel = null;

    [SerializeField]
    protected UIGrid m_gridButtons = null;

    [SerializeField]
    protected UIViewCurrency m_pCurrencyCost = null;

    protected System.Action         m_delOnClickClose;
    protected System.Action         m_delOnClickConfirm;
    protected System.Action         m_delOnClickCancel;
    protected System.Action         m_delOnClose;
    protected System.Action         m_delOnThirdOption = null;
    /// <summary>
    /// Null means GetShadowColor falls back to the base color.
    /// </summary>
    protected Color?                m_cShadowColor = null;

    /// <summary>
    /// When true, button clicks only record the input and call m_delOnClick, and the popup stays
    /// open.
    /// </summary>
    protected bool                  m_bCustomClose = false;
    protected System.Action<GenericPopup, INPUT_TYPE> m_delOnClick;

    protected bool                  m_bDidStart;
    protected object                m_Data = null;
    protected INPUT_TYPE            m_inputType = INPUT_TYPE.None;

    /// <summary>
    /// The panel view size captured at the first Awake.
    /// </summary>
    protected Vector3?              m_vDefaultSize = null;

    protected override void Awake()
    {
        base.Awake();

        // Captured only once, so a pooled instance keeps its first measured size.
        if(!m_vDefaultSize.HasValue)
        {
            m_vDefaultSize = (Vector3)GetPanel().GetViewSize();
        }

        if(m_buttonConfirm != null)
        {
            m_buttonConfirm.onClick.Add( new EventDelegate( OnClickConfirm ) );
        }

        if(m_buttonCancel != null)
        {
            m_buttonCancel.onClick.Add( new EventDelegate( OnClickCancel ) );
        }
    }

    protected override void Reset()
    {
        base.Reset();

        // Unity also calls Reset in the editor; the field reset below runs only in play mode.
        if(UnityEngine.Application.isPlaying == false) return;

        m_inputType = INPUT_TYPE.None;

        SetPosition( Vector3.zero );
        SetTitle( string.Empty );
        SetDescription( string.Empty );
        // Empty labels hide the buttons and clear their callbacks, and the no-argument delegate
        // setters clear the close callbacks.
        SetLabelConfirm( string.Empty );
        SetLabelCancel( string.Empty );
        SetCloseButtonVisible( true );
        SetClickCloseDelegate();
        SetOnCloseDelegate();
        SetData( null );

        m_bCustomClose = false;
        m_delOnClick = null;
    }

    protected override void DoShowAnimation()
    {
        if(m_gridButtons != null)
        {
            // The button grid is laid out through Scheduler.Execute, separately from the scale
            // animation that starts next.
            Scheduler.Execute( RepositionButton, null );
        }
        DoShowAnimationPattern1();
    }

    protected override void OnSleep()
    {
        // Only the callback for the recorded input runs, each at most once; for example, after
        // Cancel, m_inputType is Canceled, so m_delOnClickCancel runs, followed by m_delOnClose.
        if(m_inputType == INPUT_TYPE.Confirmed)
        {
            if(m_delOnClickConfirm != null)
            {
                m_delOnClickConfirm();
                m_delOnClickConfirm = null;
            }
        }
        else if(m_inputType == INPUT_TYPE.Canceled)
        {
            if(m_delOnClickCancel != null)
            {
                m_delOnClickCancel();
                m_delOnClickCancel = null;
            }
        }
        else if(m_inputType == INPUT_TYPE.ThirdOption)
        {
            if(m_delOnThirdOption != null)
            {
                m_delOnThirdOption();
                m_delOnThirdOption = null;
            }
        }

        if(m_delOnClose != null)
        {
            m_delOnClose();
            m_delOnClose = null;
        }

        // These steps run before base.OnSleep, so they come before any callback stored through
        // CloseAndDoSomething.
        base.OnSleep();

        // Modal state and shadow color are restored, fields are reset and the object is despawned,
        // so the next Spawn gets a fresh popup.
        m_bModal = true;
        m_cShadowColor = null;
        Reset();
        if(GetGenericPopupPool() != null)
        {
            GetGenericPopupPool().Despawn( this.gameObject );
        }
    }

    public override Color GetShadowColor()
    {
        if(m_cShadowColor.HasValue)
        {
            return m_cShadowColor.Value;
        }

        return base.GetShadowColor();
    }

    protected void OnClickConfirm()
    {
        // The input is recorded before Close so OnSleep can pick the confirm callback.
        OnClick( INPUT_TYPE.Confirmed );

        if(!m_bCustomClose)
        {
            Close();
        }
    }

    protected void OnClickCancel()
    {
        OnClick( INPUT_TYPE.Canceled );

        if(!m_bCustomClose)
        {
            Close();
        }
    }

    protected override void OnClickCloseButton()
    {
        // Records Closed before the base close, then runs the click-close callback once;
        // ReadyYesCancel points that callback at the cancel callback.
        OnClick( INPUT_TYPE.Closed );

        base.OnClickCloseButton();

        if(m_delOnClickClose != null)
        {
            m_delOnClickClose();
            m_delOnClickClose = null;
        }
    }

    protected void OnClickThirdOptionButton()
    {
        OnClick( INPUT_TYPE.ThirdOption );

        if(!m_bCustomClose)
        {
            Close();
        }

        if(m_delOnThirdOption != null)
        {
            m_delOnThirdOption();
            m_delOnThirdOption = null;
        }
    }

    public void SetSize( Vector3 vSize )
    {

    }
    
    public void AutoResize()
    {
       
    }
    protected bool _AutoResize()
    {
        return false;
    }

    protected void RepositionButton()
    {
        if(m_buttonConfirm != null)
        {
            UIWidget widget = m_buttonConfirm.GetComponent<UIWidget>();
            if(widget != null)
            {
                // Each grid cell is 1.1 times the confirm button's width; for example, a button
                // 200 wide gives cells 220 wide.
                m_gridButtons.cellWidth = widget.width * 1.1f;
            }
        }
        // m_gridButtons must be set; DoShowAnimation schedules this method only when it is.
        m_gridButtons.Reposition();
    }

    public void SetPosition( Vector3 vPos )
    {
        if(m_tContainer != null)
        {
            // Moves the m_tContainer widget inherited from GameBasePopup.
            m_tContainer.cachedTransform.localPosition = vPos;
        }
    }

    public void SetTitle( string sText )
    {
        if(m_labelTitle == null) return;

        // Only an empty string hides the title.
        if(sText == string.Empty)
        {
            m_labelTitle.gameObject.SetActive( false );
        }
        else
        {
            m_labelTitle.gameObject.SetActive( true );

            m_labelTitle.text = sText;
        }
    }

    public void SetDescription( string sText )
    {
        if(m_labelDescription == null) return;

        if(sText == string.Empty)
        {
            m_labelDescription.gameObject.SetActive( false );
        }
        else
        {
            m_labelDescription.gameObject.SetActive( true );

            m_labelDescription.text = sText;

            // Children are told to update their anchors, so widgets anchored to the description
            // follow its new size.
            this.BroadcastMessage( "UpdateAnchors" );
        }
    }

    public void SetConfirmCurrency( SHOP_ITEM_CURRENCY eCurrency, int iAmount )
    {
        if(m_pCurrencyCost != null)
        {
            // Hard currency, or the enum's default value, hides the confirm text and shows the
            // cost view; any other currency hides the cost view. Call this after SetLabelConfirm,
            // which shows the text label again and hides the cost view.
            if(eCurrency == SHOP_ITEM_CURRENCY.HARD_CURRENCY || eCurrency == default( SHOP_ITEM_CURRENCY ) )
            {
                if(m_buttonConfirm != null && m_buttonConfirm.m_pTextLabel != null)
                {
                    m_buttonConfirm.m_pTextLabel.gameObject.SetActive( false );
                }

                m_pCurrencyCost.gameObject.SetActive( true );
                m_pCurrencyCost.SetCurrencyType( eCurrency );
                m_pCurrencyCost.SetCurrencyValue( iAmount );
            }
            else
            {
                m_pCurrencyCost.gameObject.SetActive( false );
            }
        }
    }

    public void SetLabelConfirm( string sText, System.Action delConfirm = null )
    {
        if(m_buttonConfirm == null) return;

        // Null or empty text hides the button and drops its callback.
        if(string.IsNullOrEmpty( sText ))
        {
            m_buttonConfirm.gameObject.SetActive( false );
            m_delOnClickConfirm = null;
        }
        else
        {
            m_buttonConfirm.gameObject.SetActive( true );
            m_buttonConfirm.text = sText;

            if(m_buttonConfirm.m_pTextLabel != null)
            {
                m_buttonConfirm.m_pTextLabel.gameObject.SetActive( true );
            }

            m_delOnClickConfirm = delConfirm;

            if(m_pCurrencyCost != null)
            {
                m_pCurrencyCost.gameObject.SetActive( false );
            }
        }
    }

    public void SetLabelCancel( string sText, System.Action delCancel = null )
    {
        if(m_buttonCancel == null) return;

        // Same rules as SetLabelConfirm, without the currency cost view.
        if(string.IsNullOrEmpty( sText ))
        {
            m_buttonCancel.gameObject.SetActive( false );
            m_delOnClickCancel = null;
        }
        else
        {
            m_buttonCancel.gameObject.SetActive( true );
            m_buttonCancel.text = sText;

            m_delOnClickCancel = delCancel;
        }
    }

    public void SetClickCloseDelegate( System.Action delClose = null )
    {
        m_delOnClickClose = delClose;
    }

    public void SetOnCloseDelegate( System.Action delClose = null )
    {
        m_delOnClose = delClose;
    }

    public void SetData( object data )
    {
        m_Data = data;
    }

    public void SetShadowColor( Color cColor )
    {
        m_cShadowColor = cColor;
    }

    public INPUT_TYPE GetInputType()
    {
        return m_inputType;
    }

    public object GetData()
    {
        return m_Data;
    }

    public static GenericPopup SpawnConfirm( string sTitle, string sDescription, string sConfirm = null )
    {
        // The popup opens at once, with the cancel button hidden.
        GenericPopup pPopup = GenericPopup.Spawn();

        if(pPopup != null)
        {
            pPopup.ShowConfirm( sTitle, sDescription, sConfirm );
        }

        return pPopup;
    }

    public static GenericPopup SpawnYesCancel( string sTitle, string sDescription, string sConfirm = null, string sCancel = null, System.Action delConfirm = null, System.Action delCancel = null )
    {
        GenericPopup pPopup = GenericPopup.Spawn();

        if(pPopup != null)
        {
            pPopup.ShowYesCancel( sTitle, sDescription, sConfirm, sCancel, delConfirm, delCancel );
        }

        return pPopup;
    }

    public void ShowConfirm( string sTitle, string sDescription, string sConfirm = null )
    {
        SetTitle( sTitle );
        SetDescription( sDescription );

        if(string.IsNullOrEmpty( sConfirm ))
        {
            // Falls back to a localized default label when none is given.
            sConfirm = Lokaki.GetText( 32 );
        }

        SetLabelConfirm( sConfirm, null );
        SetLabelCancel( null, null );

        Open();
    }

    public void ShowYesCancel( string sTitle, string sDescription, string sConfirm = null, string sCancel = null, System.Action delConfirm = null, System.Action delCancel = null )
    {
        ReadyYesCancel( sTitle, sDescription, sConfirm, sCancel, delConfirm, delCancel );
        Open();
    }

    /// <summary>
    /// Fills the popup without opening it, so callers can adjust it before calling Open.
    /// </summary>
    public void ReadyYesCancel( string sTitle, string sDescription, string sConfirm, string sCancel, System.Action delConfirm, System.Action delCancel )
    {
        SetTitle( sTitle );
        SetDescription( sDescription );

        if(string.IsNullOrEmpty( sConfirm ))
        {
            sConfirm = Lokaki.GetText( 32 /* YES */ );
        }
        if(string.IsNullOrEmpty( sCancel ))
        {
            sCancel = Lokaki.GetText( 31 /* NO */ );
        }

        SetLabelConfirm( sConfirm, delConfirm );
        SetLabelCancel( sCancel, delCancel );

        // A given cancel callback also becomes the close-button callback, so the close button runs
        // it too.
        if(delCancel != null)
        {
            SetClickCloseDelegate( delCancel );
        }
    }
    
    public void SetCustomClose( bool bCustomClose, System.Action<GenericPopup, INPUT_TYPE> delOnClick = null )
    {
        // m_delOnClick is taken from delOnClick in both branches; only the flag decides whether
        // button clicks close the popup.
        if(bCustomClose)
        {
            m_bCustomClose = true;
            m_delOnClick = delOnClick;
        }
        else
        {
            m_bCustomClose = false;
            m_delOnClick = delOnClick;
        }
    }

    protected void OnClick( INPUT_TYPE eInputType )
    {
        // The input is recorded first, so a callback that reads GetInputType sees the new value.
        m_inputType = eInputType;

        if(m_delOnClick != null)
        {
            m_delOnClick( this, eInputType );
        }
    }
}
