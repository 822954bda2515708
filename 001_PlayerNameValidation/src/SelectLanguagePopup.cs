/*
 * Lets the player choose the game language from a pooled list of options and applies it after a
 * yes/no prompt. InitOptions builds the list from Lokaki's supported languages and highlights the
 * language in use. The list is built only the first time, because SetLanguageOptions will not
 * rebuild it. m_eLanguage tracks the highlighted choice. ConfirmSelection compares that choice
 * with the active language. On a change, OnChangeConfirmed applies and stores the language, fires
 * the change event, and closes before saving player progress.
 */
using UnityEngine;
using System.Collections.Generic;

using Solmevio.Localization;
using Solmevio.Trigger;
using Solmevio.Utils;

public class SelectLanguagePopup : BaseSelectOptionPopup
{
    // Member Variables
    // ================================
    
    // Language
    protected Lokaki.LANGUAGES m_eLanguage;

    // Options
    protected List<UIViewLanguageOption> m_lLanguageViews;
    
	// Member Methods - MonoBehaviour
    // ================================

    // Virtuals
    // --------------------------------
    
    public override void InitOptions()
    {
        base.InitOptions();

        // Initialize Option Arrays
        InitLanguageOptions();

        // Snap to Curent Language
        SetSelectedLanguage(Lokaki.GetUsingLanguage());
    }

    // Member Methods - Language
    // ================================

    public void InitLanguageOptions()
    {
        // Fetch Data
        Lokaki.LANGUAGES[] vLanguages = Lokaki.GetSupportedLanguages();

        // Set Data
        SetLanguageOptions(vLanguages);
    }

    public void SetLanguageOptions(Lokaki.LANGUAGES[] vLanguages)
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

        // Returns once views exist, so repeated InitOptions calls never duplicate the options.
        if (m_lLanguageViews != null) // Item already initialized
        {
            return;
        }

        // Setting Options
        m_lLanguageViews = new List<UIViewLanguageOption>(vLanguages.Length);
        // Failed spawns are skipped. Kept views start unselected and are reparented under the grid
        // so Reposition lays them out.
        for (int i = 0; i < vLanguages.Length; ++i)
        {
            UIViewLanguageOption pViewOption = m_poolOptions.Spawn<UIViewLanguageOption>();
            if (pViewOption != null)
            {
                // Set Data
                pViewOption.SetLanguageType(vLanguages[i]);
                
                // Set Selected Display
                pViewOption.SetSelected(false);

                // Cache for Single Selection
                m_lLanguageViews.Add(pViewOption);
                
                // Link To Parent for UIGrid Repositioning
                RenrenorNGUITools.Reparent(m_gridOptions.transform, pViewOption.transform);
            }
        }

        // Re-position Items
        m_gridOptions.Reposition();
    }

    public void SetSelectedLanguage(Lokaki.LANGUAGES eNewLanguage)
    {
        if (m_lLanguageViews != null)
        {
            UIViewLanguageOption pViewLanguageToDeselect = null;
            UIViewLanguageOption pViewLanguageToSelect = null;
            // A single pass finds the view for the new language and the view for the current
            // m_eLanguage. Before any selection, m_eLanguage holds the enum's default value.
            for (int i = 0; i < m_lLanguageViews.Count; ++i)
            {
                UIViewLanguageOption pViewOption = m_lLanguageViews[i];
                if (pViewOption != null)
                {
                    Lokaki.LANGUAGES eLanguage = pViewOption.GetLanguageType();
                    if (eLanguage == eNewLanguage)
                    {
                        pViewLanguageToSelect = pViewOption;
                    }

                    if (eLanguage == m_eLanguage)
                    {
                        pViewLanguageToDeselect = pViewOption;
                    }
                }

                if (pViewLanguageToSelect != null && pViewLanguageToDeselect != null)
                {
                    break;
                }
            }
            
            // Deselecting first keeps the view selected when the new language equals the current
            // one.
            if (pViewLanguageToDeselect != null)
            {
                pViewLanguageToDeselect.SetSelected(false);
            }

            if (pViewLanguageToSelect != null)
            {
                pViewLanguageToSelect.SetSelected(true);

                // Always snaps with easing, including the first selection made inside InitOptions.
                SnapToOptionView(pViewLanguageToSelect.transform, false);
            }
        }

        // Stored even when no option view matches.
        m_eLanguage = eNewLanguage;
    }

    public void OnClickLanguageOption(UIViewLanguageOption pLanguageOptionView)
    {
        if (pLanguageOptionView != null)
        {
            Lokaki.LANGUAGES eLanguage = pLanguageOptionView.GetLanguageType();

            SetSelectedLanguage(eLanguage);
        }
    }
    
    // Member Methods - Confirmation
    // ================================
    
    public override void ConfirmSelection()
    {
        // Call Base Functionality
        base.ConfirmSelection();

        // Check Selected Language
        Lokaki.LANGUAGES eOldLanguage = Lokaki.GetUsingLanguage();
        // Nothing is applied until the player answers yes, since OnChangeConfirmed is passed only
        // as the yes callback. An unchanged language just closes.
        if (eOldLanguage != m_eLanguage)
        {
            // Set Text
            string sMessage = Lokaki.GetText("SET_NEW_LANGUAGE").Replace("<Language>", Lokaki.GetEnumLokakiText(m_eLanguage));
            GenericPopup.SpawnYesCancel(Lokaki.GetText("CHANGE_LANGUAGE"), sMessage
                , Lokaki.GetText("YES"), Lokaki.GetText("NO"), OnChangeConfirmed);
        }
        else
        {
            Close();
        }
    }

    /// <summary>
    /// Applies the language, notifies listeners with its enum name, stores the language setting,
    /// then closes. Player progress is saved in the close callback, and only if a PlayerDataManager
    /// instance exists.
    /// </summary>
    protected void OnChangeConfirmed()
    {
        // Set Language
        Lokaki.SetCurrentLanguage(m_eLanguage);

        // Trigger Changing
        RenrenorTriggerManager.TriggerEvent((System.Enum)GAME_TRIGGER.OnLanguageChange, m_eLanguage.ToString());

        // Save
        GameSaverUtility.SetLanguage(m_eLanguage);

        // Close, then Save Progress
        CloseAndDoSomething(delegate 
        {
            // Save Progress
            if (PlayerDataManager.HasInstance())
            {
                PlayerDataManager.GetInstance().SavePlayerProgress();
            }
        });
    }
}
