/*
 * Serves game configuration read from the downloaded server definitions. Each getter names its key
 * and a default, which is used when the key is missing or its text does not parse. Every lookup
 * goes through BaseSettingsData, which calls GetKeyValue here, so the definitions are read again
 * on each call and nothing is cached. Some settings are flags stored as integers and some are
 * comma-separated lists. The store URL and push message settings hold small structured strings
 * that are decoded here.
 */
using Solmevio.Analytics;
using Stores;
using System;
using UnityEngine;


public class GameSettingsData : BaseSettingsData
{
    
    public GameSettingsData(): base()
    {
    }
    
    protected override string GetKeyValue(string sKey)
    {
        string value = null;
        // Every key is read from the ServerDefs file; the base getters parse the text that comes
        // back and use their defaults only if it is null or does not parse.
        value = GameDataReaderUtility.GetDefsValue(GameDataDownloader.FILES.ServerDefs, sKey);
        return value;
    }
    
    public bool IsLocalCacheEnabled()
    {
        // Only an exact 1 enables the setting; 0, 2 or unparseable text all give false.
        return GetInt("LocalCacheEnabled", 0) == 1;
    }

    public bool IsSubscriptionExpireDateMandatory()
    {
        return GetInt("SubscriptionExpireDateMandatory", 0) == 1;
    }
    
    public string GetBundlesBaseURL()
    {
        return GetString("QuizBundlesBaseURL", string.Empty);
    }

    public string GetStoreUrl()
    {
        return GetStoreUrl(Application.platform);
    }
    
    public string GetStoreUrl(RuntimePlatform ePlatform)
    {
        string sResult = GetString("StoreUrl", string.Empty);
        // Single quotes become double quotes so a value written as {'Android':'x'} turns into
        // valid JSON, {"Android":"x"}.
        sResult = sResult.Replace('\'', '"');

        Solmevio.JSON.JsonObjectHelper json = new Solmevio.JSON.JsonObjectHelper(sResult);
        if(json.IsInitialized())
        {
            // The platform enum's name, such as "Android" or "IPhonePlayer", is the JSON key, and
            // null is passed as the fallback for a platform missing from the object.
            return json.GetString(ePlatform.ToString(), null);
        }
        else
        {
            // A missing setting or one that is not JSON gives an empty string, not null.
            return string.Empty;
        }
    }    

    public float GetShowDownloadPageCooldown()
    {
        return GetFloat("ShowDownloadPageCooldown", 300.0f);
    }

#region WEB_CODE

	public bool IsWebCodeEnabled()
    {
        return GetBool("WebCodeEnabled", false);
    }

    public bool IsClientLogEnabled()
    {
        int clientLogEnabled = GetInt("ClientLogEnabled", 0);
        return clientLogEnabled == 1;
    }

	public SHOP_ITEM_CURRENCY GetBuySubscriptionMode()
    {
		// Enum.Parse is case-sensitive here and throws ArgumentException for text that names no
		// SHOP_ITEM_CURRENCY member; an absent key uses the name of the IAP member.
		string sResult = GetString("BuySubscriptionMode", SHOP_ITEM_CURRENCY.IAP.ToString());
		SHOP_ITEM_CURRENCY result = (SHOP_ITEM_CURRENCY)Enum.Parse (typeof(SHOP_ITEM_CURRENCY), sResult);
        return result;
    }
    
    public bool IsRequestEncodeEnabled()
    {
        int encodeStatus = GetInt("EncodeStatus", 0);
        return encodeStatus == 1;
    }
    
    public int GetMinEncodeSize()
    {
        return GetInt("MinEncodeSize", 30);
    }

#endregion

    public string GetFlagsUrl()
    {
        return GetString("FlagsUrl", string.Empty);
    }

	#region GAMEPLAY

	public float GetGameplayHUDLineVisibleDistance()
    {
        return GetFloat("GameplayHUDLineVisibleDistance", 200.0f);
    }	

	/// <summary>
	/// Gets the gameplay HUD player pivot.
	/// </summary>
	/// <returns>The gameplay HUD player pivot.</returns>
	public float GetGameplayHUDPlayerPivot()
	{
		return GetFloat("GameplayHUDPlayerPivot", 0.25f);
	}
	/// <summary>
	/// Gets the select powerup time.
	/// </summary>
	/// <returns>The select powerup time.</returns>
	public float GetSelectPowerupTime()
	{
		return GetFloat ("SelectPowerupTime", 3.0f);
	}

    #endregion
    
    #region TUTORIAL
	
	/// <summary>
	/// Gets the tutorial minimal wait after text.
	/// </summary>
	/// <returns>The tutorial minimal wait after text.</returns>
    public float GetTutorialMinWaitAfterText()
    {
        return GetFloat("TutorialMinWaitAfterText", 0.0f);
    }	
	
	#endregion
    
    #region RANKING

    public int[] GetRankingGlobalSteps()
    {
        // The text is a comma-separated list such as "15,10"; an element that does not parse
        // becomes 0, so "15,x" gives {15, 0}.
        return GetIntArray("RankingGlobalSteps", new int[]{15, 10});
    }
    
    #endregion
    
    #region INPUT_LIMITS

