using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;

using Solmevio;
using Solmevio.CoroutineTrees;
using Solmevio.Localization;
using Solmevio.PlayerSegmentSystem;
using Solmevio.Patterns;
using Solmevio.Social.Facebook;
using Solmevio.Social.GameCenter;
using Solmevio.Trigger;
using Solmevio.UI;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;
using Solmevio.Web;

using Skill;


/// <summary>
/// To be used for static game helper functions which can be called anywhere and do
/// not belong to a special game logic like AudioUtility
/// 
/// Try to implenent this class as progressively as possible, derivation could be
/// used like many other utility classes
/// </summary>
public abstract class GameUtility
{
  #region Time

  /// <summary>
  /// Return a readable date format string
  /// </summary>
  /// <param name="iTicks">period in .Net Ticks</param>
  public static string ToDateFormat(long iTicks, bool bUnprecise = false, int iMaxUnit = 0, bool bSeparate = false)
  {
    TimeSpan tLeft = new TimeSpan(iTicks);

    StringBuilder iText = new StringBuilder(string.Empty);
    int iUnitCount = 0;

    if (iMaxUnit <= 0)
    {
      iMaxUnit = (int)EDateUnit.All;
    }

    // Days
    if (tLeft.Days > 0)
    {
      iText.Append(Lokaki.GetText((int)ELokakiStrings.DURATION_DAYS).Replace("<value>", tLeft.Days.ToString()));
      iUnitCount++;
    }

    if (iUnitCount >= iMaxUnit)
    {
      return iText.ToString();
    }

    // Hours
    if (tLeft.Hours > 0)
    {
      if (bSeparate && iText.Length > 0)
      {
        iText.Append(' ');
      }

      iText.Append(Lokaki.GetText((int)ELokakiStrings.DURATION_HOURS).Replace("<value>", tLeft.Hours.ToString()));
      iUnitCount++;
    }

    if (iUnitCount >= iMaxUnit)
    {
      return iText.ToString();
    }

    if (bUnprecise)
    {
      // Minutes
      if (tLeft.Minutes > 0 || iText.Length == 0)
      {
        if (bSeparate && iText.Length > 0)
        {
          iText.Append(' ');
        }

        iText.Append(Lokaki.GetText((int)ELokakiStrings.DURATION_MINUTES).Replace("<value>", Mathf.Max(1, tLeft.Minutes).ToString()));
      }
    }
    else
    {
      // Min
      if (tLeft.Minutes > 0)
      {
        if (bSeparate && iText.Length > 0)
        {
          iText.Append(' ');
        }

        iText.Append(Lokaki.GetText((int)ELokakiStrings.DURATION_MINUTES).Replace("<value>", tLeft.Minutes.ToString()));
        iUnitCount++;
      }

      if (iUnitCount >= iMaxUnit)
      {
        return iText.ToString();
      }

      // Sec
      if (tLeft.Seconds > 0 || iText.Length == 0)
      {

        int iSeconds = tLeft.Seconds;
        if (iText.Length == 0)
        {
          iSeconds++;
        }

        if (bSeparate && iText.Length > 0)
        {
          iText.Append(' ');
        }

        iText.Append(Lokaki.GetText((int)ELokakiStrings.DURATION_SECONDS).Replace("<value>", iSeconds.ToString()));
      }
    }

    return iText.ToString();
  }

  public static string ToDateFormat(long iTicks, int iMaxUnit, bool bSeparate = false)
  {
    return ToDateFormat(iTicks, false, iMaxUnit, bSeparate);
  }

  public static string ToDateFormatFloat(float fSeconds, bool bUnprecise = false, int iMaxUnit = 0, bool bSeparate = false)
  {
    long iTicks = TimeSpan.FromSeconds(fSeconds).Ticks;
    return ToDateFormat(iTicks, bUnprecise, iMaxUnit, bSeparate);
  }

  #endregion // Time

  #region Stuff

  /// <summary>
  /// Fades in the given sound out during fromDuration and fades the new sound in during toDuration
  /// If the audio clip is already playing - no new instance of this clip will be created
  /// </summary>
  public static void PlayBGM(string sNewBGM)
  {
    RenrenorAudioList.AudioItem pNewMusic = RenrenorAudioList.GetInstance().GetAudioByName(sNewBGM);
    AudioSource pNewBGM = null;

    if (pNewMusic != null)
    {
      pNewBGM = pNewMusic.GetAudioSource();
    }

    float fNewBGMVolume = 0.5f;
    float fFadeInTime = 0.5f;
    float fFadeOutTime = 0.3f;

    MusicPlayer.TogglePlaySoundWithFade(pNewBGM, fNewBGMVolume, fFadeInTime, fFadeOutTime);

    return;
  }

  public static string GetPlatform()
  {
    string sPlatform = "Android";

    return sPlatform;
  }

  protected static GenericPopup m_pExitPopup;

  /// <summary>
  /// Show a confirm popup to leave the game asking "Are you sure to leave?"
  /// </summary>
  public static void ShowConfirmExitGamePopup()
  {
    if (IsWebPlatform())
    {
      if (Tutorial.IsRunning())
      {
      }
      else
      {
        GameWebPlatformUtility.ShowDownloadPopup();
      }
    }
    else
    {
      if (m_pExitPopup != null && m_pExitPopup.IsOpen())
      {
        m_pExitPopup.Close();
        m_pExitPopup = null;

        return;
      }

      GenericPopup pPopup = GenericPopup.Spawn();
      if (pPopup == null)
      {
        return;
      }

      pPopup.ShowYesCancel(Lokaki.GetText((int)ELokakiStrings.POPUP_TITLE_CONFIRM)
        , Lokaki.GetText((int)ELokakiStrings.MESSAGE_CONFIRM_EXIT)
        , Lokaki.GetText((int)ELokakiStrings.POPUP_BTN_YES)
        , Lokaki.GetText((int)ELokakiStrings.POPUP_BTN_NO)
        , () =>
        {
          Scheduler.Execute(MakeBlackScreen());
        }, null);

      pPopup.SetOnCloseDelegate(delegate ()
      {
        m_pExitPopup = null;
      });

      m_pExitPopup = pPopup;
    }
  }

