/*
 * Holds one player's identity, device, social and progress values, filled from a JSON object, a
 * social-profile record or random sample data, and exposed through getters and setters. FromJson
 * wraps a string in JsonObjectHelper and passes it to FromJsonObject, which overwrites each mapped
 * field and uses -1 or null for absent keys. Dates are kept as tick counts and rebuilt as DateTime
 * on read, and several getters treat zero or negative ticks as unset. Coins, login and refill
 * times and VIP state sit in anti-cheat obscured types that convert implicitly to plain values at
 * each getter. Each path that changes the name also clears m_sGuestName.
 */
using System;

using UnityEngine;
using Solmevio.JSON;
using Solmevio.Localization;

[Obsolete("Use ProfileData instead!")]
public class PlayerData : IJsonObject
{
    private long      m_iId;
    private bool      m_bIsPlayer;
    private bool      m_bLoaded;
    /// <summary>
    /// Only the value 1 counts as synched, so the -1 that FromJsonObject stores for a missing key
    /// reads as not synched.
    /// </summary>
    private int       m_iSynched;
    private string    m_sName;
    private string    m_sTitle;
    private string    m_sDeviceId;
    private string    m_sUid;
    private string    m_sDeviceModel;
    private string    m_sDeviceOS;
    private string    m_sInstallVersion;
    private string    m_sFacebookId;
    private string    m_sImageUrl;
    /// <summary>
    /// FromJsonObject replaces this with a record holding only fbId, and IsSamePlayer compares that
    /// id first.
    /// </summary>
    private Solmevio.Social.Facebook.FBUserData m_pFacebookData;

    //Gameplay
    private long    m_iCurrentWorld;
    private long    m_iCurrentMission;

    //JSON
    private string m_sJson;

	private string m_skiwiId;

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iLastLogin;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iLastLogout;
    /// <summary>
    /// GetAccountAge reads this as a tick count.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iFirstLogin;
    /// <summary>
    /// Reset to null whenever the name is assigned, so it never outlives a name change.
    /// </summary>
    protected string                                         m_sGuestName;
    protected CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iTrialTimespan;
    protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_bIsVip;
    protected CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iLatestRefill;
    protected CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iLatestReward;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  m_iCoin;
    private int           m_iLevel;
    private int           m_iScore;
    private int           m_iRank;

    /// <summary>
    /// Public copy of the URL that SetFakePhoto last picked.
    /// </summary>
    public string _temporary_sUrl;

    protected int           m_iExperience;

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iLastDailyQuestion;
    private int           m_iRepCountryId;
    private int           m_iLastSeasonPlacement;
    private string        m_sSeasonReward;


    protected float m_fDefsVipTrialDuration;

    /// <summary>
    /// Ticks of the subscription end. Zero means none, and GetSubscriptionExpireDate then returns
    /// default(DateTime).
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredLong m_iSubscriptionExpiration;

    /// <summary>
    /// Starts as an unloaded, non-player record with id -1, level 1 and an empty name and device
    /// id. The image URL, title and other strings stay null.
    /// </summary>
    public PlayerData()
    {
        m_iLastLogin = 0;
        m_iLastLogout = 0;
        m_sName = string.Empty;
        m_sGuestName = null;
        m_sDeviceId = string.Empty;
        m_iId = -1;
        m_bIsPlayer = false;
        m_bLoaded = false;
        m_iLevel = 1;
        m_iExperience = 0;
        m_iSubscriptionExpiration = 0;
        m_iLastDailyQuestion = 0;
        m_iRepCountryId = 0;
        m_iLastSeasonPlacement = 0;
    }

    /// <summary>
    /// Applies the same defaults, then copies name, image URL and fbId from pData when it is
    /// non-null, which also marks the record loaded.
    /// </summary>
    public PlayerData(Solmevio.Social.Facebook.FBUserData pData)
    {
        m_iLastLogin = 0;
        m_iLastLogout = 0;
        m_sName = string.Empty;
        m_sGuestName = null;
        m_sDeviceId = string.Empty;
        m_iId = -1;
        m_bIsPlayer = false;
        m_bLoaded = false;
        m_iLevel = 1;
        m_iExperience = 0;
        m_iSubscriptionExpiration = 0;
        m_iLastDailyQuestion = 0;
        m_iRepCountryId = 0;
        m_iLastSeasonPlacement = 0;

        if (pData != null)
            FromFBUserData(pData);
    }

