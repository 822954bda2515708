/*
 * Lets the player pick a country from a searchable list of pooled country views, then stores the
 * choice in the player's profile. The list is built once per popup instance, in a coroutine behind
 * a loading display, the first time AfterWake runs; later openings only clear the search filter.
 * The current choice lives in m_iCountryId, which SetSelectedCountry keeps in step with the
 * highlighted view and the confirm button. Clicks, FilterCountry and ConfirmSelection all go
 * through that value. When the profile has no country yet, the default comes from the system
 * language, and the close button shows a message instead of closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Stores;

using Solmevio.Localization;
using Solmevio.Trigger;
using Solmevio.Utils;
using Solmevio.Patterns;
using CustomLoading;

public class SelectCountryPopup : BaseSelectOptionPopup
{
    // Const
    // ================================

    private const string LOCK_KEY = "SelectCountryPopup";

	// Inspector Variables
	// ================================


    [Header("SelectCountryPopup")]
    [SerializeField]
    protected UIRenrenorSpriteScrollForeground m_spriteScrollForeground;

    /// <summary>
    /// Search field. OnWake sets its placeholder to the localized SEARCH text, and ResetFilter
    /// empties its value.
    /// </summary>
    [SerializeField]
    protected UIInput m_inputCountryName;

    /// <summary>
    /// Shown only while a filter matches nothing. FilterCountry rewrites its text on every call
    /// with the searched name.
    /// </summary>
    [SerializeField]
    protected UILabel m_labelNoResults;

    // Member Variables
    // ================================

    // Selected CountryId
    protected int m_iCountryId;
    
    // Options
    protected List<UIViewCountryData> m_lCountryViews;

	// Member Methods - MonoBehaviour
    // ================================
    
    // Native Callbacks
    // --------------------------------

    protected override void OnWake()
    {
        base.OnWake();


        // Each opening starts with the no-results label and the list hidden and the foreground
        // shown, so the list stays covered until AfterWake reactivates it and the foreground fades
        // out.
        if (m_labelNoResults != null)
        {
            m_labelNoResults.gameObject.SetActive(false);
        }

        if (m_scrollOptions != null)
        {
            m_scrollOptions.gameObject.SetActive(false);
        }

        if (m_spriteScrollForeground != null)
        {
            m_spriteScrollForeground.SetVisible(true, false);
        }

        if (m_inputCountryName != null)
        {
            m_inputCountryName.defaultText = Lokaki.GetText("SEARCH");
        }
    }

    protected override void AfterWake()
    {
        base.AfterWake();

        if (m_scrollOptions != null)
        {
            m_scrollOptions.gameObject.SetActive(true);
        }

        // Initialize Options if not yet
        if (!IsListInitialized())
        {
            // First opening: the views are built in a coroutine, and the foreground fades out only
            // when that coroutine ends.
            _InitOptions();
        }
        else
        {
            // Later openings reuse the existing views. Clearing the filter re-runs FilterCountry
            // with an empty name, which reshows views and reselects from its results.
            ResetFilter();

            // Animate Transition
            AnimateFadeoutForeground();
        }
    }

    protected override void OnSleep()
    {
        base.OnSleep();

        // Re-enables confirm on sleep, because SetSelectedCountry disables it for any id of zero
        // or below.
        SetButtonConfirmEnabled(true);
    }

    // Virtuals
    // --------------------------------

    protected override void DoHideAnimation()
    {
        // The base hide runs inside a coroutine. StartCoroutine executes it on the first step,
        // before the yield break.
        StartCoroutine(_DoHideAnimation());
    }

    protected override void OnClickCloseButton()
    {
        int iCountryId = -1;
        if (PlayerDataManager.GetData() != null)
        {
            iCountryId = PlayerDataManager.Data.ProfileData.CountryId;
        }

        // With no stored country (zero, negative, or -1 when there is no player data), only a
        // message popup is spawned and the base close is not called, so the popup stays open.
        if (iCountryId <= 0)
        {
            GenericPopup.SpawnConfirm(Lokaki.GetText("EXIT REGION SELECTION"),
                    Lokaki.GetText("ARE_YOU_SURE_EXIT_PLAYER_DATA_COLLECTION"), null);
        }
        else
        {
            base.OnClickCloseButton();
        }
    }

	// Member Methods - Transition
    // ================================

    // Animate/Change View

    protected IEnumerator _DoHideAnimation()
    {
        base.DoHideAnimation();

        yield break;
    }

    // Member Methods - Options
    // ================================

    // Options - Virtuals

    public override void InitOptions()
    {
        base.InitOptions();
    }

    // Actual Functions

    protected void _InitOptions()
    {
        StartCoroutine(_InitOptionsCoroutine());
    }

    protected IEnumerator _InitOptionsCoroutine()
    {
        // LOCK_KEY pairs this ShowLoading with the CloseLoading at the end. The first yield lets a
        // frame pass with loading shown before the views are spawned, and the second lets another
        // frame pass before the snap to the default country.
        Loading.ShowLoading(LOCK_KEY, null);

        // Prepare for Loading
        yield return null;

        // Initialize Options
        InitCountryOptions();
        yield return null;

        // Snap to Current Country
        SetSelectedCountry(GetPlayerDefaultCountryId(), true);

        // Animate Transition
        AnimateFadeoutForeground();

        // Done
        Loading.CloseLoading(LOCK_KEY);
    }

    public void InitCountryOptions()
    {
        // Check if the list was already initialized
        if (IsListInitialized())
        {
            // Building happens at most once. SetCountryOptions repeats this check itself.
            return;
        }

        CountryData[] vCountryData = GameDataReaderUtility.GetCountryDataAll();

        // Set Data
        SetCountryOptions(vCountryData);
    }

    public void SetCountryOptions(CountryData[] vCountryData)
    {
        // Sanity Checks
        if (m_poolOptions == null)
        {
            return;
        }

        if (m_scrollOptions == null)
        {
            return;
        }

        if (m_gridOptions == null)
        {
            return;
        }

        // Once m_lCountryViews exists the list is never rebuilt, even when called with different
        // data.
        if (m_lCountryViews != null) // Item already initialized
        {
            return;
        }

        // Setting Options
        m_lCountryViews = new List<UIViewCountryData>(vCountryData.Length);
        // Views that fail to spawn are skipped, so the list can hold fewer entries than
        // vCountryData. Each kept view starts unselected and is reparented under the grid so
        // Reposition lays it out.
        for (int i = 0; i < vCountryData.Length; ++i)
        {
            UIViewCountryData pView = m_poolOptions.Spawn<UIViewCountryData>();
            if (pView != null)
            {
                // Set Data
                pView.SetData(vCountryData[i]);
                
                // Set Selected Display
                pView.SetSelected(false);

                // Cache for Single Selection
                m_lCountryViews.Add(pView);
                
                // Link To Parent for UIGrid Repositioning
                RenrenorNGUITools.Reparent(m_gridOptions.transform, pView.transform);
            }
        }

        // Re-position Items
        m_gridOptions.Reposition();
    }

    public void SetSelectedCountry(int iNewCountry, bool? bImmediateEasing = null)
    {
        // With no explicit choice, the snap is immediate while the popup is closed and eased while
        // it is open. Clicks therefore animate, while the init coroutine and FilterCountry pass
        // true explicitly.
        if (bImmediateEasing == null) // Use default
        {
            // Set if closed
            if (IsOpen())
            {
                bImmediateEasing = false;
            }
            else
            {
                bImmediateEasing = true;
            }
        }

        if (m_lCountryViews != null)
        {
            UIViewCountryData pCountryViewToDeselect = null;
            UIViewCountryData pCountryViewToSelect = null;
            // A single pass finds the view for the new id and the view currently highlighted
            // (matched by m_iCountryId), and stops early once both are found.
            for (int i = 0; i < m_lCountryViews.Count; ++i)
            {
                UIViewCountryData pView = m_lCountryViews[i];
                if (pView != null)
                {
                    int iCountryId = pView.GetCountryData().Id;
                    if (iCountryId == iNewCountry)
                    {
                        pCountryViewToSelect = pView;
                    }

                    if (iCountryId == m_iCountryId)
                    {
                        pCountryViewToDeselect = pView;
                    }
                }

                if (pCountryViewToSelect != null && pCountryViewToDeselect != null)
                {
                    break;
                }
            }

            // Deselect runs before select, so when the new id equals the current one the same view
            // ends up selected. An id with no view, such as -1 from an empty filter, only clears
            // the old highlight.
            if (pCountryViewToDeselect != null)
            {
                pCountryViewToDeselect.SetSelected(false);
            }

            if (pCountryViewToSelect != null)
            {
                pCountryViewToSelect.SetSelected(true);

                SnapToOptionView(pCountryViewToSelect.transform, bImmediateEasing.Value);
            }
        }

        // The id is stored even when no view matches or the list is not built yet. Any id of zero
        // or below disables confirm.
        m_iCountryId = iNewCountry;
        
        // Update Confirm Button Display
        if(m_iCountryId <= 0)
        {
            SetButtonConfirmEnabled(false);
        }
        else
        {
            SetButtonConfirmEnabled(true);
        }
    }

    // Member Methods - Foreground Effect
    // ================================

    protected void AnimateFadeoutForeground()
    {
        if (m_spriteScrollForeground != null)
        {
            m_spriteScrollForeground.SetVisible(false, true);
        }
    }
   
    public void OnClickCountryOption(UIViewCountryData pCountryDataView)
    {
        if (pCountryDataView != null)
        {
            int iCountryId = pCountryDataView.GetCountryData().Id;

            SetSelectedCountry(iCountryId);
        }
    }

	// Member Methods - Filter
    // ================================
    
    public void OnSubmitInput(string sText)
    {
        FilterCountry(sText);
    }

    public void ResetFilter()
    {
        if (m_inputCountryName != null)
        {
            m_inputCountryName.value = string.Empty;
        }

        FilterCountry(string.Empty);
    }

    public void FilterCountry(string sName)
    {
        if (!IsListInitialized())
        {
			return;
        }
        
        // GameUtility.FilterPlayerName picks the matching views. Every view is then hidden, and
        // only the returned ones are shown again.
        UIViewCountryData[] vFilteredResults = GameUtility.FilterPlayerName(m_lCountryViews, sName);

        // Hide all options
        for (int i = 0; i < m_lCountryViews.Count; ++i)
        {
            m_lCountryViews[i].gameObject.SetActive(false);
        }

        // Select First
        int iCountryId = -1;
        // After filtering, the selection is the player's default country if it is among the
        // results, otherwise the first non-null result, otherwise -1. E.g. default Italy with
        // results [France, Italy] selects Italy; results [France, Finland] select France; no
        // results select -1, which disables confirm.
        bool bResetToCurrent = false;
        int iCurrentCountryId = GetPlayerDefaultCountryId();
        for (int i = 0; i < vFilteredResults.Length; ++i)
        {
            UIViewCountryData pView = vFilteredResults[i];
            if (pView != null)
            {
                int iViewId = pView.GetCountryData().Id;

                if (iCountryId == -1)
                {
                    iCountryId = pView.GetCountryData().Id;
                }

                if (iViewId == iCurrentCountryId)
                {
                    bResetToCurrent = true;
                }

                // Show Option
                vFilteredResults[i].gameObject.SetActive(true);
            }
        }

        m_gridOptions.Reposition();

        if (bResetToCurrent)
        {
            iCountryId = iCurrentCountryId;
        }

        SetSelectedCountry(iCountryId, true);

        // Empty Results
        bool bNoResults = false;
        if (vFilteredResults.Length == 0)
        {
            bNoResults = true;
        }

        if (m_labelNoResults != null)
        {
            // The message is rebuilt with the search text on every filter but made visible only
            // when nothing matched.
            m_labelNoResults.text = Lokaki.GetText("NO_RESULT_FOUND_FOR").Replace("<Name>", sName);
            m_labelNoResults.gameObject.SetActive(bNoResults);
        }
    }

    // Member Methods - Confirmation
    // ================================
    
    public override void ConfirmSelection()
    {
        // Call Base Functionality
        base.ConfirmSelection();
        
        // Check Selected Country
        int iCountryId = -1;
        if (PlayerDataManager.GetData() != null)
        {
            iCountryId = PlayerDataManager.Data.ProfileData.CountryId;
        }

        // Compares against the stored profile country (-1 without player data), not the
        // language-derived default. An unchanged country just closes.
        if (iCountryId != m_iCountryId)
        {
            // Change Confirmed
            OnChangeConfirmed();
        }
        else
        {
            Close();
        }
    }

    protected void OnChangeConfirmed()
    {
        // Trigger Event about country change
        CountryData pOldCountry = GameDataReaderUtility.GetCountryData(GetPlayerDefaultCountryId());
        // The old country given to OnCountryChanged comes from the default id, so for a profile
        // without a country it is the one derived from the system language. The event fires before
        // the profile is updated.
        CountryData pNewCountry = GameDataReaderUtility.GetCountryData(m_iCountryId);
        RenrenorTriggerManager.TriggerEvent((System.Enum)GAME_TRIGGER.OnCountryChanged, pOldCountry, pNewCountry);
        
        // Set Data to Memory
        if (PlayerDataManager.GetData() != null)
        {
            PlayerDataManager.Data.ProfileData.CountryId = m_iCountryId;
        }

        // Show Popup
        string sDescript = Lokaki.GetText("REGION_SET").Replace("<Name>", Lokaki.GetText(pNewCountry.NameLokakiId));
        GenericPopup pGenericPopup = GenericPopup.SpawnConfirm(Lokaki.GetText("SUCCESS"),
            sDescript, null);


        // Closing
        try
        {
            // A failing save is caught and only logged, so the reload event and the closing below
            // still happen.
            PlayerDataManager.GetInstance().SavePlayerProgress();
        }
        catch(System.Exception e)
        {
            Debug.Log("fudeu" + e.Data);
        }

        RenrenorTriggerManager.TriggerEvent((System.Enum)GAME_TRIGGER.OnPlayerDataReloaded, true);

        // Closing waits until the success popup is dismissed. If no popup was spawned, it closes
        // at once.
        if (pGenericPopup == null) // No popup, close immediatly
        {
            Close();
        }
        else // Close once the popup is dismissed
        {
            pGenericPopup.SetOnCloseDelegate(() =>
            {
                // Close
                Close();
            });
        }
    }

    // Member Methods - Helper
    // ================================

    protected int GetPlayerDefaultCountryId()
    {
        int iCountryId = 0;
        if (PlayerDataManager.GetData() != null)
        {
            iCountryId = PlayerDataManager.Data.ProfileData.CountryId;
        }

        // A missing or unset profile country falls back to the system language; e.g. French gives
        // FRANCE, and a language not in the switch gives 0.
        if (iCountryId <= 0)
        {
            iCountryId = GetCountryBasedOnLanguage(Lokaki.GetSystemLanguage());
        }

        return iCountryId;
    }

    // Options - Validation

    public bool IsListInitialized()
    {
        // True as soon as the list object exists, even if no view was spawned.
        if (m_lCountryViews == null)
        {
            return false;
        }

        return true;
    }

    // Member Methods - Static
    // ================================ 
    
    public static int GetCountryBasedOnLanguage(Lokaki.LANGUAGES eLanguage)
    {
        int iCountryId = 0;

        // Matches on the enum's name text. English maps to UNSTATED, and any unlisted language
        // leaves 0, which SetSelectedCountry treats as no selection by disabling confirm.
        switch(eLanguage.ToString())
        {
            case "English":     iCountryId = (int)CountryType.UNSTATED;  break;
            case "Chinese":     iCountryId = (int)CountryType.CHINA;     break;
            case "Japanese":    iCountryId = (int)CountryType.JAPAN;     break;
            case "Korean":      iCountryId = (int)CountryType.KOREA;     break;
            case "French":      iCountryId = (int)CountryType.FRANCE;    break;
            case "Italian":     iCountryId = (int)CountryType.ITALY;     break;
            case "German":      iCountryId = (int)CountryType.GERMANY;   break;
            case "Russian":     iCountryId = (int)CountryType.RUSSIA;    break;
            case "Spanish":     iCountryId = (int)CountryType.SPAIN;     break;
            case "Portuguese":  iCountryId = (int)CountryType.PORTUGAL;  break;
        }

        return iCountryId;
    }
}
