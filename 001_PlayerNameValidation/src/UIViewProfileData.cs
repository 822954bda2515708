/*
 * Fills a pooled profile card from a ProfileData record: name, best run, rank and medal, country,
 * border style, self and premium toggles, and a portrait. SetData stores the record and refreshes
 * the score fields on every call, but redoes the name, portrait, country, border and toggles only
 * when the record is for a different player than the stored one. The portrait download does not
 * start in SetData; it sets a countdown that LateUpdate decrements only while the image widget is
 * visible, and LoadTexture then requests the download. When m_bAlwaysUpdate is set, Update
 * re-applies the stored record whenever its timer allows. OnDespawn clears the card through
 * SetData(null) before it goes back to its pool.
 */
using Solmevio.Patterns;
using Solmevio.Localization;
using Solmevio.Spawnpool;
using Solmevio.Utils;
using Solmevio.Web;

using System.Diagnostics;
using UnityEngine;

[DebuggerDisplay("{DebuggerDisplay}")]
public class UIViewProfileData : AutoReferenceMonoBehaviour, IPoolObject
{
    [SerializeField]
    protected bool m_bOnlyFirstName;

    [SerializeField]
    protected bool m_bAlwaysUpdate;

    [SerializeField]
    protected UILabel m_labelName;

    [SerializeField]
    protected UILabel m_labelEnergy;

    [SerializeField]
    protected UILabel m_labelCoin;

    [SerializeField]
    protected UILabel m_labelLevel;

    [SerializeField]
    protected UILabel m_labelBestRun;

    [SerializeField]
    protected UILabel m_labelRank;

    [SerializeField]
    protected UITexture m_textureImage;

    [SerializeField]
    protected UIViewCountryData m_pCountryDataView;

    [SerializeField]
    protected UILabel m_labelEnergyCooldown;

    [SerializeField]
    protected GameObject m_pEnergyCooldownParent;

    [SerializeField]
    protected GameObject m_pFacebook;

    [SerializeField]
    protected UIRenrenorSprite m_spritePlayerBorder;

    [SerializeField]
    protected UIWidget m_pContentImage;

    [SerializeField]
    protected UIRenrenorContentSwitch m_pMedalContent;

    [SerializeField]
    protected UIRenrenorToggledObjects m_toggleSelf;

    [SerializeField]
    protected UIRenrenorToggledObjects m_togglePremium;

    protected Transform m_tTitle;

    protected UIGrid m_pGridEnergyCooldown;

    /// <summary>
    /// Set to the portrait texture in Awake; its visibility gates the delayed portrait load. When
    /// null, LateUpdate never loads a portrait and IsContentVisible falls back to
    /// activeInHierarchy.
    /// </summary>
    protected UIWidget m_pContent;

    protected UIPlayTween m_pContentImageTween;

    protected ProfileData m_pProfileData;

    protected ClbTimingChecker m_pTimer;

    /// <summary>
    /// Visible LateUpdate frames left before LoadTexture runs; zero means no load is pending.
    /// </summary>
    protected int m_iNeedsFlagUpdate;

    //========================================  

    protected void Awake()
    {
        m_pContent = m_textureImage;
    }

    protected void Update()
    {
        // All four conditions are needed; a null record, as left by OnDespawn, stops the refresh
        // even if a timer remains.
        if (m_pTimer != null && m_pTimer.MayEndFrame(true) && m_bAlwaysUpdate && m_pProfileData != null)
        {
            SetData(m_pProfileData);
        }
    }

    protected void LateUpdate()
    {
        if (m_pContent != null && m_pContent.isVisible && m_iNeedsFlagUpdate > 0)
        {
            // From the value 2 set in SetData, the first visible LateUpdate brings it to 1 and the
            // second to 0, which loads the portrait; frames where the widget is hidden do not
            // count.
            if (--m_iNeedsFlagUpdate <= 0)
            {
                LoadTexture();
            }
        }
    }