    public long GetId()
    {
        return m_iId;
    }

    /// <summary>
    /// The int argument widens to the long id field.
    /// </summary>
    public void SetId(int iValue)
    {
        m_iId = iValue;
    }

    /// <summary>
    /// Compares iId with the id saved under the player_id preference, or with 0 when that key is
    /// absent. Only when they differ does it write "bd" as the device uid to preferences and to
    /// this record, take iId and clear the sync flag. Int64.Parse throws if the stored string is
    /// not a whole number.
    /// </summary>
    public void SetBackdoor(long iId)
    {
        long iLocalId = 0;
        if (PlayerPrefs.HasKey("player_id"))
            iLocalId = Int64.Parse(PlayerPrefs.GetString("player_id"));

        if (iLocalId != iId)
        {
            PlayerPrefs.SetString("device_uid", "bd");
            m_sDeviceId = "bd";

            m_iId = iId;
            SetSynched(0);
        }
    }

    public string GetDeviceUid()
    {
        return m_sDeviceId;
    }

    public void SetSynched(int iSync)
    {
        m_iSynched = iSync;
    }

    public bool IsSynched()
    {
        return (m_iSynched == 1);
    }

    public bool IsLoaded()
    {
        return m_bLoaded;
    }

    public void Unload()
    {
        m_bLoaded = false;
    }

    public void SetTitle(string sTitle)
    {
        m_sTitle = sTitle;
    }

    public string GetTitle()
    {
        return m_sTitle;
    }

    public string Json
    {
        get {return m_sJson;}
        set {m_sJson = value;}
    }

    public string Name
    {
        get {return m_sName;}
        // Assigning a name also drops the guest name.
        set {m_sName = value; m_sGuestName = null;}
    }

    public long LastLogin
    {
        get {return m_iLastLogin;}
        set {m_iLastLogin = value;}
    }

    public long LastLogout
    {
        get {return m_iLastLogout;}
        set {m_iLastLogout = value;}
    }

    public long LastReward
    {
        get {return 0;}
        set {}
    }

    public long NextReward
    {
        get {return 0;}
        set {}
    }

    public long LastDailyQuestion
    {
        get {return m_iLastDailyQuestion;}
        set {m_iLastDailyQuestion = value;}
    }

    public int RepresentingCountryId
    {
        get {return m_iRepCountryId;}
        set { m_iRepCountryId = value; }
    }

    public int LastSeasonPlacement
    {
        get { return m_iLastSeasonPlacement; }
        set { m_iLastSeasonPlacement = value; }
    }

    public string SeasonReward
    {
        get { return m_sSeasonReward;  }
        set { m_sSeasonReward = value; }
    }

    public void SetCoin(int iCoin)
    {
        m_iCoin = iCoin;
    }

    /// <summary>
    /// True when the balance covers the cost: 50 coins covers 50 but not 51.
    /// </summary>
    public bool HasCoin(int iCoin)
    {
        return (m_iCoin >= iCoin);
    }

    /// <summary>
    /// Returns m_sName, which is null when FromJsonObject found no name key.
    /// </summary>
    public string GetName()
    {
        string sId = null;
        return sId ?? m_sName;
    }

    public int GetCoin()
    {
        return m_iCoin;
    }

    public int GetLevel()
    {
        return m_iLevel;
    }

    public void SetLevel(int iLevel)
    {
        m_iLevel = iLevel;
    }

    public void SetExperience(int iExperience)
    {
        m_iExperience = iExperience;
    }

    public int GetExperience()
    {
        return m_iExperience;
    }

    /// <summary>
    /// Negative scores are stored as 0, so -5 becomes 0. FromJsonObject writes the field directly
    /// and can leave -1 there.
    /// </summary>
    public void SetScore(int iScore)
    {
        m_iScore = Mathf.Max(0, iScore);
    }

    public int GetScore()
    {
        return m_iScore;
    }

    public void SetCurrentMission(long iValue)
    {
        m_iCurrentMission = iValue;
    }