  protected static IEnumerator MakeBlackScreen()
  {
    UISprite pImg = UIPopupManager.GetInstance().GetBackgroundsPool().Spawn<UISprite>();
    if (pImg != null)
    {
      pImg.Color = Color.black;
      pImg.transform.parent = UIPopupManager.GetInstance().GetMainPanelParent();
      pImg.transform.localScale = 5 * Vector3.one;

      UIPanel pShadowPanel = NGUITools.AddMissingComponent<UIPanel>(pImg.gameObject);
      pShadowPanel.depth = 999;

      ClbFade.DoAlpha(pImg, EZAnimation.ANIM_MODE.By, 0, 1, EZAnimation.linear, 0.25f, 0);
    }

    yield return new WaitForSecondsRealTime(0.3f);

    Application.Quit();
  }

  public static GenericPopup GetNoConnectionPopup()
  {
    GenericPopup pPopup = GenericPopup.SpawnConfirm(Lokaki.GetText((int)ELokakiStrings.POPUP_TITLE_CONFIRM), Lokaki.GetText((int)ELokakiStrings.MESSAGE_UI_NO_CONNECTION));
    return pPopup;
  }

  #endregion // Stuff

  #region Player Filter

  public static T[] FilterPlayerName<T>(List<T> lPlayers, string sNameFilter) where T : INamedObject
  {
    if (lPlayers == null)
    {
      return null;
    }

    if (sNameFilter.Trim().Equals(""))
    {
      return lPlayers.ToArray();
    }

    List<T> lFilteredPlayer = new List<T>(lPlayers.Count);

    string sWordRegex = GetRegexMatchAllWords(sNameFilter);

    for (int i = 0; i < lPlayers.Count; i++)
    {
      T pContact = lPlayers[i];
      if (pContact == null)
      {
        continue;
      }

      bool bIsMatch = false;
      string sName = pContact.GetName();

      try
      {
        bIsMatch = Regex.IsMatch(pContact.GetName(), sWordRegex, RegexOptions.IgnoreCase);
      }
      catch (ArgumentException)
      {
        bIsMatch = sName.Contains(sNameFilter);
      }

      if (bIsMatch)
      {
        lFilteredPlayer.Add(pContact);
      }
    }

    return lFilteredPlayer.ToArray();
  }

  public static string GetRegexMatchAllWords(string sWords)
  {
    sWords = sWords.Trim();
    sWords = Regex.Replace(sWords, @"[ ]+", " ", RegexOptions.IgnoreCase);

    char[] cDelimiter = { ' ' };
    string[] sWordsArray = sWords.Split(cDelimiter);

    StringBuilder pSBRegex = new StringBuilder(string.Empty);

    for (int i = 0; i < sWordsArray.Length; i++)
    {
      pSBRegex.Append("(?=.*").Append(Regex.Escape(sWordsArray[i])).Append(")");
    }

    return pSBRegex.ToString();
  }

  #endregion // Player Filter

  #region User Guest

  /// <summary>
  /// Generates a guest name based on a id
  /// </summary>
  public static string GenerateGuestName(int iPlayerId)
  {
    // Create unique key per player based on player id hashed to 8 digits
    string sGuestId = RenrenorGeneralUtility.ToMD5(iPlayerId.ToString()).Substring(0, 8);

    return Lokaki.GetText((int)ELokakiStrings.GUESTS).Replace("<id>", sGuestId);
  }

  #endregion // User Guest

  #region Parser

  public static int GetIntegerInString(string sText)
  {
    //read the first integer on the string: \d+ means any numbers
    MatchCollection cCollection = Regex.Matches(sText, @"\d+");
    int iNumber = 0;

    //take the first match
    for (int i = 0; i < cCollection.Count; i++)
    {
      int iTmpNumber = 0;
      if (int.TryParse(cCollection[i].Value, out iTmpNumber))
      {
        iNumber = iTmpNumber;
        break;
      }
    }

    return iNumber;
  }

  #endregion // Parser

  #region Image Download

