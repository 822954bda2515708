/*
 * Renames the player. The input is prefilled from the Profile singleton and each edit is validated
 * live. Confirming runs the same validation again, then shows a yes/no prompt before the actual
 * rename. The change-available toggle follows Profile.MayRename, and the description shows the
 * server-defined rename cooldown. SetForceRename hides the close button, and OnSleep undoes it so
 * the next opening starts normal. After a confirmed rename the profile is saved, OnPlayerRename
 * fires with the new and old names, and the popup closes once the success message is dismissed.
 */
using UnityEngine;

using Solmevio.Localization;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.Utils;

using PlayerNameValidation;
using Stores;

public class SelectNamePopup : GameBasePopup
{
	// Inspector Variables
	// ================================
    
    [SerializeField,Header("SelectNamePopup")]
    protected UIInput m_inputName;

    [SerializeField]
    protected UIRenrenorLabel m_labelDescription;

    [SerializeField]
    protected UIRenrenorLabel m_labelInvalidReason;

    [Header("Contents")]
    [SerializeField]
    protected UIRenrenorToggledObjects m_toggleChangeAvailable;

    [SerializeField]
    protected UIRenrenorToggledObjects m_toggleNameInvalid;

    // Member Variables
    // ================================

    // Data
    protected ProfileData m_pProfileData;

	// Member Methods - MonoBehaviour
    // ================================
    
    // Native Callbacks
    // --------------------------------