    public long GetCurrentMission()
    {
        return m_iCurrentMission;
    }

    public void SetCurrentWorld(long iValue)
    {
        m_iCurrentWorld = iValue;
    }

    public long GetCurrentWorld()
    {
        return m_iCurrentWorld;
    }

    public string GetImageUrl()
    {
        return m_sImageUrl;
    }

    public int GetRank()
    {
        return m_iRank;
    }

    public void SetRank(int iRank)
    {
        m_iRank = iRank;
    }

    public Texture2D GetImage()
    {
        return null;
    }

    /// <summary>
    /// An unset refill (0, or -1 from JSON) is replaced by the current UTC time, which is stored
    /// and returned, so the first read starts the refill clock. Otherwise the stored ticks become a
    /// DateTime of unspecified kind.
    /// </summary>
    public DateTime GetLatestRefillDate()
    {
        long iDate = GetLatestRefill();

        if (iDate <= 0)
        {
            DateTime pDate = DateTime.UtcNow;
            SetLatestRefill(pDate);
            return pDate;
        }

        return new DateTime(iDate);
    }

    public long GetLatestRefill()
    {
        return m_iLatestRefill;
    }

    public void SetLatestRefill(long iDate)
    {
        m_iLatestRefill = iDate;
    }

    /// <summary>
    /// Converts to UTC before taking ticks, matching the UtcNow value used above. ToUniversalTime
    /// treats a DateTime of unspecified kind as local.
    /// </summary>
    public void SetLatestRefill(DateTime stDate)
    {
        m_iLatestRefill = stDate.ToUniversalTime().Ticks;
    }

    /// <summary>
    /// Has no unset check, unlike the refill getter. Zero yields default(DateTime), and a negative
    /// tick count makes the DateTime constructor throw.
    /// </summary>
    public DateTime GetLatestRewardDate()
    {
        long iDate = GetLatestReward();
        return new DateTime(iDate);
    }

    public long GetLatestReward()
    {
        return m_iLatestReward;
    }

    public void SetLatestReward(long iDate)
    {
        m_iLatestReward = iDate;
    }

    public void SetLatestReward(DateTime stDate)
    {
        SetLatestReward(stDate.ToUniversalTime().Ticks);
    }

    public DateTime GetLastDailyQuestionDate()
    {
        // Zero or less, including the JSON fallback of -1 for last_daily_question, gives
        // default(DateTime).
        if (m_iLastDailyQuestion <= 0)
            return new DateTime();

        return new DateTime(m_iLastDailyQuestion);
    }

    /// <summary>
    /// Keeps a reference to pData itself, which must be non-null. It does not set the loaded flag,
    /// unlike FromFBUserData.
    /// </summary>
    public void SetFacebookData(Solmevio.Social.Facebook.FBUserData pData)
    {
        m_pFacebookData = pData;

        m_sImageUrl    = pData.url;
        m_sName        = pData.name;
        m_sFacebookId  = pData.fbId;
        m_sGuestName = null;

        Debug.LogWarning("TODO: TriggerManager.GetInstance().TriggerOnPlayerDataReloaded(false);");
    }

    public Solmevio.Social.Facebook.FBUserData GetFacebookData()
    {
        return m_pFacebookData;
    }

    public void SetSubscriptionExpireDate(DateTime pDate)
    {
        m_iSubscriptionExpiration = pDate.Ticks;
    }

    /// <summary>
    /// Stores the parsed ticks without UTC conversion. DateTime.Parse throws on text it cannot
    /// parse.
    /// </summary>
    public void SetSubscriptionExpireDate(string sDate)
    {
        DateTime pDate = DateTime.Parse(sDate);
        m_iSubscriptionExpiration = pDate.Ticks;
    }

    public void SetSubscriptionExpireDate(long iDate)
    {
        m_iSubscriptionExpiration = iDate;
    }

    public long GetSubscriptionExpireTime()
    {
        return m_iSubscriptionExpiration;
    }

    public DateTime GetSubscriptionExpireDate()
    {
        if (m_iSubscriptionExpiration > 0)
            return new DateTime(m_iSubscriptionExpiration);

        return new DateTime();
    }