    public int[] GetNameValidationChars()
    {
        // Configured the same way as the ranking steps, for example "3,32"; the default is
        // returned only when the key is missing or empty.
        return GetIntArray("NameValidationChars", new int[]{3, 32});
    }
    
    #endregion
    
    #region NAME_REQUEST

    public int GetNameCooldown()
    {
        // The default 24 * 60 * 60 evaluates to 86400.
        return GetInt("NameCooldown", 24 * 60 * 60);
    }
    
    #endregion
    
    #region SHARE_APP

    public string GetAppLinkUrl()
    {
        return GetString("AppLinkUrl", string.Empty);
    }
    
    public string GetAppImageUrl()
    {
        return GetString("AppImageUrl", string.Empty);
    }
    
    #endregion

    #region MISSIONS
    public float GetRepeatableMissionRate()
    {
        return GetFloat("RepeatableMissionRate", 0.25f);
    }
    #endregion

    #region LOCKED_COLLECTABLE
    public string GetCollectableLockedSprite()
    {
        return GetString("LockedSprite", "sprite-icon-locked");
    }
    public string GetCollectableUnlockedSprite()
    {
        return GetString("UnlockedSprite", "sprite-icon-checkin");
    }
    #endregion

    #region IAP
    public int GetIAPValidationTimeout()
    {
        return GetInt("IAPValidationTimeout", 0);
    }
    #endregion
    
    #region CURRENCY
    public float[] GetConversionRangeSoftValue()
    {
        // Returns null when the key is missing or empty, so callers must handle a null array.
        return GetFloatArray("ConversionRangeSoftValue", null);
    }
    public float[] GetConversionRangeHardValue()
    {
        return GetFloatArray("ConversionRangeHardValue", null);
    }

    public int GetStartGems()
    {
        return GetInt("StartGems", 0);
    }
    public int GetStartCoins()
    {
        return GetInt("StartCoins", 0);
    }
    
	#endregion
	    
	#region NOTIFICATIONS
    public string GetPNAddress()
    {
        return GetString("PNAddress", string.Empty);
    }
    
    public char GetPushSeparator()
    {
        char result;
        // char.TryParse accepts only a string of exactly one character, so ";" gives ';' while ""
        // or ";;" gives the null character (char)0.
        if(char.TryParse(GetString("PushSeparator", string.Empty), out result))
        {
            return result;
        }
        return (char)0;
    }
    
    public string[] GetPushMessagesContents()
    {
        string value = GetString("PushMessagesContent", string.Empty);
        if(!string.IsNullOrEmpty(value))
        {
            // If the separator fell back to (char)0, text that contains no such character stays
            // whole and yields a one-element array.
            string[] array = value.Split(GetPushSeparator());
            string[] keys = new string[array.Length];
            for(int i=0; i<keys.Length; ++i)
            {
                int lokakiId = -1;
                // On failure TryParse overwrites lokakiId with 0, so the -1 above never reaches
                // GetText; for example "12;x" with ';' looks up ids 12 and 0.
                int.TryParse(array[i], out lokakiId);
                keys[i] = Solmevio.Localization.Lokaki.GetText(lokakiId);
            }
            return keys;
        }
        // Both branches return an array, so an empty or missing setting gives an empty array,
        // never null.
        return new string[0];
    }
    
    public long[] GetPushMessagesTime()
    {
        string value = GetString("PushMessagesTime", string.Empty);
        if(!string.IsNullOrEmpty(value))
        {
            string[] array = value.Split(GetPushSeparator());
            long[] result = new long[array.Length];
            for(int i=0; i<result.Length; ++i)
            {
                long t = 0;
                // Unparseable entries become 0, so "3600;abc" with ';' yields {3600, 0}.
                long.TryParse(array[i], out t);
                result[i] = t;
            }
            return result;
        }
        return new long[0];
    }

	#endregion
	    
	#region RANDOM_FACTS
    public string GetLongestDistanceId()
    {
        return GetString("LongestDistanceAndroid", string.Empty);
    }
    
    public string GetLongestTotalDistanceId()
    {
        return GetString("LongestTotalDistanceAndroid", string.Empty);
    }
	#endregion

	#region RATE_ME_LOADING
    public string GetAppListRequestCooldownTime()
    {
        // Returned as unparsed text; the default is the string "0".
        return GetString("AppListRequestCooldownTime", "0");
    }
    
    public float GetAppOpenCooldown()
    {
        return GetFloat("AppOpenCooldown", 10.0f);
    }
	#endregion

	#region RATE_ME
    public int GetRateMeRequirement()
    {
        return GetInt("RateMeRequirement", 9999);
    }
    
    public int GetRateMeCooldown()
    {
        return GetInt("RateMeCooldown", 24 * 60 * 60);
    }
	#endregion
	
	#region MORE_GAMES
    public string GetMoreGamesSegment()
    {
        return GetString("MoreGamesSegment", string.Empty);
    }
    public int GetMoreGamesCooldown()
    {
        return GetInt("MoreGamesCooldown", 0);
    }
    
    public string GetMoreGamesUrl()
    {
        return GetString("MoreGamesUrl", string.Empty);
    }
	#endregion
}
