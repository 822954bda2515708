/*
 * Adapts generic event dictionaries and purchases to the GameAnalytics SDK. RegisterEvent
 * dispatches by event type to one private method per type. Each method checks the keys it needs,
 * trims or registers values that GameAnalytics limits or predefines, unboxes numeric entries and
 * then calls the matching GameAnalytics overload. Missing keys or failed casts end in a prefixed
 * warning and no event. Unknown item types and currencies are added to the shared
 * GameAnalytics.SettingsGA lists at runtime, so those lists grow as events arrive.
 */
using GameAnalyticsSDK;
using Solmevio.Analytics;
using Solmevio.Utils.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RenrenorGameAnalyticsImplementation : IRenrenorAnalyticImplementation 
{
    /// <summary>
    /// The GameAnalytics component supplied by the owner; it is used only for the initialized and
    /// enabled checks, since events go through static GameAnalytics calls.
    /// </summary>
    private GameAnalytics m_pInstance;

    public RenrenorGameAnalyticsImplementation(GameAnalytics pInstance)
    {
        m_pInstance = pInstance;
    }

    public bool IsInitialized()
    {
        // Unity's overloaded null check also treats a destroyed component as null, so this becomes
        // false once the component is destroyed.
        return m_pInstance != null;
    }

    public bool IsEnabled()
    {
        if(m_pInstance != null)
        {
            // False while the component is disabled or its GameObject is inactive, even though the
            // instance still exists.
            return m_pInstance.isActiveAndEnabled;
        }
        return false;
    }

    public RenrenorAnalyticsEventType[] GetSupportedTypes()
    {
        // A new array on each call, listing all five types the switch below handles.
        return new RenrenorAnalyticsEventType[] { RenrenorAnalyticsEventType.BUSINESS,
                                            RenrenorAnalyticsEventType.DESIGN,
                                            RenrenorAnalyticsEventType.ERROR,
                                            RenrenorAnalyticsEventType.PROGRESSION,
                                            RenrenorAnalyticsEventType.RESOURCE};
    }

    public virtual void RegisterEvent(Dictionary<string, object> pParams)
    {
        // Events sent without a type are treated as DESIGN events.
        RegisterEvent(RenrenorAnalyticsEventType.DESIGN, pParams);
    }

    public virtual void RegisterEvent(RenrenorAnalyticsEventType eType, Dictionary<string, object> pParams)
    {
        // Types outside these five cases fall through, and nothing is sent or logged.
        switch(eType)
        {
            case RenrenorAnalyticsEventType.BUSINESS:
                {
                    RegisterBusinessEvent(pParams);
                    break;
                }

            case RenrenorAnalyticsEventType.DESIGN:
                {
                    RegisterDesignEvent(pParams);
                    break;
                }

            case RenrenorAnalyticsEventType.PROGRESSION:
                {
                    RegisterProgressionEvent(pParams);
                    break;
                }

            case RenrenorAnalyticsEventType.ERROR:
                {
                    RegisterErrorEvent(pParams);
                    break;
                }

            case RenrenorAnalyticsEventType.RESOURCE:
                {
                    RegisterResourceEvent(pParams);
                    break;
                }
        }
    }

    private void RegisterBusinessEvent(Dictionary<string, object> pParams)
    {
        // All five keys must be present; a missing one drops the event with a single warning that
        // does not say which key.
        if(pParams.ContainsKey("currency") &&
            pParams.ContainsKey("amount") &&
            pParams.ContainsKey("itemType") &&
            pParams.ContainsKey("itemId") &&
            pParams.ContainsKey("cartType"))
        {
            //Validate itemId here
            string sItemId = pParams["itemId"].ToString();
            if(!string.IsNullOrEmpty(sItemId))
            {
                // Ids longer than 64 characters are cut to their first 64, so a 70-character id
                // keeps characters 0 to 63; empty ids are passed on unchanged.
                if(sItemId.Length > 64)
                {
                    sItemId = FormatSegment(sItemId);
                    LogWarning("Item Id cannot have more than 64 characters. Formatting.");
                }
            }

            //Validate itemType here
            string sItemType = pParams["itemType"].ToString();
            // An item type missing from ResourceItemTypes is added to the shared settings list
            // instead of rejecting the event, so later checks in this class see it as known.
            if(!GameAnalytics.SettingsGA.ResourceItemTypes.Contains(sItemType))
            {
                GameAnalytics.SettingsGA.ResourceItemTypes.Add(sItemType);
                LogWarning("Item Type not defined in Game Analytics Settings. Adding.");
            }

            int iAmount = 0;
            try
            {
                // Unboxing needs exactly a boxed int: a boxed long, float or string throws
                // InvalidCastException, which is caught and ends the method without sending.
                iAmount = (int)pParams["amount"];
            } catch(Exception e)
            {
                LogWarning("An exception was thrown when amount was cast as an int: " + e.Message);
                return;
            }
            GameAnalytics.NewBusinessEvent(pParams["currency"].ToString(),
                                            iAmount,
                                            sItemType,
                                            sItemId,
                                            pParams["cartType"].ToString());
        } else
        {
            LogWarning("Params do not match");
        }
    }

    private void RegisterDesignEvent(Dictionary<string, object> pParams)
    {
        if(pParams.ContainsKey("eventId"))
        {
            //Validate eventId here
            string sEventId = pParams["eventId"].ToString();
            try
            {
                // Splits the id into colon-separated segments, keeps at most five and cuts each to
                // 64 characters, so "a:b:c:d:e:f" becomes "a:b:c:d:e".
                string[] pSegments = sEventId.Split(':');
                if (pSegments.Length > 5)
                {
                    Array.Resize(ref pSegments, 5);
                    LogWarning("An event id cannot have more than five segments! Resize!");
                }

                for (int i = 0; i < pSegments.Length; i++)
                {
                    if (pSegments[i].Length > 64)
                    {
                        pSegments[i] = FormatSegment(pSegments[i]);
                        LogWarning("An event id cannot have a segment with more than 64 characters! Formatting.");
                    }
                }
                // The rebuilt id replaces the original only after all trimming has succeeded; an
                // exception anywhere in this block drops the event.
                sEventId = string.Join(":", pSegments);
            } catch(Exception e) 
            {
                LogWarning("An exception was thrown during the validation of eventId. Check GameAnalytics documentation about how to write Event Ids: " + e.Message);
                return;
            }

            if (pParams.ContainsKey("value"))
            {
                float fValue = 0;
                try
                {
                    // Requires a boxed float; a boxed double or int fails the cast, and the event
                    // is dropped.
                    fValue = (float)pParams["value"];
                } catch(Exception e)
                {
                    LogWarning("An exception was thrown when value was cast as a float: " + e.Message);
                    return;
                }
                GameAnalytics.NewDesignEvent(sEventId, fValue);
            } else
            {
                GameAnalytics.NewDesignEvent(sEventId);
            }
        } else
        {
            LogWarning("Params do not match");
        }
    }

    private void RegisterProgressionEvent(Dictionary<string, object> pParams)
    {
        if(pParams.ContainsKey("progressionStatus"))
        {
            // The status text is converted with the ParseEnum extension before progression01 is
            // checked, so a status is parsed even when the event is later rejected.
            GAProgressionStatus eProgressionStatus = pParams["progressionStatus"].ToString().ParseEnum<GAProgressionStatus>();
            //Check if progression01 is here
            if(pParams.ContainsKey("progression01"))
            {
                // Score is unboxed before the levels are inspected, so a non-int score drops the
                // whole event rather than sending it without a score.
                if(pParams.ContainsKey("score"))
                {
                    int iScore = 0;
                    try
                    {
                        iScore = (int)pParams["score"];
                    } catch(Exception e)
                    {
                        LogWarning("An exception was thrown when score was cast as an int: " + e.Message);
                        return;
                    }

                    // A third level is only used when a second is present too, with or without a
                    // score.
                    if (pParams.ContainsKey("progression02"))
                    {
                        if(pParams.ContainsKey("progression03"))
                        {
                            GameAnalytics.NewProgressionEvent(eProgressionStatus, 
                                                                pParams["progression01"].ToString(), 
                                                                pParams["progression02"].ToString(), 
                                                                pParams["progression03"].ToString(), 
                                                                iScore);
                        } else
                        {
                            GameAnalytics.NewProgressionEvent(eProgressionStatus,
                                                                pParams["progression01"].ToString(),
                                                                pParams["progression02"].ToString(),
                                                                iScore);
                        }
                    } else
                    {
                        // With level 02 absent, any progression03 key is ignored: keys
                        // progression01 and progression03 send only progression01 with the score.
                        GameAnalytics.NewProgressionEvent(eProgressionStatus, pParams["progression01"].ToString(), iScore);
                    }
                } else
                {
                    // Same level selection as above, using the overloads without a score.
                    if (pParams.ContainsKey("progression02"))
                    {
                        if(pParams.ContainsKey("progression03"))
                        {
                            GameAnalytics.NewProgressionEvent(eProgressionStatus,
                                                                pParams["progression01"].ToString(),
                                                                pParams["progression02"].ToString(),
                                                                pParams["progression03"].ToString());
                        } else
                        {
                            GameAnalytics.NewProgressionEvent(eProgressionStatus,
                                                                pParams["progression01"].ToString(),
                                                                pParams["progression02"].ToString());
                        }
                    } else
                    {
                        GameAnalytics.NewProgressionEvent(eProgressionStatus, pParams["progression01"].ToString());
                    }
                }
            } else
            {
                LogWarning("Params do not match");
            }
        } else
        {
            LogWarning("Params do not match");
        }
    }

    private void RegisterErrorEvent(Dictionary<string, object> pParams)
    {
        if(pParams.ContainsKey("severity"))
        {
            GAErrorSeverity eSeverity = pParams["severity"].ToString().ParseEnum<GAErrorSeverity>();
            // Only severity is required; a missing message is passed to GameAnalytics as null.
            if(pParams.ContainsKey("message"))
            {
                GameAnalytics.NewErrorEvent(eSeverity, pParams["message"].ToString());
            } else
            {
                GameAnalytics.NewErrorEvent(eSeverity, null);
            }
        } else
        {
            LogWarning("Params do not match");
        }
    }

    private void RegisterResourceEvent(Dictionary<string, object> pParams)
    {
        if (pParams.ContainsKey("flowType"))
        {
            // The flow type is converted before the other four keys are checked, so a missing key
            // is reported only after this conversion.
            GAResourceFlowType eFlowType = pParams["flowType"].ToString().ParseEnum<GAResourceFlowType>();
            if(pParams.ContainsKey("resourceCurrency") &&
                pParams.ContainsKey("amount") &&
                pParams.ContainsKey("itemType") &&
                pParams.ContainsKey("itemId"))
            {
                //Check itemId.
                string sItemId = pParams["itemId"].ToString();
                if (!string.IsNullOrEmpty(sItemId))
                {
                    // Resource item ids are limited to 32 characters, half the business-event
                    // limit, so a 40-character id keeps its first 32.
                    if (sItemId.Length > 32)
                    {
                        sItemId = FormatSegment(sItemId, 32);
                        LogWarning("Item Id cannot have more than 32 characters. Formatting.");
                    }
                }

                //Check if item type is defined, otherwise, define it.
                string sItemType = pParams["itemType"].ToString();
                // Unknown item types and currencies are appended to the shared SettingsGA lists
                // and reported only through Log, unlike the warning used for business item types.
                if (!GameAnalytics.SettingsGA.ResourceItemTypes.Contains(sItemType))
                {
                    GameAnalytics.SettingsGA.ResourceItemTypes.Add(sItemType);
                    Log("Item Type not defined in Game Analytics Settings. Adding.");
                } 

                //Check if currency is defined, otherwise define it.
                string sResourceCurrency = pParams["resourceCurrency"].ToString();
                if(!GameAnalytics.SettingsGA.ResourceCurrencies.Contains(sResourceCurrency))
                {
                    GameAnalytics.SettingsGA.ResourceCurrencies.Add(sResourceCurrency);
                    Log("Resource Currency not defined in Game Analytics Settings. Adding.");
                }

                float fAmount = 0f;
                try
                {
                    // Needs a boxed float; RegisterResourceEventExample supplies one through
                    // float.Parse.
                    fAmount = (float)pParams["amount"];
                } catch(Exception e)
                {
                    LogWarning("An exception was thrown when amount was cast as a float: " + e.Message);
                    return;
                }

                GameAnalytics.NewResourceEvent(eFlowType,
                                                sResourceCurrency,
                                                fAmount,
                                                sItemType,
                                                sItemId);
            } else
            {
                LogWarning("Params do not match");
            }
        } else
        {
            LogWarning("Params do not match");
        }
    }

    /// <summary>
    /// Passes every configured item type and currency, including ones this class added at runtime,
    /// to Log with a label prefix.
    /// </summary>
    public void DumpSetup()
    {
        foreach(string sValue in GameAnalytics.SettingsGA.ResourceItemTypes)
        {
            Log("ResourceItemTypes:" + sValue);
        }

        foreach(string sValue in GameAnalytics.SettingsGA.ResourceCurrencies)
        {
            Log("ResourceCurrencies:" + sValue);
        }
    }

    static void Log(string msg)
    {
    }

    static void LogWarning(string msg)
    {
        // The prefix is joined without a separator, giving for example
        // "[RenrenorGameAnalyticsImplementation]Params do not match".
        msg = "[RenrenorGameAnalyticsImplementation]" + msg;
        Debug.LogWarning(msg);
    }

    static void LogError(string msg)
    {
        msg = "[RenrenorGameAnalyticsImplementation]" + msg;
        Debug.LogError(msg);
    }

    #region Intentional_Unused
    /// <summary>
    /// Sends a purchase directly from typed arguments instead of a dictionary. Unlike
    /// RegisterBusinessEvent, it rejects rather than adjusts: an item id over 64 characters or an
    /// unregistered item type ends the call with a warning and no event.
    /// </summary>
    public void RegisterPurchase(string sCurrency, int iAmount, string sItemType, string sItemId, string sCartType, string sReceipt, string sSignature)
    {
        // Removes every occurrence of the bundle identifier followed by a dot, so
        // "com.example.game.gems" with bundle "com.example.game" becomes "gems"; sItemId must not
        // be null, because Replace is called on it.
        sItemId = sItemId.Replace(Application.bundleIdentifier + '.', string.Empty);
        if(!string.IsNullOrEmpty(sItemId) && sItemId.Length > 64)
        {
            LogWarning("Item Id cannot have more than 64 characters");
            return;
        }

        if(!GameAnalytics.SettingsGA.ResourceItemTypes.Contains(sItemType))
        {
            LogWarning("Item Type not defined in Game Analytics Settings");
            return;
        }

        // With neither a receipt nor a signature, a plain business event is sent and the method
        // returns; if either is present, the Google Play variant receives both values.
        if(string.IsNullOrEmpty(sReceipt) && string.IsNullOrEmpty(sSignature))
        { 
            GameAnalytics.NewBusinessEvent(sCurrency, iAmount, sItemType, sItemId, sCartType);
            return;
        } else
        {
            GameAnalytics.NewBusinessEventGooglePlay(sCurrency, iAmount, sItemType, sItemId, sCartType, sReceipt, sSignature);
        }

        // Reached only after the Google Play branch, because the plain branch returns first.
        Log("RegisterPurchase(" + sCurrency + ", " + iAmount.ToString() + "," + sItemType + "," + sItemId + "," + sCartType + "," + sReceipt + "," + sSignature + ")");
    }
    #endregion

    /// <summary>
    /// Returns the first iMaxLength characters. Substring throws if the string is shorter, so
    /// callers use this only after checking that the length exceeds the limit.
    /// </summary>
    private string FormatSegment(string s, int iMaxLength = 64)
    {
        if(!string.IsNullOrEmpty(s))
        {
            return s.Substring(0, iMaxLength);
        }
        return s;
    }
}