    public void SetVIP(bool bIsVip)
    {
        m_bIsVip = bIsVip;
    }

    public bool IsVIP()
    {
        return m_bIsVip;
    }

    /// <summary>
    /// Compares the expiry with UtcNow without consulting the VIP flag. When no expiry is stored
    /// the date is default(DateTime), so this returns true.
    /// </summary>
    public bool IsVIPExpired()
    {
        DateTime pDate = GetSubscriptionExpireDate();
        DateTime pNow = DateTime.UtcNow;
        return (pNow > pDate);
    }

    #region IJsonObject Members

    /// <summary>
    /// Does nothing when the helper is not initialized. Otherwise every listed field is
    /// overwritten, and absent keys give -1 for numbers and null for strings, so a level of -1 or a
    /// null name means the key was missing. It leaves the loaded flag untouched.
    /// </summary>
    public void FromJsonObject(JsonObjectHelper pJson)
    {
        if (pJson.IsInitialized())
        {
            m_iId                    = pJson.GetInt("id",             -1);
            m_iScore                 = pJson.GetInt("score",          -1);
            m_iCoin                  = pJson.GetInt("coin",           -1);
            m_iLastLogin             = pJson.GetLong("last_login",    -1);
            m_iLastLogout            = pJson.GetLong("last_logout",   -1);
            m_iLatestRefill          = pJson.GetLong("last_refill",   -1);
            m_iLevel                 = pJson.GetInt("level",          -1);
            m_iRank                  = pJson.GetInt("rank",           -1);
            m_iSynched               = pJson.GetInt("synched",        -1);
            m_iTrialTimespan         = pJson.GetLong("trialtimespan", -1);
            m_sImageUrl              = pJson.GetString("image_url",   null);
            m_sName                  = pJson.GetString("name",        null); m_sGuestName = null;
            m_sDeviceId              = pJson.GetString("device_uid",  null);
            m_sUid                   = pJson.GetString("uid",         null);
            m_sTitle                 = pJson.GetString("title",       null);

            // A fresh record that carries only fb_id, replacing any earlier social data so that
            // IsSamePlayer matches on the JSON value.
            m_pFacebookData = new Solmevio.Social.Facebook.FBUserData();

            m_pFacebookData.fbId     = pJson.GetString("fb_id",       null);

            m_iLastDailyQuestion     = pJson.GetLong("last_daily_question", -1);
            m_iRepCountryId          = pJson.GetInt("rep_country_id", -1);
            m_iLastSeasonPlacement   = pJson.GetInt("last_season_placement", -1);
            m_sSeasonReward          = pJson.GetString("season_reward", null);
        }
    }

    public void FromJson(string sJson)
    {
        JsonObjectHelper pHelper = new JsonObjectHelper(sJson);
        FromJsonObject(pHelper);
    }

    public string ToJson()
    {
        return "Todo";
    }

    #endregion

    /// <summary>
    /// An iRandom outside 0..16 (the names list has 17 entries) is replaced by a random index. The
    /// same index picks the photo from an 18-entry list, so that list's last entry is never chosen
    /// here. Integer Random.Range excludes its upper bound, so level is 1..49, score 20..599 and
    /// rank 50..1499.
    /// </summary>
    public void SetFake(int iRandom = -1)
    {
        string[] aNames = {
            "Peter Holm", "Mark Dunn", "Oscar Reyes",
            "Simon Ward", "Victor Lane", "Leo Hart", "Nathan Cole", "Ryan Stone",
            "Tom Becker", "Carl Nash", "Sam Ortiz", "Ian Porter", "Yvonne",
            "Kevin Shaw", "Owen Blake", "Paul Ridge",
			"Max Carter"
        };

        string[] aPics = {
            "http://images.example/avatars/01.jpg",
            "http://images.example/avatars/02.jpg",
            "http://images.example/avatars/03.jpg",
            "http://images.example/avatars/04.jpg",
            "http://images.example/avatars/05.jpg",
            "http://images.example/avatars/06.jpg",
            "http://images.example/avatars/07.jpg",
            "http://images.example/avatars/08.jpg",
            "http://images.example/avatars/09.jpg",
            "http://images.example/avatars/10.jpg",
            "http://images.example/avatars/11.jpg",
            "http://images.example/avatars/12.jpg",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
        };

        if (iRandom < 0 || iRandom >= aNames.Length)
            iRandom = UnityEngine.Random.Range(0, aNames.Length);

        m_iId           = UnityEngine.Random.Range(0, int.MaxValue);
        m_sName         = aNames[iRandom]; m_sGuestName = null;
        m_iLevel        = UnityEngine.Random.Range(1, 50);
        m_iScore        = UnityEngine.Random.Range(20, 600);
        m_iRank         = UnityEngine.Random.Range(50, 1500);
        m_sImageUrl     = aPics[iRandom];
    }

