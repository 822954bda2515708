/*
 * Requests one Android runtime permission and holds the node until the request is settled. A
 * grant, or a denial when m_bMandatory is false, sets m_bOnSyncSuccessfull, and the polling loop
 * then ends with success. A denial of a mandatory permission shows a popup that either asks again
 * or quits the application, so in that case the node never finishes without the permission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio.CoroutineTrees;
using Solmevio.Patterns;
using Solmevio.Patterns.Behavioral.Observer;
using Solmevio.Gameplay.Event;
using System;
using Solmevio.Utils;
using Solmevio.Web;
using Solmevio.Localization;
using Solmevio.Trigger;
using DeltaDNA;

public class RenrenorPermissionCheckNode : BaseCoroutineNode
{
    /// <summary>
    /// Stays null until the permission is settled. ExecuteStep polls it once per frame, and only
    /// whether it is non-null matters.
    /// </summary>
    protected bool? m_bOnSyncSuccessfull;

    [SerializeField]
    public int m_iDescriptionLokakiId;
    [SerializeField]
    public int m_iButtonLokakiId;
    /// <summary>
    /// Passed to GrantPermission on every request; ShowAcceptQuit sets it to 0 before any repeated
    /// request.
    /// </summary>
    [SerializeField]
    public int m_iShowMotivationRightAway;
    [SerializeField]
    public bool m_bMandatory = true;
    [SerializeField]
    public int m_iAskFrequency = 1;
    [SerializeField]
    private RenrenorPermissionGranter.AndroidPermission m_pPermission;


    public override string[] InputContextVariables
    {
        get
        {
            return new string[]
            {
                string.Empty
            };
        }
    }

    public override string NodeDescription
    {
        get
        {
            return "Android 6.0 Check Permissions";
        }
    }

    public override string[] OutputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
    {
        CheckPermissions();

        while (m_bOnSyncSuccessfull == null)
            yield return null;

        if (dNotifySuccess != null)
            dNotifySuccess("Success");

        yield return null;
    }

    private void ShowPermissionRequestPopup ()
    {
     
        string sMotivationText = Lokaki.GetText(m_iDescriptionLokakiId);
        string sAllowButtonText = Lokaki.GetText(m_iButtonLokakiId);
        // The callback is assigned on RenrenorPermissionGranter before each request, so the result
        // goes to whichever node asked last.
        RenrenorPermissionGranter.PermissionRequestCallback = PermissionRequestCallback;
        RenrenorPermissionGranter.GrantPermission(m_pPermission, Defs.PACKAGE_NAME, m_iShowMotivationRightAway, sAllowButtonText, sMotivationText);
    }

    private void CheckPermissions()
    {
        ShowPermissionRequestPopup();
    }

    protected void ShowAcceptQuit()
    {
        m_iShowMotivationRightAway = 0;
        
        // Confirming calls ShowPermissionRequestPopup again, and cancelling quits through
        // OnDeclined.
        GenericPopup pPopup = GenericPopup.SpawnYesCancel(Lokaki.GetText(274), Lokaki.GetText(104), Lokaki.GetText(105), Lokaki.GetText(106), ShowPermissionRequestPopup, OnDeclined);
        pPopup.Open();
    }

    private void OnDeclined()
    {
        Application.Quit();
    }

    private void PermissionRequestCallback(bool bGranted)
    {
        if (bGranted)
        {
            m_bOnSyncSuccessfull = true;
            Debug.Log("Permission Granted");
        }
        else
        {
            Debug.Log("Permission NOT Granted");

            if (m_bMandatory)
            {
                Scheduler.Execute(ShowAcceptQuit, 0.4f); //delay so the popup doesn't appear on top of the android permission popup
            }
            else
            {
                m_bOnSyncSuccessfull = true;
            }
        }
    }
}
