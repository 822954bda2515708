/*
 * Validates store purchase receipts with the game server and reports each outcome through a
 * callback. SingleValidation starts an optional timeout coroutine, packs the receipt and signature
 * into a JSON string and passes it to ValidateReceipt. ValidateReceipt calls the web service, or
 * connects once and retries when the service is not ready. ReceiptValidationResult stops the
 * timeout, grants the reward on success and maps server answers to PurchaseValidationResult
 * values. The timeout, kept in pTimeoutSc, reports TIMEOUT unless a response or a connect failure
 * stops it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio;
using Solmevio.Debugger;
using Solmevio.Store;
using Solmevio.Web;
using UnityEngine;

public class RenrenorUnityIAPPurchaseValidator : MonoBehaviour, IPurchaseValidator
{
    /// <summary>
    /// Holds only the most recently started timeout; each new validation replaces it, and it is
    /// null when timeouts are off.
    /// </summary>
    private Coroutine pTimeoutSc;
    
    public void ValidatePurchase(PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
    {
        SingleValidation(dPurchaseParameters, dDone);
    }

    public void ValidatePurchases(List<PurchaseValidationData> lPurchases, Action<PurchaseValidationResult, PurchaseValidationData> dStepFinished = null, Action dDone = null)
    {
        StartCoroutine(SequentialValidationCoroutine(lPurchases, dStepFinished, dDone));
    }

    [Serializable]
    private class RenrenorReceiptValidationResponse
    {
        public int passed;
        public float time;
        public string result;
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to Log are removed unless RENRENOR_DEBUG is
    /// defined.
    /// </summary>
    [System.Diagnostics.Conditional("RENRENOR_DEBUG")]
    private void Log(string sLog)
    {
        Debug.Log(sLog);
    }

    /// <summary>
    /// Waits one second, then starts every validation in list order without waiting for results.
    /// dDone runs once all requests are started, not when they finish; each result arrives later
    /// through dStepFinished.
    /// </summary>
    private IEnumerator SequentialValidationCoroutine(List<PurchaseValidationData> lPurchases, Action<PurchaseValidationResult, PurchaseValidationData> dStepFinished = null, Action dDone = null)
    {
        Debug.Log("Validating Purchases!! counr[" + lPurchases.Count + "]");
        
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < lPurchases.Count;++i)
        {
            PurchaseValidationData pData = lPurchases[i];
            SingleValidation(pData, dStepFinished);
        }

        if (dDone != null)
        {
            dDone();
        }
        yield break;
    }

    public void SingleValidation(PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
    {
        //init timeout
        pTimeoutSc = StartTimeout(GameServerDefs.GetData().GetIAPValidationTimeout(),dPurchaseParameters, dDone);

        // The timeout is already running, so this early return still ends in a TIMEOUT callback
        // when a positive timeout is configured.
        if (IAPShopTest.ForceStopOnSynch)
        {
            Debug.Log("SKIP due to ForceStopOnSynch");
            return;
        }

        string sPlayerId = PlayerDataManager.Data.ProfileData.PlayerId.ToString();

        string sStore = dPurchaseParameters.SellerStoreType;
        string sReceipt = null;
        
        // If reading either field throws, sReceipt stays null and the request is still sent with
        // it.
        try
        {
            Hashtable hash = new Hashtable();
            hash.Add("receipt", dPurchaseParameters["Receipt"]);
            hash.Add("signature", dPurchaseParameters["Signature"]);
            sReceipt = Solmevio.JSON.MiniJSON.JsonEncode(hash);
        }catch(Exception e)
        {
            Debug.LogError("[RenrenorUnityIAPPurchaseValidator]: An exception was throw when trying get vars: " + e.Message);
        }

        try
        {
            ValidateReceipt(sPlayerId, sStore, sReceipt, dPurchaseParameters, dDone, 0);
        }catch(Exception e)
        {
            Debug.LogError("[RenrenorUnityIAPPurchaseValidator]: An exception was throw when trying validate the receipt: " + e.Message);
        }
    }

    public void ValidateReceipt(string sPlayerId, 
        string sStore, 
        string sReceipt, 
        PurchaseValidationData dPurchaseParameters, 
        Action<PurchaseValidationResult, PurchaseValidationData> dDone,
        int iRetryAmout)
    {
        // Reconnecting is limited to one attempt because the retry passes 1. If the service is
        // still not ready, neither branch runs and only the timeout can report a result.
        if (GameWebService.GetInstance().IsReady())
        {
            try
            {
                GameWebService.GetInstance().CallProcessReceiptValidation(sPlayerId, sStore, sReceipt, "0", 
                    delegate (RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
                    {
                        ReceiptValidationResult(pRequest, pResponse, dPurchaseParameters, dDone);
                    });
            }
            catch (Exception e)
            {
                Debug.LogError("[RenrenorUnityIAPPurchaseValidator]: An exception was throw when trying validate the receipt: " + e.Message);
            }

        }
        else if (iRetryAmout < 1)
        {
            GameWebService.GetInstance().Connect(delegate ()
            {
                ValidateReceipt(sPlayerId, sStore, sReceipt, dPurchaseParameters, dDone, iRetryAmout + 1);
            }, delegate (string sError)
            {
                // A failed connect ends the validation at once with ERROR, so the timeout is
                // stopped first to keep it from also reporting.
                if (pTimeoutSc != null)
                {
                    StopCoroutine(pTimeoutSc);
                }
                if (dDone != null)
                {
                    dDone(PurchaseValidationResult.ERROR, dPurchaseParameters);
                }
            });
        }
    }

    private void ReceiptValidationResult(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse, PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
    {
        // Stopped before mapping the response, so a pending timeout does not add a TIMEOUT
        // callback.
        if (pTimeoutSc != null)
        {
            StopCoroutine(pTimeoutSc);
        }
        try
        {
            if (pResponse.Passed())
            {
                Solmevio.JSON.JsonObjectHelper pObj = GameWebService.GetJsonObjectResult(pResponse);
                if (pObj != null && pObj.IsInitialized())
                {
                    // The reward is collected even when dDone is null. SUCCESS is reported only
                    // after DoCollectSuccess returns; if it throws, the catch below reports ERROR.
                    GameRewardData data = new GameRewardData();
                    data.FromJsonObject(pObj);
                    data.DoCollectSuccess();
                    if (dDone != null)
                    {
                        dDone(PurchaseValidationResult.SUCCESS, dPurchaseParameters);
                    }
                }
                else if (dDone != null)
                {
                    dDone(PurchaseValidationResult.RECEIPT_INVALID, dPurchaseParameters);
                }
            }
            else if (dDone != null)
            {
                // Falls back to the raw response body when it does not parse into a JSON object.
                string sResult = pResponse.sResponse;
                Solmevio.JSON.JsonObjectHelper pObj = new Solmevio.JSON.JsonObjectHelper(pResponse.sResponse);

                if (pObj != null && pObj.IsInitialized())
                {
                    sResult = pObj.GetString("result");
                }

                // These four server codes become RECEIPT_INVALID. Any other failure is
                // SERVER_TOKEN_ERROR if the service is no longer ready, otherwise ERROR.
                if (sResult == "STORE_TYPE_NOT_VALID"
                    || sResult == "RECEIPT_ALREADY_USED"
                    || sResult == "IAP_HACK_ATTEMPT"
                    || sResult == "RECEIPT_INVALID")
                {
                    dDone(PurchaseValidationResult.RECEIPT_INVALID, dPurchaseParameters);
                }
                else if(!GameWebService.GetInstance().IsReady())
                {
                    dDone(PurchaseValidationResult.SERVER_TOKEN_ERROR, dPurchaseParameters);
                }
                else
                {
                    dDone(PurchaseValidationResult.ERROR, dPurchaseParameters);
                }
            }
        }
        catch (Exception) { 
			// Any exception while reading or applying the response becomes ERROR.
			if (dDone != null)
            {
                dDone(PurchaseValidationResult.ERROR, dPurchaseParameters);
            }
        }
    }

    public Coroutine StartTimeout(int iTime, PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
    {
        // A timeout of zero or less starts no coroutine and returns null, which is why each
        // StopCoroutine call checks pTimeoutSc first.
        if (iTime > 0)
        {
            return StartCoroutine(ProcessTimeout(iTime,dPurchaseParameters, dDone));
        }
        return null;
    }

    IEnumerator ProcessTimeout(int iTime, PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
    {
        // Example: a timeout of 15 reports TIMEOUT after 15 seconds unless stopped.
        yield return new WaitForSeconds((float)iTime);
        if (dDone != null)
        {
            dDone(PurchaseValidationResult.TIMEOUT, dPurchaseParameters);
        }
    }
}