    /// <summary>
    /// Returns early unless the URL is exactly string.Empty or bForce is set. A null URL, which the
    /// constructors leave, also counts as present. The index check uses the 18-entry list, so an
    /// iRandom of 17 is accepted here.
    /// </summary>
    public void SetFakePhoto(int iRandom = -1, bool bForce = false)
    {
        if (m_sImageUrl != string.Empty && !bForce)
            return;

        string[] aPics = {
            "http://images.example/avatars/01.jpg",
            "http://images.example/avatars/02.jpg",
            "http://images.example/avatars/03.jpg",
            "http://images.example/avatars/04.jpg",
            "http://images.example/avatars/05.jpg",
            "http://images.example/avatars/06.jpg",
            "http://images.example/avatars/07.jpg",
            "http://images.example/avatars/08.jpg",
            "http://images.example/avatars/09.jpg",
            "http://images.example/avatars/10.jpg",
            "http://images.example/avatars/11.jpg",
            "http://images.example/avatars/12.jpg",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
            "http://webui.social.playphone.com/images/user_undef.png",
        };

        if (iRandom < 0 || iRandom >= aPics.Length)
            iRandom = UnityEngine.Random.Range(0, aPics.Length);

        _temporary_sUrl = aPics[iRandom];
        m_sImageUrl     = _temporary_sUrl;
    }

    public void SetIsPlayer(bool bIsPlayer)
    {
        m_bIsPlayer = bIsPlayer;
    }

    /// <summary>
    /// Copies name, URL and fbId and marks the record loaded. It keeps its own social record,
    /// created on first use, instead of storing pData.
    /// </summary>
    public void FromFBUserData(Solmevio.Social.Facebook.FBUserData pData)
    {
        m_sName         = pData.name;
        m_sGuestName = null;
        m_sImageUrl     = pData.url;
        m_bLoaded       = true;

        if (m_pFacebookData == null)
            m_pFacebookData = new Solmevio.Social.Facebook.FBUserData();

        m_sFacebookId             = pData.fbId;
        m_pFacebookData.fbId      = pData.fbId;
    }

    /// <summary>
    /// Social ids decide when both sides have a non-empty one, so ids 10 and 20 with equal fbId
    /// still match. Otherwise the numeric ids decide, so two records both at -1 match.
    /// </summary>
    public bool IsSamePlayer(PlayerData pAnotherPlayer)
    {
        bool bResult = false;

        if (pAnotherPlayer == null)
        {
            bResult = false;
        }
        // First try to match on Facebook id
        else if (GetFacebookData() != null
            && pAnotherPlayer.GetFacebookData() != null
            && string.IsNullOrEmpty(GetFacebookData().fbId) == false
            && string.IsNullOrEmpty(pAnotherPlayer.GetFacebookData().fbId) == false)
        {
            bResult = GetFacebookData().fbId == pAnotherPlayer.GetFacebookData().fbId;
        }
        // Otherwise compare the ids
        else
        {
            bResult = pAnotherPlayer.GetId() == GetId();
        }

        return bResult;
    }

    /// <summary>
    /// Subtracts the first-login ticks from UtcNow. With 0 ticks, the result is the time since
    /// DateTime.MinValue.
    /// </summary>
    public TimeSpan GetAccountAge()
    {
        DateTime pCreatedOn = new DateTime(m_iFirstLogin);
        DateTime pNow = DateTime.UtcNow;
        TimeSpan pTimespan = pNow - pCreatedOn;
        return pTimespan;
    }
}