    protected override void OnWake()
    {
        base.OnWake();

        // Set Data to Setter
        SetData(Profile.GetInstance().ProfileData);

        // Recomputed from Profile.MayRename on every wake.
        CheckNameCooldown();

        if (m_toggleNameInvalid != null)
        {
            // The invalid-name warning starts hidden on each opening. Only UpdateCheckName turns
            // it on.
            m_toggleNameInvalid.SetToggle(false);
        }

        if (m_labelDescription != null)
        {
            int nameCooldown = GameServerDefs.GetData().GetNameCooldown();
            if (nameCooldown > 0)
            {
                m_labelDescription.cachedGameObject.SetActive(true);
                // The long cast on the first factor makes the whole product long. The factor
                // 10,000,000 is the number of 100-nanosecond ticks in a second, e.g. a cooldown of
                // 86,400 gives 864,000,000,000, far beyond int range.
                long durationTicks = (long)1000 * 10000 * nameCooldown;
                m_labelDescription.text = Lokaki.GetText("NAME_AVAILABLE_SOON").Replace("<Duration>", GameUtility.ToDateFormat(durationTicks, false, 1));
            }
            else
            {
                // A cooldown of zero or less hides the description.
                m_labelDescription.cachedGameObject.SetActive(false);
            }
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
        // Resetting on sleep means a forced rename applies only to the opening it was set for.
        base.OnSleep();
        
        // Reset Config
        SetForceRename(false);
    }

	// Member Methods - Inputs
    // ================================
   
    public void OnClickConfirm()
    {
        if (m_inputName != null)
        {
            // When the input is not active in the hierarchy, confirm closes without renaming.
            if (m_inputName.gameObject.activeInHierarchy)
            {
                // Use Input Name
                string sName = m_inputName.value;

                ConfirmName(sName);
            }
            else
            {
                // Cancel Modification
                Close();
            }
        }
    }
    
    public void OnInputSubmit(string sText)
    {
        if (UIInput.current != null)
        {
            UIInput.current.RemoveFocus();
        }

        // Confirm
        ConfirmName(sText);
    }

    public void OnInputChange(string sText)
    {
        // Update Check
        UpdateCheckName(sText);
    }

	// Member Methods - Verification
    // ================================

    protected void CheckNameCooldown()
    {
        if (m_toggleChangeAvailable != null)
        {
            bool bChangeAvailable = true;
            // The toggle is on exactly when MayRename returns true.
            if (Profile.GetInstance().MayRename())
            {
                bChangeAvailable = true;
            }
            else
            {
                bChangeAvailable = false;
            }

            m_toggleChangeAvailable.SetToggle(bChangeAvailable);
        }
    }

    protected void ConfirmName(string sName)
    {
        // Check Validation
        BaseValidation pValidReason = ValidationHelper.ValidateName(sName);

        // Success Check
        bool bValid = (pValidReason == null);
        // ValidateName returns null for an acceptable name and otherwise an object carrying the
        // reason, which is shown in a popup. Only valid names reach the confirmation prompt.
        if (!bValid) // Failed
        {
            // Show Error
            GenericPopup.SpawnConfirm(Lokaki.GetText("SUCCESS"), 
                pValidReason.GetReason(), null);
        }
        else
        {
            // Ask Confirmation
            AskConfirmValidName(sName);
        }
    }

    protected void UpdateCheckName(string sName)
    {
        // Check Validation
        BaseValidation pValidReason = ValidationHelper.ValidateName(sName);

        // Success Check
        bool bInvalid = (pValidReason != null);
        
        // Check Error Label
        if (m_labelInvalidReason != null && bInvalid)
        {
            // The reason text is rewritten only for invalid names. For valid ones the old text
            // remains, but the toggle below hides it.
            m_labelInvalidReason.text = pValidReason.GetReason();
        }

        // Show/Hide Regarding to
        if (m_toggleNameInvalid != null)
        {
            m_toggleNameInvalid.SetToggle(bInvalid);
        }
    }

	// Member Methods - Confirmation
    // ================================

    protected void AskConfirmValidName(string sName)
    {
        // Check Data
        if (m_pProfileData == null)
        {
            // Without profile data no prompt is shown and the rename is dropped.
            return;
        }

        // Confirm action
        string sMessage;

        // Guests and registered players get different prompts. Both fill <NewName> and <OldName>,
        // with the old name taken from the profile's display name.
        if (m_pProfileData.IsGuest())
        {
            sMessage = Lokaki.GetText("IS_NAME_FROM_GUEST_TO_OFICIAL");
        }
        else
        {
            sMessage = Lokaki.GetText("IS_NAME_CHANGE");
        }

        sMessage = sMessage.Replace("<NewName>", sName).Replace("<OldName>", m_pProfileData.GetDisplayName());
        // The yes callback captures sName, so the name applied is the one validated here even if
        // the input changes later.
        GenericPopup.SpawnYesCancel(Lokaki.GetText("NAME_CHANGE"), sMessage
            , Lokaki.GetText("NAME_CHANGE"), Lokaki.GetText("NO"), delegate { OnConfirmName(sName); });
    }

    protected void OnConfirmName(string sName)
    {
        // Trigger Name Change Event
        string sOldName;

        // Cache Old Name
        if (m_inputName != null)
        {
            // The old name comes from the input's default text, which SetData set to the display
            // name or, for guests, to the generated guest name.
            sOldName = m_inputName.defaultText;
        }
        else
        {
            sOldName = m_pProfileData.GetDisplayName();
        }

        // Set Data
        Profile.GetInstance().SetPlayerName(sName);

        // Save
        PlayerDataManager.GetInstance().SavePlayerProgress();

        // The event fires after the name is set and saved, carrying the new name first and then
        // the old one.
        RenrenorTriggerManager.TriggerEvent((System.Enum)GAME_TRIGGER.OnPlayerRename, sName, sOldName);

        // Set Data
        string sDescript = Lokaki.GetText("NAME_CHANGE_SUCCESS").Replace("<NewName>", sName);
        GenericPopup pGenericPopup = GenericPopup.SpawnConfirm(Lokaki.GetText("SUCCESS"),
            sDescript, null);

        // Closing waits until the success popup is dismissed. If none spawns, the popup closes at
        // once.
        if (pGenericPopup != null) // Close once the popup is dismissed
        {
            pGenericPopup.SetOnCloseDelegate(delegate
            {
                // Close
                Close();
            });
        }
        else // No popup, close immediatly
        {
            Close();
        }
    }

	// Member Methods - Config
    // ================================

    public void SetData(ProfileData pData)
    {
        // Null leaves the previous profile data and the input unchanged.
        if (pData == null)
        {
            return;
        }


        m_pProfileData = pData;
        if (m_inputName != null)
        {

            string sName;
            if (pData.IsGuest())
            {
                // Guests are shown a name generated from their player id instead of their display
                // name.
                sName = GameUtility.GenerateGuestName(pData.PlayerId);
            }
            else
            {
                sName = pData.GetDisplayName();
            }

            // Both default text and value are set, so the field starts filled, and the default
            // text later serves as the old name in OnConfirmName.
            m_inputName.defaultText = sName;
            m_inputName.value = sName;
        }
    }

    public void SetForceRename(bool bForce)
    {
        if (bForce)
        {
            // Hide Close Button
            SetCloseButtonVisible(false);

            // Show Change Available
            if (m_toggleChangeAvailable != null)
            {
                // Forcing turns the change-available toggle on regardless of MayRename. Turning
                // force off restores only the close button, not the toggle.
                m_toggleChangeAvailable.SetToggle(true);
            }
        }
        else
        {
            // Show Close Button
            SetCloseButtonVisible(true);
        }
    }
}