    public void SetData(ProfileData pData)
    {
        bool bUpdateName = false;
        // A null record or a different player takes the full refresh path; the same player only
        // gets best run and rank refreshed.
        if (pData != null && pData.IsSamePlayer(m_pProfileData))
        {
            bUpdateName = false;
        }
        else
        {
            bUpdateName = true;
        }

        m_pProfileData = pData;        

        if (pData != null)
        {
            if (bUpdateName)
            {
                SetName(pData.GetDisplayName());
            }

            SetBestRun(pData.BestRun);

            SetRank(pData.Rank);

            if (m_bAlwaysUpdate)
            {
                if (m_pTimer == null)
                {
                    // Made once and kept across later calls, so repeated SetData calls do not
                    // restart the timer.
                    m_pTimer = new ClbTimingChecker(30);
                    m_pTimer.SetDelayRate(1f);
                }
            }
            else
            {
                m_pTimer = null;
            }

            if (bUpdateName)
            {
                if (m_textureImage != null)
                {
                    // Cleared first so the default avatar replaces a portrait left on a reused
                    // card until the new download replaces it.
                    m_textureImage.mainTexture = null;
                    // Works only because the texture was just cleared, since LoadDefaultAvatar
                    // does nothing on a non-empty texture.
                    LoadDefaultAvatar();
                    if (!string.IsNullOrEmpty(pData.ImageUrl))
                    {
                        // With no image URL the counter is left as is and the default avatar
                        // stays.
                        m_iNeedsFlagUpdate = 2; //delay loading the image to a later LateUpdate
                    }

                    m_textureImage.gameObject.SetActive(true);
                }

                if (m_pCountryDataView != null)
                {
                    int iCountryId = pData.CountryId;
                    m_pCountryDataView.SetCountryId(iCountryId);
                }

                bool bIsProfileMember = false;
                if (Profile.GetInstance() != null)
                {
                    // Compares the signed-in profile's record with the new one to decide the
                    // border style and the self toggle.
                    bIsProfileMember = Profile.GetInstance().ProfileData.IsSamePlayer(pData);
                }

                if (m_spritePlayerBorder != null)
                {
                    string sStyle;
                    if (bIsProfileMember)
                    {
                        sStyle = "Background-11";
                    }
                    else
                    {
                        sStyle = "Background-1";
                    }

                    m_spritePlayerBorder.SetStyle(sStyle);
                }

                if (m_toggleSelf != null)
                {
                    m_toggleSelf.SetToggle(bIsProfileMember);
                }

                SetPremiumView(pData);
            }
        }
        else if (m_textureImage != null)
        {
            // A null record clears the portrait; the timer and labels are left as they were.
            m_textureImage.mainTexture = null;
        }
    }

    public ProfileData GetProfileData()
    {
        return m_pProfileData;
    }

    public void SetName(string sName)
    {
        if (m_labelName != null)
        {
            if (m_bOnlyFirstName)
            {
                m_labelName.text = RenrenorGeneralUtility.GetFirstWord(sName);
            }
            else
            {
                m_labelName.text = sName;
            }
        }
    }

    public void SetRank(int iRank)
    {
        if (m_labelRank != null)
        {
            // The localized text's <Place> token is replaced with the formatted rank.
            string sRank = Lokaki.GetText(171).Replace("<Place>", RenrenorGeneralUtility.ThousandFormat(iRank));
            m_labelRank.text = sRank;
        }

        if (m_pMedalContent != null)
        {
            // Ranks are 1-based and medal slots 0-based, so rank 1 enables slot 0 and rank 3
            // enables slot 2.
            int iIndex = (iRank - 1);
            m_pMedalContent.SetEnabled(iIndex);
        }
    }

    public void SetBestRun(int iValue)
    {
        if (m_labelBestRun != null)
        {
            m_labelBestRun.text = RenrenorGeneralUtility.ThousandFormat(iValue);
        }
    }

    public void SetImage(Texture2D pImage)
    {
        if (m_textureImage != null)
        {
            m_textureImage.mainTexture = pImage;

            if (pImage == null)
            {
                // A null image hides the portrait object instead of showing an empty texture.
                m_textureImage.gameObject.SetActive(false);
            }
            else
            {
                m_textureImage.gameObject.SetActive(true);
            }
        }
    }

    public Texture GetPlayerImage()
    {
        return m_textureImage != null ? m_textureImage.mainTexture : null;
    }

    public bool IsImageLoaded()
    {
        bool bLoaded = false;
        if (m_textureImage != null && m_textureImage.mainTexture != null)
        {
            bLoaded = true;
        }

        return bLoaded;
    }

    public void LoadDefaultAvatar()
    {
        // Fills the default image only into an empty texture, so a portrait already shown is never
        // overwritten.
        if (m_textureImage != null && m_textureImage.mainTexture == null)
        {
            Texture2D pImage = GameUtility.GetDefaultPlayerImage();
            m_textureImage.mainTexture = pImage;
        }
    }

