/*
 * Shows a sequence of splash images one after another, each fading in, holding and fading out, and
 * closes the window once no next image can be found or the screen is tapped. In Resource mode the
 * images are textures loaded by numbered path into a single UITexture and the alpha is applied to
 * that texture; in Reference mode they are preset widgets switched on in turn, and the alpha is
 * applied inverted to a foreground overlay. Update drives the timing through m_fSplashTimer and
 * m_iCurrentSplash, SetTextureIndex advances to the next image, and OnFinishShow hides every
 * splash, disables updates and closes the window.
 */
using UnityEngine;

using Solmevio;
using Solmevio.Collections;
using Solmevio.IO;
using Solmevio.Utils;
using Solmevio.UI;
using Solmevio.UI.Button;
using System.Linq;

public class SplashScreenWindow : UIWindow
{
    /// <summary>
    /// Resource-mode textures are loaded from the atlas folder plus this prefix plus the 1-based
    /// splash index.
    /// </summary>
    public const string PATH_PREFIX = "SplashScreen/Sprite_Background";

    public enum SEQUENCE_MODE
    {
        Resource,
        /// <summary>
        /// Resource loads numbered textures at run time; Reference uses the widgets assigned in
        /// m_vSplashes.
        /// </summary>
        Reference,
    }

    [SerializeField]
    protected SEQUENCE_MODE m_eMode = SEQUENCE_MODE.Resource;
    [SerializeField]
    protected bool m_bEnabled;

    [SerializeField]
    protected float m_fTotalDuration;
    [SerializeField]
    protected float m_fFadeDuration;

    [Header("Resource Mode")]
    [SerializeField]
    protected GameObject m_pContainerResource = null;
    [SerializeField]
    protected UITexture m_sprite = null;

    [Header("Reference Mode")]
    [SerializeField]
    protected GameObject m_pContainerReference = null;
    [SerializeField]
    protected UIWidget[] m_vSplashes = null;
    [SerializeField]
    protected UIWidget m_pForeground = null;

    /// <summary>
    /// Seconds into the current splash; SetTextureIndex sets it to 0 on a new image and
    /// OnClickScreen moves it ahead.
    /// </summary>
    protected float m_fSplashTimer = 0f;
    /// <summary>
    /// 1-based index of the shown splash; 0 means nothing has been shown yet.
    /// </summary>
    protected int m_iCurrentSplash = 0;

    public bool IsEnabled()
    {
        return this.m_bEnabled;
    }

    protected override void Update()
    {
        base.Update();

        if (!this.IsEnabled())
        {
            return;
        }

        // Runs in both modes; the per-mode work is in SetTargetAlpha, GetCurrentTarget and
        // SetTextureIndex.
        this.UpdateModeResource();
    }

    #region MODE: Resource

    protected void Start()
    {
        if (this.m_eMode == SEQUENCE_MODE.Resource)
        {
            this.StartModeResource();
        }
        else
        if (this.m_eMode == SEQUENCE_MODE.Reference)
        {
            this.StartModeReference();
        }
    }

    protected void StartModeResource()
    {
        // The atlas folder starts every texture path, so without one nothing can load and the
        // sequence ends at once.
        string strFolder = ResolutionSwitchController.GetAtlasFolder();
        if (string.IsNullOrEmpty(strFolder))
        {
            Debug.LogWarning(
                "cant setup splash, empty path from "
                + "ResolutionSwitchController.GetAtlasFolder()",

                this.gameObject
            );

            this.OnFinishShow();
            return;
        }
    }

    protected void StartModeReference()
    {
        if (this.m_vSplashes == null ||
            this.m_vSplashes.Length == 0)
        {
            Debug.LogWarning(
                "cant setup splash, m_vSplashes is empty.",

                this.gameObject
            );

            this.OnFinishShow();
        }

        // Every splash widget starts hidden; SetTextureIndex turns them on one at a time.
        for (int i = 0; i < m_vSplashes.Length; ++i)
        {
            UIWidget pWidget = this.m_vSplashes[i];
            if (pWidget != null)
            {
                pWidget.gameObject.SetActive(false);
            }
        }

        if (m_pForeground != null)
            m_pForeground.depth = 8318;
    }

