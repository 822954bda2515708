/*
 * Waits for the store service, then initializes it with a generated config and, when the web
 * service is ready, asks it to validate all purchases. A timeout on the wait reports success with
 * "timed out" so the tree continues. IsBikePowerupUnlocked reads the purchase state of the
 * "bikepowerup" product once the store is initialized.
 */
using UnityEngine;
using System.Collections;
using Solmevio.CoroutineTrees;
using System;
using Solmevio.Amazon;
using System.Collections.Generic;
using Solmevio.Patterns;
using Solmevio.Patterns.Behavioral.Observer;
using Solmevio.Gameplay.Event;
using Solmevio.Store;
using Solmevio.Trigger;
using Solmevio.IAP.Security;
using Solmevio.UI;
using Solmevio.Web;
using Solmevio.Utils.Extensions;
using Solmevio.Localization;

public class StoreInitializationNode : BaseCoroutineNode
{
    protected long m_iStartTime;

    /// <summary>
    /// In seconds; compared against wall-clock UtcNow ticks through SecondsToTick, so a time scale
    /// of zero does not stop it.
    /// </summary>
    [SerializeField]
    protected float m_fTimeout = 5;
    
    protected bool TimedOut
    {
        get
        {
            return DateTime.UtcNow.Ticks - m_iStartTime > m_fTimeout.SecondsToTick();
        }
    }

    public override string[] InputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

    public override string NodeDescription
    {
        get
        {
            return "Initializes Store.";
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
        m_iStartTime = DateTime.UtcNow.Ticks;
        yield return new WaitUntil(() => RenrenorDirect.Store != null || TimedOut);

        if (TimedOut)
        {
            if (dNotifySuccess != null)
                dNotifySuccess("timed out");
            yield break;
        }
            
        RenrenorStoreConfig pRenrenorStoreConfig = RenrenorStoreConfigHelper.GenerateRenrenorStoreConfig();

        // With a null config the store stays uninitialized and no validation is requested.
        if(pRenrenorStoreConfig != null)
        {
            RenrenorDirect.Store.Initialize(pRenrenorStoreConfig, OnRequestProductCallback);

			if (GameWebService.GetInstance().IsReady()) 
			{
				RenrenorDirect.Store.ValidateAllPurchases ("Sequential", null);
			}
        }
    }

    void OnRequestProductCallback(bool bError, string sMessage)
    {
        Debug.Log("will try to restored the bike");

        bool bRestored = false;
        bool bHasPurchased = false; 

        Debug.Log("result: bRestored[" + bRestored + "] bHasPurchased[" + bHasPurchased + "]");
    }

    /// <summary>
    /// Returns true only when the store exists, is initialized and the product reports
    /// AlreadyPurchased; in every other case it returns false.
    /// </summary>
    public bool IsBikePowerupUnlocked()
    {
        if (RenrenorDirect.Store != null && RenrenorDirect.Store.IsInitialized) 
        {
            RenrenorStoreProduct pBikePowerup = RenrenorDirect.Store.GetProductByName ("bikepowerup");

            if (pBikePowerup.AlreadyPurchased) 
            {
                return pBikePowerup.AlreadyPurchased;
            }
        }

        return false;
    }
}