    public void SetFacebookVisible(bool bVisible)
    {
        if (m_pFacebook != null)
        {
            // The Facebook marker and the level label are shown as opposites, and only when the
            // Facebook object exists.
            if (bVisible)
            {
                m_pFacebook.gameObject.SetActive(true);
            }
            else
            {
                m_pFacebook.gameObject.SetActive(false);
            }

            if (m_labelLevel != null)
            {
                if (bVisible)
                {
                    m_labelLevel.gameObject.SetActive(false);
                }
                else
                {
                    m_labelLevel.gameObject.SetActive(true);
                }
            }
        }
    }

    public void SetContentImageVisbile(bool bVisible, bool bAnimate = false)
    {
        if (m_pContentImage != null)
        {
            if (bAnimate)
            {
                // The first animated call creates the tween; later calls replay it only when it is
                // idle, so a request made while it runs is dropped.
                if (m_pContentImageTween == null)
                {
                    m_pContentImageTween = RenrenorNGUITools.PlayTween(bVisible, m_pContentImage);
                }
                else if (!m_pContentImageTween.IsRunning())
                {
                    RenrenorNGUITools.PlayTween(bVisible, m_pContentImageTween);
                }
            }
            else
            {
                // Scale and alpha are reset so a tween stopped partway does not leave the image
                // shrunk or faded when it is shown without animation.
                m_pContentImage.cachedTransform.localScale = Vector3.one;
                m_pContentImage.alpha = 1f;
                m_pContentImage.gameObject.SetActive(bVisible);
            }
        }
    }

    //========================================
    // IPoolObject

    public virtual void OnSpawn()
    { }

    public virtual void OnDespawn()
    {
        // Clears the stored record and portrait so a respawned card shows nothing from its last
        // player.
        SetData(null);

        if (m_pCountryDataView != null)
        {
            m_pCountryDataView.OnDespawn();
        }
    }

    public virtual void OnDespawnIn(float fTime)
    { }

    IPool m_pool;
    public IPool PoolOwner
    {
        get { return m_pool; }
        set { m_pool = value; }
    }

    public void Despawn()
    {
        // Cards without an owning pool are destroyed instead of returned.
        if (PoolOwner != null)
            PoolOwner.Despawn(gameObject);
        else
            Destroy(gameObject);
    }

    //========================================

    protected void OnDownloadPortrait(IObjectToLoad loadedImage)
    {
        // Runs after the download; if it left the texture empty, the default avatar is put back.
        LoadDefaultAvatar();
    }

    protected void LoadTexture()
    {
        // Reset first so LateUpdate does not start a second download for the same record.
        m_iNeedsFlagUpdate = 0;

        if (m_textureImage != null && m_pProfileData != null)
        {
            // The download targets the portrait's game object with the record's URL and calls
            // OnDownloadPortrait when done.
            ImageToDownload pImageToDownload = new ImageToDownload(m_textureImage.gameObject, m_pProfileData.ImageUrl, OnDownloadPortrait);

            GameUtility.StartImageDownloadWithGif(pImageToDownload);
        }
    }

    public bool IsContentVisible()
    {
        bool bIsVisible = false;
        if (m_pContent != null)
        {
            bIsVisible = m_pContent.isVisible;
        }
        else
        {
            bIsVisible = gameObject.activeInHierarchy;
        }

        return bIsVisible;
    }

    public void SetPremiumView(ProfileData pProfileData)
    {
        if (m_togglePremium != null)
        {
            bool bIsPremium = false;
            if (pProfileData != null)
            {
                string sBestRunJson = pProfileData.BestRunJson;
                // A missing or empty best-run JSON leaves the card non-premium.
                if (!string.IsNullOrEmpty(sBestRunJson))
                {
                    BestRunData pBestRunData = new BestRunData();
                    pBestRunData.FromJson(sBestRunJson);
                    // Either shield powerup in the parsed best run marks the card premium; having
                    // both counts the same as having one.
                    if (pBestRunData.HasPowerup(PowerUpName.ConsumableBikerShield))
                    {
                        bIsPremium = true;
                    }
                    else if (pBestRunData.HasPowerup(PowerUpName.BikerShield))
                    {
                        bIsPremium = true;
                    }
                }                
            }

            m_togglePremium.SetToggle(bIsPremium);
        }        
    }

    public string DebuggerDisplay
    {
        get
        {
            // Shows the stored record's own debugger text, or "null" when the card is empty.
            return string.Format("data: {0}", GetProfileData() == null ? "null" : GetProfileData().DebuggerDisplay);
        }
    }
}