  /// <summary>
  /// Start image download
  /// </summary>
  public static void StartImageDownloadWithGif(ImageToDownload pImageToDownload, bool bCopySize = false)
  {
    pImageToDownload.m_Callback += OnDownloadImage;
    UtilityWWW.ADD_RESULT eAddResult = UtilityWWW.AddToList(pImageToDownload);

    UITexture pImage = pImageToDownload.GetUITexture();

    if (eAddResult == UtilityWWW.ADD_RESULT.ISLOADED)
    {
      ClbFade.DoAlpha(pImage, EZAnimation.ANIM_MODE.By, 0, 1, EZAnimation.linear, 0.2F);
    }
    else
    {
      if (pImage.mainTexture == null)
      {
        Transform pHolder = pImage.cachedTransform;
        if (pHolder != null)
        {
          // Custom enable
          UISpriteAnimation pComponent = LoadingUtility.InitSprite(pImage, pHolder, pHolder.localPosition);
          if (pComponent != null)
          {
            LoadingUtility.SetVisible(pImage, true);
            if (pComponent.GetSprite() != null)
            {
              pComponent.GetSprite().depth = pImage.depth + 1;

              if (bCopySize)
              {
                float fOriginalSize = pComponent.GetSprite().width;
                float fMinImgSize = Mathf.Min(pImage.width, pImage.height);
                if (Mathf.Approximately(fMinImgSize, 0))
                {
                  return;
                }

                float fRatio = fOriginalSize / fMinImgSize;
                int iNewSize = Mathf.RoundToInt(fOriginalSize / fRatio);

                pComponent.GetSprite().width = iNewSize;
                pComponent.GetSprite().height = iNewSize;
              }
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Method to download the image
  /// </summary>
  /// <param name="loadedImage">return image</param>
  protected static void OnDownloadImage(IObjectToLoad loadedImage)
  {
    bool bUnloaded = false;
    if (loadedImage.GetLoadState() == UtilityWWW.LOAD_STATE.LOADED ||
      loadedImage.GetLoadState() == UtilityWWW.LOAD_STATE.UNLOADED)
    {
      UITexture pImage = ((ImageToDownload)loadedImage).GetUITexture();
      ClbFade.DoAlpha(pImage, EZAnimation.ANIM_MODE.By, 0, 1, EZAnimation.linear, 0.2F);
    }
    else if (loadedImage.GetLoadState() == UtilityWWW.LOAD_STATE.PERM_ERROR)
    {
      if (loadedImage.GetLoader() != null)
      {
        string sError = loadedImage.GetLoader().GetError();

        if (sError.StartsWith("404 Not Found"))
        {
        }
      }
    }
    else
    {
      UtilityWWW.AddToList(loadedImage);
      bUnloaded = true;
    }

    // Disable
    if (!bUnloaded)
    {
      UITexture pImage = ((ImageToDownload)loadedImage).GetUITexture();
      UISpriteAnimation pComponent = LoadingUtility.SetVisible(pImage, false);
      if (pComponent != null)
      {
        GameObject.Destroy(pComponent.gameObject);
      }
    }
  }

  public static void InitLoadingSprite(Component pComponent, Transform tTarget)
  {
    if (tTarget != null)
    {
      UISpriteAnimation pCustom = LoadingUtility.InitSprite(pComponent, tTarget);
      if (pCustom != null)
      {
        if (pCustom.GetSprite() != null)
        {
          pCustom.GetSprite().cachedTransform.SetParent(tTarget, false);
          pCustom.GetSprite().depth = 99;

          LoadingUtility.SetVisible(pComponent, true);
        }
      }
    }
  }

  #endregion // Image Download

  #region URL

  public static void OpenURL(string sURL)
  {
    const string sWebViewTag = "webview:";
    int iPos = sURL.IndexOf(sWebViewTag);

    if (iPos != -1)
    {
      // Custom Implementation
      WebViewPopup.OpenUrl(sURL.Substring(sWebViewTag.Length));
    }
    else if (Application.platform == RuntimePlatform.WebGLPlayer)
    {
      RenrenorWebGL.OpenURL(sURL);
    }
    else
    {
      Application.OpenURL(sURL);
    }
  }

  public static string ParseURLTags(string sURL)
  {
    // -------------
    // Get strings
    ProfileData pProfileData = SingletonComponent<Profile>.GetInstance().ProfileData;
    int iPlayerId = pProfileData.PlayerId;
    string sFacebookId = pProfileData.FbId;
    string sSystemLanguage = Lokaki.GetSystemLanguage().ToString();
    string sAppLanguage = Lokaki.GetUsingLanguage().ToString();
    string sPlatform = Application.platform.ToString();

    string sCi = GameWebService.GetInstance().GetCi();

    // -------------
    sURL = sURL
      .Replace("%PLAYER_ID%", iPlayerId.ToString())
      .Replace("%FACEBOOK_ID%", sFacebookId)
      .Replace("%SYSTEM_LANGUAGE%", sSystemLanguage)
      .Replace("%APP_LANGUAGE%", sAppLanguage)
      .Replace("%PLATFORM%", sPlatform)
      .Replace("%ORIENTATION%", Input.deviceOrientation.ToString())
      .Replace("%CI%", sCi)
      ;

    return sURL;
  }

  #endregion // URL

  #region Device Info

  public static string GetIOSDeviceGeneration()
  {
    string sGeneration = string.Empty;
#if !UNITY_EDITOR && UNITY_IOS
		sGeneration = iPhone.generation.ToString();
#endif
    return sGeneration;
  }

  public static string GetIOSDeviceSystemVersion()
  {
    string sSystemVersion = string.Empty;
#if !UNITY_EDITOR && UNITY_IOS
    sSystemVersion = UnityEngine.iOS.Device.systemVersion;
#endif
    return sSystemVersion;
  }

  #endregion // Device Info

  #region Enum

  /// <summary>
  /// Get defined color of element
  /// </summary>
  /// <param name="eEnum">Enum requested</param>
  /// <returns>color</returns>
  public static RenrenorColor GetEnumColor(Enum eEnum)
  {
    RenrenorColor eColor;

    if (eEnum == null)
    {
      eColor = Color.white;
    }
    else
    {
      Type eEnumType = eEnum.GetType();
      string sStyleStringId = eEnumType.Name + "." + eEnum.ToString();

      SpriteStyle pStyle = SpriteStyleManager.GetInstance().GetStyle(sStyleStringId);

      if (pStyle == null)
      {
        sStyleStringId = eEnumType.Name;
        pStyle = SpriteStyleManager.GetInstance().GetStyle(sStyleStringId);
      }

      if (pStyle != null)
      {
        eColor = pStyle.GetColor(0);
      }
      else
      {
        eColor = Color.white;
      }
    }

    return eColor;
  }

  #endregion // Enum

  #region Powerup

  public static string GetPowerupName(PowerUpName ePowerup)
  {
    string sText = null;

    if (SingletonClass<PowerupDataManager>.GetInstance() != null)
    {
      PowerupDataManager.PowerupItem pPowerupObj = SingletonClass<PowerupDataManager>.GetInstance().GetPowerupByName(ePowerup);
      if (pPowerupObj != null)
      {
        int iTitleID = pPowerupObj.pItemData.TitleId;
        sText = Lokaki.GetText(iTitleID);
      }
    }

    if ((sText == null))
    {
      sText = ePowerup.ToString();
    }

    return sText;
  }

  #endregion // Powerup

  #region Currency

  public static int CalcSoftToHardCurrency(int resources)
  {
    float[] vSoftTable = GameServerDefs.GetData().GetConversionRangeSoftValue();
    float[] vHardTable = GameServerDefs.GetData().GetConversionRangeHardValue();

    if (resources < 0) { return (-1); }
    if (resources == 0) { return 0; }
    if (resources <= vSoftTable[0]) { return Mathf.RoundToInt(vHardTable[0]); }

    // Previous proportion and get the value it'll be
    for (int i = 1; i < vSoftTable.Length - 1; i++)
    {
      if (resources <= vSoftTable[i])
      {
        return Mathf.FloorToInt((resources - vSoftTable[i - 1]) / ((vSoftTable[i] - vSoftTable[i - 1]) / (vHardTable[i] - vHardTable[i - 1])) + vHardTable[i - 1]);
      }
    }

    // Last set
    int n = vSoftTable.Length;
    int hn = vHardTable.Length;
    return Mathf.FloorToInt((resources - vSoftTable[n - 2]) / ((vSoftTable[n - 1] - vSoftTable[n - 2]) / (vHardTable[hn - 1] - vHardTable[hn - 2])) + vHardTable[hn - 2]);
  }

  #endregion // Currency

  #region Shop

  public static ShopItemData GetCheaperIapPack()
  {
    ShopItemData[] vItems = GameDataReaderUtility.GetShopItemDataAll();

    ShopItemData pMinItem = null;
    for (int i = 0; i < vItems.Length; i++)
    {
      ShopItemData pItem = vItems[i];
      if (pItem.IsIAPPack())
      {
        float fItemPrice = pItem.GetPrice();
        if (fItemPrice > 0)
        {
          if (pMinItem == null)
          {
            pMinItem = pItem;
          }
          else if (fItemPrice < pMinItem.GetPrice())
          {
            pMinItem = pItem;
          }
        }
      }
    }

    return pMinItem;
  }

  /// <summary>
  /// Retrieve power up icon sprite
  /// </summary>
  /// <param name="sName">power up display name id</param>
  /// <returns>sprite of the icon</returns>
  public static Sprite GetPowerupTexture(string sName)
  {
    Sprite pSprite = null;

    sName = "Powerup_" + sName;

    pSprite = SpriteResources.GetSprite(sName);

    return pSprite;
  }

  public static Texture2D GetDefaultPlayerImage()
  {
    Texture2D pDefaultImage = null;

    string sDefaultTextureName = "GUI/Textures/sprite-photo-default";
    pDefaultImage = Resources.Load<Texture2D>(sDefaultTextureName);

    return pDefaultImage;
  }

  #endregion // Shop

  #region Gameplay

  public static void LoadGame()
  {
    if (UnityEngine.SceneManagement.SceneManager.GetSceneByName("RunnerTemplate").isLoaded)
    {
      UIWindowManager.OpenWindow<GameplayHUDWindow>();

      GameCycle.PreloadGame(GameMode.Normal);
      GameCycle.InitGame(GameMode.Normal);
    }
    else
    {
      RenrenorCoroutineTrees pCoroutineTree = UnityEngine.Object.FindObjectOfType<RenrenorCoroutineTrees>();
      if (pCoroutineTree != null)
      {
        string sTreeID = "LoadGameplay";

        if (pCoroutineTree.IsTreeExecuting(sTreeID))
        {
          pCoroutineTree.InterruptTreeExecution(sTreeID);
        }

        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnStartLoadingGameplay);

        pCoroutineTree.ExecuteTree(sTreeID, sTreeID, LoadingStopped, LoadingStopped);
      }
    }
  }

  private static void LoadingStopped()
  {
    RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnEndLoadingGameplay);
  }

  #endregion // Gameplay

  #region Powerup Popup

  // Open select powerup popup
  public static ConsumablePowerPopup OpenSelectPowerup(PowerupDataManager.PowerupItem[] vPowerups, Action<PowerupDataManager.PowerupItem> delOnSelect = null, float? fCustomTimer = null)
  {
    ConsumablePowerPopup pPopup = UIPopupManager.GetPopup<ConsumablePowerPopup>(false);
    if (pPopup != null)
    {
      pPopup.SetPowerup(vPowerups);
      pPopup.AddSelectDelegate(delOnSelect);

      float fMaxTime;
      if (fCustomTimer.HasValue)
      {
        fMaxTime = fCustomTimer.Value;
      }
      else
      {
        fMaxTime = GameServerDefs.GetData().GetSelectPowerupTime();
      }

      pPopup.SetMaxTime(fMaxTime);

      pPopup.Open();
    }

    return pPopup;
  }

  #endregion // Powerup Popup

  #region Powerup

  public static void SortPowerup(List<PowerupDataManager.PowerupItem> lPowerup)
  {
    if (lPowerup != null)
    {
      lPowerup.Sort(delegate (PowerupDataManager.PowerupItem x, PowerupDataManager.PowerupItem y)
      {
        // UI Priority for custom display
        int iResultX = x.pItemData.UIPriority;
        int iResultY = y.pItemData.UIPriority;
        int iResult = iResultY.CompareTo(iResultX);

        if (iResult == 0)
        {
          // Item
          iResultX = (int)x.pItemData.Category;
          iResultY = (int)y.pItemData.Category;

          iResult = iResultX.CompareTo(iResultY);
        }

        return iResult;
      });
    }
  }

  #endregion // Powerup

  #region Power Up Item
  public static bool MayBuyPowerup(PowerupDataManager.PowerupItem pPowerup)
  {
    bool bMayBuy = false;

    // Wait until Wallet is initialized
    if (SingletonComponent<Wallet>.HasInstance())
    {
      PowerupData.PowerupXmlReader.ItemLevel pLevelBuy = pPowerup.GetItemLevelBuy();
      if (pLevelBuy != null)
      {
        // Check if I can Buy
        bMayBuy = Wallet.HasCurrency(pLevelBuy.CurrencyType, pLevelBuy.ObsPrice);
      }
    }

    return bMayBuy;
  }

  public static void DoBuyPowerupProcess(PowerupDataManager.PowerupItem pPowerup, Action<bool> OnPowerupBought = null)
  {
    if (pPowerup == null)
    {
      if (OnPowerupBought != null)
      {
        OnPowerupBought(false);
      }

      return;
    }

    PowerupData.PowerupXmlReader.ItemLevel pLevelBuy = pPowerup.GetItemLevelBuy();
    if (pLevelBuy != null)
    {
      if (pLevelBuy.CurrencyType == SHOP_ITEM_CURRENCY.SOFT_CURRENCY)
      {
        int iPrice = pLevelBuy.ObsPrice;

        // The shortfall is taken before the conversion and the purchase change the wallet.
        int iNeed = iPrice - Wallet.CurrentSoftCurrency;
        int iNeedHC = GameUtility.CalcSoftToHardCurrency(iNeed);
        GameUtility.ShowHardCurrencyConversion(iPrice, delegate (bool bNeedToConvert)
        {
          // Buy using softcurrency and convert if need
          SingletonClass<PowerupDataManager>.GetInstance().BuyPowerup(pPowerup, delegate (bool bSuccess)
          {
            if (bNeedToConvert)
            {
              // Send Analytics
              // For scenario in where hard is converted to soft in order to buy an item

              RenrenorTriggerManager.TriggerEvent(AnalyticsEvents.ConvertedHardCurrencytoSoftCurrency, iNeedHC, iNeed, pPowerup);
            }

            if (OnPowerupBought != null)
            {
              OnPowerupBought(bSuccess);
            }
          });
        });

        return;
      }
      else if (pLevelBuy.CurrencyType == SHOP_ITEM_CURRENCY.HARD_CURRENCY)
      {
        int iPrice = pLevelBuy.ObsPrice;
        if (!GameUtility.ShowConfirmGoToShopping(iPrice))
        {
          SingletonClass<PowerupDataManager>.GetInstance().BuyPowerup(pPowerup, OnPowerupBought);
          return;
        }
      }
    }

    if (OnPowerupBought != null)
    {
      OnPowerupBought(false);
    }
  }

  public static bool ShowHardCurrencyConversion(int iResource, Action<bool> delProceed)
  {
    // Wait until Wallet is initialized
    if (!SingletonComponent<Wallet>.HasInstance())
    {
      return false;
    }

    int iNeededCurrency = iResource - Wallet.CurrentSoftCurrency;

    if (iNeededCurrency <= 0)
    {
      delProceed(false);
      return false;
    }
    else
    {
      bool bCanShowPopup = true;

      int iHardCost = CalcSoftToHardCurrency(iNeededCurrency);
      if (!HasShoppingIAP() && !Wallet.HasCurrency(SHOP_ITEM_CURRENCY.HARD_CURRENCY, iHardCost))
      {
        // Cancel. Insufficient currency
        bCanShowPopup = false;
      }

      if (bCanShowPopup)
      {
        // The needed currency is mainly soft for T1.
        SHOP_ITEM_CURRENCY eCurrencyNeeded = SHOP_ITEM_CURRENCY.SOFT_CURRENCY;

        SHOP_ITEM_CURRENCY eCurrencyCost = SHOP_ITEM_CURRENCY.HARD_CURRENCY;

        // Cost
        string sMessage = Lokaki.GetText((int)ELokakiStrings.MESSAGE_CONFIRM_INSUFFICIENT_COST);

        RenrenorColor eColor = GameUtility.GetEnumColor(eCurrencyCost);
        string sCost = ((long)iHardCost).ThousandFormat().BuildColouredText(eColor);
        string sCostName = Lokaki.GetEnumLokakiText(eCurrencyCost).BuildColouredText(eColor);
        sMessage = sMessage.Replace("<CostPrice>", sCost).Replace("<CostName>", sCostName);

        string sTitle;
        PrepareInsufficientResourceTexts(out sTitle, ref sMessage, eCurrencyNeeded, iNeededCurrency);

        GenericPopup pPopup = GenericPopup.SpawnYesCancel(sTitle, sMessage, null, null
  , delegate ()
  {
    if (GameUtility.ShowConfirmGoToShopping(iHardCost))
    {
      return;
    }

    // Confirm
    Wallet.UseCurrency(eCurrencyCost, iHardCost);
    // Use this so it sends Analytics
    Wallet.AddCurrency(eCurrencyNeeded, iNeededCurrency, Wallet.CurrencyOrigin.Bought);

    delProceed(true);
  }, null);

        if (pPopup != null)
        {
          pPopup.SetConfirmCurrency(eCurrencyCost, iHardCost);
        }
      }
      else
      {
        // Insufficient??
        string sTitle;
        string sMessage = Lokaki.GetText((int)ELokakiStrings.GUI_CONFIRM_INSUFFICIENT_INGAME_STORE);
        PrepareInsufficientResourceTexts(out sTitle, ref sMessage, SHOP_ITEM_CURRENCY.SOFT_CURRENCY, iNeededCurrency);

        GenericPopup.SpawnConfirm(sTitle, sMessage);
      }
    }

    return true;
  }

  public static bool ShowConfirmGoToShopping(int iCash)
  {
    // Wait until Wallet is initialized
    if (!SingletonComponent<Wallet>.HasInstance())
    {
      return false;
    }

    GenericPopup pPopup = null;
    int iNeededCurrency = iCash - Wallet.CurrentHardCurrency;

    if (iNeededCurrency > 0)
    {
      string sTitle, sMessage;

      bool bCanBuyIAP = HasShoppingIAP();
      if (!bCanBuyIAP)
      {
        sMessage = Lokaki.GetText((int)ELokakiStrings.GUI_CONFIRM_INSUFFICIENT_INGAME_STORE);
      }
      else
      {
        sMessage = Lokaki.GetText((int)ELokakiStrings.GUI_CONFIRM_INSUFFICIENT);
      }

      PrepareInsufficientResourceTexts(out sTitle, ref sMessage, SHOP_ITEM_CURRENCY.HARD_CURRENCY, iNeededCurrency);

      if (!bCanBuyIAP)
      {
        pPopup = GenericPopup.SpawnConfirm(sTitle, sMessage);
      }
      else
      {
        pPopup = GenericPopup.SpawnYesCancel(sTitle, sMessage, null, null, OnClickConfirmGoToShopping);
      }
    }

    return pPopup != null;
  }

  protected static void OnClickConfirmGoToShopping()
  {
    // Open shopping
    StorePopup pPopup = UIPopupManager.OpenPopup<StorePopup>();
    if (pPopup != null)
    {
      // Show IAP tab
      pPopup.SetTab(StorePopup.SECTION.IAP);
    }
  }

  protected static void PrepareInsufficientResourceTexts(out string sTitle, ref string sText, SHOP_ITEM_CURRENCY eCurrency, int iNeededCash)
  {
    string sResourceName = Lokaki.GetEnumLokakiText(eCurrency);
    sTitle = Lokaki.GetText((int)ELokakiStrings.GUI_CONFIRM_INSUFFICIENT_TITLE).Replace("<ResourceName>", sResourceName);

    RenrenorColor eColor = GameUtility.GetEnumColor(eCurrency);
    sResourceName = sResourceName.BuildColouredText(eColor);
    string sNeeded = ((long)iNeededCash).ThousandFormat().BuildColouredText(eColor);

    if (string.IsNullOrEmpty(sText))
    {
      sText = Lokaki.GetText((int)ELokakiStrings.GUI_CONFIRM_INSUFFICIENT);
    }

    sText = sText.Replace("<Amount>", sNeeded).Replace("<ResourceName>", sResourceName);
  }
  #endregion // Power Up Item


  /// <summary>
  /// Returns whether an in-game upgrade is available to be bought.
  /// </summary>
  public static bool HasUpgradeAvailable()
  {
    bool bHasUpgrade = false;

    // Wait until Wallet is initialized
    if (SingletonComponent<Wallet>.HasInstance())
    {
      List<PowerupDataManager.PowerupItem> lAvailablePowerups = SingletonClass<PowerupDataManager>.GetInstance().GetUpgradablePowerupItem();
      for (int i = 0; i < lAvailablePowerups.Count; i++)
      {
        PowerupDataManager.PowerupItem pCurrentItem = lAvailablePowerups[i];

        // Should never try to buy max level
        if (!pCurrentItem.IsMaxLevel() && GameUtility.MayBuyPowerup(pCurrentItem))
        {
          bHasUpgrade = true;
          break;
        }
      }
    }

    return bHasUpgrade;
  }

  #region Debug
  public static void ShowDebugInfoPopup()
  {

    string sTitle = Lokaki.GetText((int)ELokakiStrings.POPUP_TITLE_INFO);
    List<string> lInfo = new List<string>();

    ProfileData pPlayerSave = PlayerDataManager.GetData().ProfileData;
    RenrenorSocialGameCenter pGameCenter = RenrenorDirect.GameCenter;

    string[] vStr = {
      "==> Build Info (From Buildhost)"
      , "GAME_ID: " + 40
      , "GAME_VERSION_NUMBER: " + Defs.GAME_VERSION_NUMBER
      , "IsBemobi: " + IsBemobiBuild()
      , "IsAlternativeStores: " + IsAlternativeStores()

      , "Loads XML From Server[" + GameDataDownloader.IsDownloadFromServer() + "]"
      , "------------------------device"
      , "deviceName: " + SystemInfo.deviceName
      , "deviceModel: " + SystemInfo.deviceModel
      , "deviceType: " + SystemInfo.deviceType
      , "deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier
      , "------------------------ graphics"
      , "graphicsDeviceID: " + SystemInfo.graphicsDeviceID
      , "graphicsDeviceName: " + SystemInfo.graphicsDeviceName
      , "graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor
      , "graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion
      , "graphicsMemorySize: " + SystemInfo.graphicsMemorySize
      , "graphicsPixelFillrate: " + SystemInfo.graphicsPixelFillrate
      , "graphicsShaderLevel: " + SystemInfo.graphicsShaderLevel

      , "------------------------ user"
      , "id: " + (( pPlayerSave == null ) ? "null" : pPlayerSave.PlayerId.ToString())
      , (pGameCenter == null)
      ? "GC: null"
      : "GC: autenticated[" + pGameCenter.IsAuthenticated() + "] id[" + pGameCenter.GetPlayerIdentifier() + "]"

      , "------------------------ quality"
      , "currentLevel: " + QualitySettings.GetQualityLevel().ToString()
      , "anisotropicFiltering: " + QualitySettings.anisotropicFiltering.ToString()
      , "antiAliasing: " + QualitySettings.antiAliasing.ToString()
      , "blendWeights: " + QualitySettings.blendWeights.ToString()
      , "lodBias: " + QualitySettings.lodBias.ToString()
      , "masterTextureLimit: " + QualitySettings.masterTextureLimit.ToString()
      , "maximumLODLevel: " + QualitySettings.maximumLODLevel.ToString()
      , "particleRaycastBudget: " + QualitySettings.particleRaycastBudget.ToString()
      , "pixelLightCount: " + QualitySettings.pixelLightCount.ToString()
      , "vSyncCount: " + QualitySettings.vSyncCount.ToString()

      , "------------------------ processor"
      , "processorCount: " + SystemInfo.processorCount
      , "processorType: " + SystemInfo.processorType

      , "------------------------ other"
      , "operatingSystem: " + SystemInfo.operatingSystem
      , "systemMemorySize: " + SystemInfo.systemMemorySize
    };

    lInfo.Add(string.Join("\n", vStr));

    lInfo.Add("Segment System.Dump:");
    lInfo.Add(SingletonClass<PlayerSegmentSystem>.GetInstance().Dump());

    lInfo.Add("Server.Dump:");
    lInfo.Add(GameWebService.GetInstance().Dump());

    lInfo.Add("Important Defines:");

#if DEBUG
    lInfo.Add("#DEBUG ENABLED");
#else
    lInfo.Add("#DEBUG DISABLED");
#endif
#if RENRENOR_DEBUG
    lInfo.Add("#RENRENOR_DEBUG ENABLED");
#else
    lInfo.Add("#RENRENOR_DEBUG DISABLED");
#endif

#if NO_GPGS
    lInfo.Add("#NO_GPGS ENABLED");
#else
    lInfo.Add("#NO_GPGS DISABLED");
#endif

#if ENABLE_BEMOBI
    lInfo.Add("#ENABLE_BEMOBI ENABLED");
#else
    lInfo.Add("#ENABLE_BEMOBI DISABLED");
#endif

#if ENABLE_ANDROIDSTORES
    lInfo.Add("#ENABLE_ANDROIDSTORES ENABLED");
#else
    lInfo.Add("#ENABLE_ANDROIDSTORES DISABLED");
#endif

    string sText = string.Join("\n------------\n", lInfo.ToArray());

    GameInfoPopup pPopup = GameInfoPopup.Show(sTitle, sText, true);
    pPopup.SetSelectionEnabled(true);
  }
  #endregion // Debug

  #region OCP

  public static UIPopup ShowMoreGamesPopup()
  {
    string sURL = GameServerDefs.GetData().GetMoreGamesUrl();

    sURL = ParseURLTags(sURL);

    WebViewPopup pPopup = WebViewPopup.OpenUrl(sURL);
    if (pPopup != null)
    {
      pPopup.SetSizeFullScreen();

      RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_SLEEP, OnSleepPopup);
    }

    return pPopup;
  }

  protected static Action m_delMoreGamesClosed;
  // Only show if fulfill conditions
  public static void ShowMoreGamesPopupWithCooldown(Action delOnClose)
  {
    bool bFulfillConditions = true;

    if (bFulfillConditions)
    {
      // Must not be in cooldown
      int iCooldown = GameServerDefs.GetData().GetMoreGamesCooldown();
      if (UnityPrefs.CooldownPrefs.IsInCooldown("MoreGames", iCooldown))
      {
        bFulfillConditions = false;
      }
    }

    if (bFulfillConditions)
    {
      // Segment check
      string sSegment = GameServerDefs.GetData().GetMoreGamesSegment();
      if (!PlayerSegmentSystem.HasTag(sSegment))
      {
        bFulfillConditions = false;
      }
    }

    if (bFulfillConditions)
    {
      m_delMoreGamesClosed = delOnClose;
      ShowMoreGamesPopup();
    }
    else
    {
      if (delOnClose != null)
      {
        delOnClose();
      }
    }
  }

  protected static void OnSleepPopup(RenrenorTriggerEvent pEvent)
  {
    if (pEvent.HasParam<WebViewPopup>(0))
    {
      UnityPrefs.CooldownPrefs.SetCooldown("MoreGames");

      if (m_delMoreGamesClosed != null)
      {
        m_delMoreGamesClosed();
        m_delMoreGamesClosed = null;
      }

      pEvent.Cancel();
    }
  }

  #endregion // OCP

  #region DB Connection

  public static void RetryConnection()
  {
    if (GameWebService.GetInstance() != null)
    {
      RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnRetryConnectionStart);

      GameWebService.GetInstance().Connect(DoUpdateAssets,

        delegate (string sError)
        {
          RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnRetryConnectionFinish, sError);

          string sErrorMessage = Lokaki.GetText((int)ELokakiStrings.POPUP_MESSAGE_CONNECTION_ERROR).Replace("<error>", sError);
          GenericPopup.SpawnConfirm(Lokaki.GetText((int)ELokakiStrings.POPUP_TITLE_OFFLINE), sErrorMessage);
        });
    }
  }// RetryConnection

  public static void DoUpdateAssets()
  {
    RenrenorCoroutineTrees pCoroutineTree = UnityEngine.Object.FindObjectOfType<RenrenorCoroutineTrees>();
    if (pCoroutineTree != null)
    {
      string sTreeID = "Store Initialization Coroutine Tree";

      if (pCoroutineTree.IsTreeExecuting(sTreeID))
      {
        pCoroutineTree.InterruptTreeExecution(sTreeID);
      }

      Loading.ShowLoading("UpdateAssets");

      pCoroutineTree.ExecuteTree(
        sTreeID,
        sTreeID,
      delegate ()
      {
        Loading.CloseLoading("UpdateAssets");
        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnRetryConnectionFinish, (object[])null);
      },
      delegate ()
      {
        Loading.CloseLoading("UpdateAssets");

        string sMessage = (GameDataDownloader.GetInstance().HasSaveError()
          ? Lokaki.GetText((int)ELokakiStrings.POPUP_MESSAGE_GAMEDATA_DOWNLOAD_FAIL_FILE_SAVE)
          : Lokaki.GetText((int)ELokakiStrings.MESSAGE_UI_RETRY_DOWNLOAD));

        GenericPopup.SpawnYesCancel(
          Lokaki.GetText((int)ELokakiStrings.POPUP_TITLE_OFFLINE),
          sMessage,
          Lokaki.GetText((int)ELokakiStrings.RETRY_CAPTION),
          null,

          DoUpdateAssets,
          
          delegate ()
          {
            GameWebService.GetInstance().SetOffline();
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnRetryConnectionFinish, "Cancelled");
          });
      },
      null
      );
    }
  }

  public static bool IsFirstLogin()
  {
    return UnityPrefs.PlayerPrefsX.GetBool("FirstLogin", true);
  }
  #endregion // DB Connection

  #region Sharing

  public static void ShareFacebookScore(int iScore)
  {
    RenrenorFacebook pFacebook = RenrenorDirect.Facebook;
    if (pFacebook != null)
    {
      string sTitle = Lokaki.GetText((int)ELokakiStrings.MESSAGE_SCORE_UPDATE_TITLE);
      string sText = Lokaki.GetText((int)ELokakiStrings.MESSAGE_SCORE_UPDATE).Replace("<Distance>", ((long)iScore).ThousandFormat()).Replace("<BestDistance>", ((long)Profile.BestRun).ThousandFormat());

      pFacebook.PostFeed(GameServerDefs.GetData().GetStoreUrl(), sTitle, sText, string.Empty, OnShareFacebookScore, true, false);
    }
  }

  private static void OnShareFacebookScore(bool bCancelled, string sResult, string sError)
  {
    string sMessage = null;

    if (string.IsNullOrEmpty(sError))
    {
      if (!bCancelled)
      {
        sMessage = Lokaki.GetText((int)ELokakiStrings.POPUP_MESSAGE_POST_FB_FEED_SUCCESS);
      }
      else
      {
        sMessage = Lokaki.GetText((int)ELokakiStrings.POPUP_MESSAGE_POST_FB_FEED_CANCEL);
      }
    }
    else
    {
      sMessage = Lokaki.GetText((int)ELokakiStrings.POPUP_MESSAGE_POST_FB_FEED_ERROR).Replace("<error>", sError);
    }

    GenericPopup.SpawnConfirm(Lokaki.GetText((int)ELokakiStrings.POPUP_TITLE_INFO), sMessage);
  }

  #endregion // Sharing

  #region Conditionals

  // Is this a build for Bemobi?
  public static bool IsBemobiBuild()
  {
    return false;
  }

  // Are alternative stores enabled
  public static bool IsAlternativeStores()
  {
    return false;
  }

  // Is this a build for the Cyvoria store? (its players buy no IAP items)
  public static bool IsCyvoriaBuild()
  {
    return false;
  }

  // Are we on web platform?
  public static bool IsWebPlatform()
  {
    bool bIsWebPlatform = false;

    // Disable related popups for web platform
    bIsWebPlatform = false;

    return bIsWebPlatform;
  }

  // Should I show bought HC and IAP shopping popups
  public static bool HasShoppingIAP()
  {
    bool bHaveShopping = false;

    // Disable IAP related popups for Bemobi
    if (IsWebPlatform())
    {
      bHaveShopping = false;
    }
    else if (IsBemobiBuild() || IsAlternativeStores())
    {
      bHaveShopping = false;
    }
    else
    {
      bHaveShopping = true;
    }

    return bHaveShopping;
  }

  // Systems are available to link
  public static bool HasFacebook()
  {
    bool bHaveFacebook = false;

    // Disable facebook on others
    if (RenrenorDirect.Facebook == null || !RenrenorDirect.Facebook.IsAvailable())
    {
      bHaveFacebook = false;
    }
    else
    {
      bHaveFacebook = true;
    }

    return bHaveFacebook;
  }

  #endregion // Conditionals
}
