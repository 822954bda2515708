/*
 * Persistent player profile, stored through PersistentData under a fixed file name, holding
 * identity, social link, run statistics and achievement flags. GetDisplayName builds the shown
 * name lazily and caches it in m_sDisplayName. SetName, also reached through SetFacebookData and
 * SetAccountCode, clears that cache. Guest status and the fallback name both depend on Name being
 * empty and FbId being shorter than two characters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Solmevio.Localization;
using Solmevio.Patterns;
using Solmevio.Social.Facebook;
using UnityEngine;
using Debug = UnityEngine.Debug;

[Serializable]
[DebuggerDisplay("{DebuggerDisplay}")]
public class ProfileData : PersistentData
{
    public const string FileName = "RenrenorProfileData";
 
    public int PlayerId;
    /// <summary>
    /// SerializeField keeps this protected field in Unity serialization.
    /// </summary>
    [SerializeField]
    protected string Name;
    public string Language;

    public string AccountStatus;

    public string FbId;
    public string ImageUrl;

    public string TutoJson;

    public string RenameJson;

    public int CountryId;

    public int TotalRun;
    public int BestRun;
    public string BestRunJson;

    public int Season;

    public bool FirstGame;
    public int GamesPlayed;
    public List<int> LatestDistances;

    public int ApplicationPirated;

    public int Rank;

    public long FirstLogin;

    // Payment providers
    [SerializeField]
    protected int Bemobi;
    [SerializeField]
    protected int AlternativeStores;

    // For achievements
    public bool BootsCollected;
    public bool HeadphoneCollected;
    public int MostObstaclesBroken;

    /// <summary>
    /// Cache for GetDisplayName, where null means not yet built. Changes to FbId or PlayerId do not
    /// clear it.
    /// </summary>
    protected string m_sDisplayName;

    /// <summary>
    /// PlayerId and GamesPlayed stay 0 and LatestDistances stays null.
    /// </summary>
    public ProfileData() : base(FileName)
    {
        TotalRun = 0;
        BestRun = 0;
        FirstGame = true;
        MostObstaclesBroken = 0;
        BootsCollected = false;
        HeadphoneCollected = false;
        ApplicationPirated = 0;

        m_sDisplayName = null;
    }

    public ProfileData(int totalRun, int bestRun, bool firstGame, int mostObstaclesBroken, int gamesPlayed, List<int> latestDistances, bool bootsCollected, bool headphoneCollected, int applicationPirated) : base(FileName)
    {
        TotalRun = totalRun;
        BestRun = bestRun;
        FirstGame = firstGame;
        MostObstaclesBroken = mostObstaclesBroken;
        GamesPlayed = gamesPlayed;
        LatestDistances = latestDistances;
        BootsCollected = bootsCollected;
        HeadphoneCollected = headphoneCollected;
        ApplicationPirated = applicationPirated;

        m_sDisplayName = null;
    }

    /// <summary>
    /// Returns a fresh default profile when the persisted read yields null.
    /// </summary>
    public ProfileData Load()
    {
        ProfileData data = Read<ProfileData>();
        if (data == null)
            return new ProfileData();
        return data;
    }

    public void Save()
    {
        Write();
    }

    public void Clear()
    {
        DeleteXML();
    }

    /// <summary>
    /// Matches on PlayerId alone, so two profiles both at 0 count as the same.
    /// </summary>
    public bool IsSamePlayer(ProfileData pOther)
    {
        bool bResult = false;

        if (pOther != null && pOther.PlayerId == PlayerId)
        {
            bResult = true;
        }

        return bResult;
    }

    public void SetFacebookData(FBUserData pData)
    {
        FbId = pData.fbId;
        ImageUrl = pData.url;

        SetName(pData.name);
    }

    /// <summary>
    /// Sets the name only while PlayerId is 0 or negative. Otherwise it logs a warning and leaves
    /// the name unchanged.
    /// </summary>
    public void SetAccountCode(string sCode)
    {
        if (PlayerId <= 0)
            SetName(sCode);
        else
        {
            Debug.LogWarning("SetAccountCode can't be called from a created synched");
        }
    }

    /// <summary>
    /// A non-empty Name is used directly. With no name and an FbId shorter than 2 characters, a
    /// profile matching the live Profile singleton's PlayerId gets Lokaki.GetText(275), and any
    /// other profile gets a guest name from PlayerId. An FbId of 2 or more characters also gets the
    /// guest name. "Unknown " plus the id appears only if GetText returned null, so id 42 gives
    /// "Unknown 42".
    /// </summary>
    public string GetDisplayName()
    {
        if (m_sDisplayName == null)
        {
            string sDisplayName = null;

            if (string.IsNullOrEmpty(Name))
            {
                bool bInit = false;

                if (string.IsNullOrEmpty(FbId) || FbId.Length < 2)
                {
                    if (SingletonComponent<Profile>.HasInstance() && IsSamePlayer(SingletonComponent<Profile>.GetInstance().ProfileData))
                        sDisplayName = Lokaki.GetText(275);
                    else
                        bInit = true;
                }
                else
                    bInit = true;

                if (bInit)
                    sDisplayName = GameUtility.GenerateGuestName(PlayerId);
                else if (sDisplayName == null)
                    sDisplayName = "Unknown " + PlayerId;
            }
            else
                sDisplayName = Name;

            m_sDisplayName = sDisplayName;
        }

        return m_sDisplayName;
    }

    public void SetName(string sName)
    {
        Name = sName;
        m_sDisplayName = null;
    }

    public string GetName()
    {
        return Name;
    }

    /// <summary>
    /// A profile with no name and an FbId of "7" counts as a guest, but "17" does not.
    /// </summary>
    public bool IsGuest()
    {
        bool bResult = false;

        if (string.IsNullOrEmpty(Name))
        {
            if (string.IsNullOrEmpty(FbId) || FbId.Length < 2)
            {
                bResult = true;
            }
        }

        return bResult;
    }

    public void SetBemobi(bool bBemobi)
    {
        if (bBemobi)
            Bemobi = 1;
        else
            Bemobi = 0;
    }

    public void SetAlternativeStores(bool bAlternativeStore)
    {
        if (bAlternativeStore)
            AlternativeStores = 1;
        else
            AlternativeStores = 0;
    }

    public string DebuggerDisplay
    {
        get {return string.Format("Name = \"{0}\", ID = {1}", Name ?? "(null)", PlayerId);}
    }
}
