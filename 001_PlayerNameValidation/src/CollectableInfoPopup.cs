/*
 * Shows one collectable's localized title and description and downloads its image, switching among
 * success, loading and fail content to reflect the connection state. SetData stores the
 * collectable and fills the labels but starts no download, so it must run before the popup wakes
 * for OnWake's StartDownloadImage to fetch the image. While awake, the retry-connection triggers
 * switch to the loading view when a retry starts and rerun StartDownloadImage when it finishes.
 * OnSleep resets the labels, image and button so a reused popup shows nothing from the previous
 * collectable.
 */
using UnityEngine;

public class CollectableInfoPopup : GameBasePopup
{

    //----------------------------------------------
    // Fields
    //----------------------------------------------
    [Header("CollectableInfoPopup")]
    [SerializeField] private UIRenrenorLabel     m_pTitleLabel;
    [SerializeField] private UIRenrenorLabel     m_pDescriptionLabel;
    [SerializeField] private UITexture      m_pImage;
    [SerializeField] private UIWidget       m_pImageExtents;
    [SerializeField] private UIRenrenorButton    m_pDownloadButton;

    [Header("Connection")]
    [SerializeField] private Transform      m_pContentSuccess;
    [SerializeField] private Transform      m_pContentLoading;
    [SerializeField] private Transform      m_pContentFail;

    private Collectable                     m_pCollectable;
    private RenrenorContentSwitch                 m_pContentConnection;

    //----------------------------------------------
    // Methods
    //----------------------------------------------
    protected virtual void Start()
    {
        // sets the loading text, and the loading animation
        if (m_pContentLoading != null)
        {
            // Start runs once per component, so the loading sprite is set up on first activation
            // and not again on later wakes.
            GameUtility.InitLoadingSprite(this, m_pContentLoading);
        }
    }

    protected override void OnWake()
    {
        base.OnWake();

        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnRetryConnectionStart, (pEvent) =>
        {
            ShowLoading();
        });

        Solmevio.Trigger.RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnRetryConnectionFinish, (pEvent) =>
        {
            StartDownloadImage();
        });

        StartDownloadImage();
    }

    protected override void OnClose()
    {
        base.OnClose();

        Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(this);
    }

    private void ShowLoading()
    {
        if(m_pContentLoading != null)
        {
            GetContentSwitchConnection().SetEnabled(m_pContentLoading);
        }
    }

    public void OnClickRetry()
    {
        GameUtility.RetryConnection();
    }

    protected RenrenorContentSwitch GetContentSwitchConnection()
    {
        // Builds the switch on first use from whichever of the fail, loading and success
        // transforms are assigned, then returns the same instance on every later call.
        if(m_pContentConnection == null)
        {
            m_pContentConnection = new RenrenorContentSwitch();

            if (m_pContentFail != null)
            {
                m_pContentConnection.Add(m_pContentFail);
            }

            if (m_pContentLoading != null)
            {
                m_pContentConnection.Add(m_pContentLoading);
            }

            if (m_pContentSuccess != null)
            {
                m_pContentConnection.Add(m_pContentSuccess);
            }
        }
        
        return m_pContentConnection;
    }

    private void StartDownloadImage()
    {
        // The success content is selected before the readiness check and stays up while the image
        // downloads; only a missing or unready web service replaces it with the fail content.
        if (m_pContentSuccess != null)
        {
            GetContentSwitchConnection().SetEnabled(m_pContentSuccess);
        }

        // Download File
        if(Solmevio.Patterns.SingletonComponent<Solmevio.Web.RenrenorWebServiceBase>.HasInstance() &&
           GameWebService.GetInstance().IsReady())
        {
            if(m_pDownloadButton != null)
            {
                // The download button is hidden here and shown again by DownloadCollectableImage
                // only for wallpaper collectables.
                m_pDownloadButton.gameObject.SetActive(false);
            }

            if(m_pCollectable != null && m_pImage != null)
            {
                DownloadCollectableImage();
            }
        }
        else
        {
            GetContentSwitchConnection().SetEnabled(m_pContentFail);
        }
    }

    public void SetData(Collectable pCollectable)
    {
        m_pCollectable = pCollectable;
        UpdateInfo();
    }





    private void UpdateInfo()
    {
        if(m_pCollectable != null)
        {
            if (m_pTitleLabel != null)
            {
                m_pTitleLabel.text = m_pCollectable.LocalizedTitle;
            }

            if (m_pDescriptionLabel != null)
            {
                m_pDescriptionLabel.text = m_pCollectable.LocalizedDescription;
            }
        }
    }

    protected override void OnSleep()
    {
        base.OnSleep();

        if (m_pTitleLabel != null)
        {
            m_pTitleLabel.text = string.Empty;
        }

        if (m_pDescriptionLabel != null)
        {
            m_pDescriptionLabel.text = string.Empty;
        }

        if (m_pDownloadButton != null)
        {
            m_pDownloadButton.gameObject.SetActive(false);
        }

        if (m_pImage != null)
        {
            m_pImage.mainTexture = null;
        }

        // Sleeping leaves the fail content selected, so the next wake starts from it until
        // StartDownloadImage switches away.
        GetContentSwitchConnection().SetEnabled(m_pContentFail);

        m_pCollectable = null;
    }

    private void DownloadCollectableImage()
    {
        if (m_pImage != null && m_pCollectable != null && Solmevio.Patterns.SingletonComponent<Solmevio.Web.RenrenorWebServiceBase>.HasInstance())
        {
            string url = GameWebService.GetInstance().GetCollectableImageUrl(m_pCollectable.ID);
            Solmevio.Web.ImageToDownload imageToDownload = new Solmevio.Web.ImageToDownload(m_pImage.gameObject, url, OnDownloadImage);
            // OnDownloadImage is passed as the completion callback and sizes the image once the
            // texture arrives.
            GameUtility.StartImageDownloadWithGif(imageToDownload);

            if (m_pDownloadButton != null && m_pCollectable.Type == Collectable.Category.Wallpaper)
            {
                m_pDownloadButton.gameObject.SetActive(true);
            }
        }
    }

    public void DownloadImage()
    {
        // Asks for the collectable's image URL with the extra flag set to false and opens it
        // through GameUtility; a null or empty URL opens nothing.
        string url = GameWebService.GetInstance().GetCollectableImageUrl(m_pCollectable.ID, false);

        if(!string.IsNullOrEmpty(url))
        {
            GameUtility.OpenURL(url);
        }
    }

    protected void OnDownloadImage(Solmevio.Web.IObjectToLoad loadedImage)
    {
        // No resizing happens until a texture has actually been applied to the image widget.
        if(m_pImage.mainTexture != null)
        {
            // Make it pixel perfect
            m_pImage.MakePixelPerfect();

            if (m_pImageExtents != null)
            {
                Vector2 vSize = new Vector2(m_pImage.width, m_pImage.height);

                float fRatioX = m_pImageExtents.width / vSize.x;
                float fRatioY = m_pImageExtents.height / vSize.y;

                // Scales by the smaller extents-to-image ratio so the image fits inside the
                // extents with its aspect ratio kept, growing or shrinking as needed; a 400x200
                // image in 300x300 extents gives ratios 0.75 and 1.5 and becomes 300x150.
                float fMinRatio = Mathf.Min(fRatioX, fRatioY);

                vSize *= fMinRatio;

                m_pImage.width = Mathf.RoundToInt(vSize.x);
                m_pImage.height = Mathf.RoundToInt(vSize.y);
            }
        }
    }
}