    protected void UpdateModeResource()
    {
        // The first Update only selects splash 1, and timing starts on the next frame.
        if (this.m_iCurrentSplash <= 0)
        {
            this.SetTextureIndex(1);
            return;
        }

        this.m_fSplashTimer += Time.deltaTime;
        // Example with a fade of 0.5 and a total of 3: at 0.25 seconds the alpha is 0.5, from 0.5
        // to 2.5 it holds at 1, at 2.75 it is back to 0.5, and after 3 the next splash is tried.
        if (this.m_fSplashTimer <= this.m_fFadeDuration)
        {
            this.SetTargetAlpha(
                Mathf.Lerp(0f, 1f, this.m_fSplashTimer / this.m_fFadeDuration)
            );
            return;
        }

        // Past the total duration the splash is fully hidden and the next index is tried; when it
        // fails the whole show ends.
        if (this.m_fSplashTimer > this.m_fTotalDuration)
        {
            this.SetTargetAlpha(0f);

            if (this.SetTextureIndex(this.m_iCurrentSplash + 1))
            {
                return;
            }

            this.OnFinishShow();
            return;
        }

        // The fade-out takes up the last m_fFadeDuration seconds of each splash.
        float fStartFade = (this.m_fTotalDuration - this.m_fFadeDuration);
        if (this.m_fSplashTimer >= fStartFade)
        {
            this.SetTargetAlpha(
                Mathf.Lerp(
                    1f,
                    0f,
                    (this.m_fSplashTimer - fStartFade) / this.m_fFadeDuration
                )
            );
        }
        else
        {
            this.SetTargetAlpha(1f);
        }
    }

    protected void SetTargetAlpha(
        float fAlpha
    )
    {
        bool bInverted = false;
        if (this.m_eMode == SEQUENCE_MODE.Reference)
        {
            bInverted = true;
        }

        // In Reference mode the value drives a foreground that covers the splashes, so visibility
        // 0.25 becomes overlay alpha 0.75 and a fully shown splash has a transparent foreground.
        if (bInverted)
            fAlpha = 1f + -fAlpha;

        this.GetCurrentTarget().alpha = fAlpha;
    }

    protected UIWidget GetCurrentTarget()
    {
        if (this.m_eMode == SEQUENCE_MODE.Resource)
        {
            return this.m_sprite;
        }
        else
        if (this.m_eMode == SEQUENCE_MODE.Reference)
        {
            return this.m_pForeground;
        }

        return null;
    }

    public void OnClickScreen()
    {
        if (!this.IsOpen())
        {
            return;
        }

        // Jumps to the fade-out of the current image and sets the index so the next advance asks
        // for int.MaxValue, which is no valid splash in either mode, so the show ends after the
        // fade; subtracting 1 keeps the later +1 from overflowing.
        this.m_iCurrentSplash = int.MaxValue - 1;
        this.m_fSplashTimer = Mathf.Max(
            this.m_fSplashTimer,
            (this.m_fTotalDuration - this.m_fFadeDuration)
        );
    }

    public bool SetTextureIndex(
        int iIndex
    )
    {
        bool bSuccess = false;

        this.m_iCurrentSplash = iIndex;

        if (this.m_eMode == SEQUENCE_MODE.Resource)
        {
            // Example: index 2 loads the atlas folder followed by
            // "SplashScreen/Sprite_Background2"; if that texture is missing the call returns false
            // and the timer is left as it is.
            string strPath =
                ResolutionSwitchController.GetAtlasFolder() +
                PATH_PREFIX +
                iIndex.ToString();

            Texture pTexture = Resources.Load<Texture>(strPath);
            if (pTexture != null)
            {
                this.m_sprite.mainTexture = pTexture;
                this.m_sprite.alpha = 0f;
                this.m_sprite.MakePixelPerfect();
                bSuccess = true;
            }
            else
            {
                bSuccess = false;
            }

            if (bSuccess)
            {
                this.m_fSplashTimer = 0f;
            }
        }
        else
        if (this.m_eMode == SEQUENCE_MODE.Reference)
        {
            // Widgets are indexed from 0, so index 1 selects m_vSplashes[0]; showing one hides the
            // one before it.
            --iIndex;
            if (iIndex < this.m_vSplashes.Length)
            {
                var pWidget = this.m_vSplashes[iIndex];
                if (pWidget != null)
                {
                    bSuccess = true;
                    pWidget.gameObject.SetActive(true);

                    if (iIndex != 0)
                    {
                        pWidget = this.m_vSplashes[iIndex - 1];
                        if (pWidget != null)
                        {
                            pWidget.gameObject.SetActive(false);
                        }
                    }
                }
            }

            if (bSuccess)
            {
                // For the first widget the timer is set beyond the total duration, so the next
                // Update goes straight to the advance branch and moves on to index 2.
                if (iIndex == 0)
                {
                    m_fSplashTimer = this.m_fTotalDuration + 1;
                }
                else
                {
                    this.m_fSplashTimer = 0f;
                }
                
            }
        }

        return bSuccess;
    }

    protected void OnFinishShow()
    {
        if (this.m_vSplashes != null)
        {
            for (int i = 0; i < m_vSplashes.Length; ++i)
            {
                UIWidget pWidget = this.m_vSplashes[i];
                if (pWidget != null)
                {
                    pWidget.gameObject.SetActive(false);
                }
            }
        }

        // Clearing the flag makes Update return early, so nothing runs after the window has been
        // closed.
        this.m_bEnabled = false;
        this.Close();
    }

    #endregion
}
