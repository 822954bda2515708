/*
 * Shop entry view built on the powerup item view: it fills the name, description, price, icon and
 * badges from a ShopItemData and runs the purchase when the action button is pressed. Items priced
 * in ads play a reward ad. Other items go through a store purchase and then receipt validation,
 * and end in OnPurchaseFinish, which shows a result popup and fires OnShopItemBought with one of
 * the PURCHASE_ codes. A loading overlay keyed by one shared string is opened in DoBuy and closed
 * by the ad callback, by OnPurchaseFinish or by a validation connection error.
 */
using System;
using UnityEngine;

using Solmevio.AdSystem.Config;
using Solmevio.AdSystem;
using Solmevio.Localization;
using Solmevio.Store;
using Solmevio.Utils;

public class UIViewShopingItem : UIViewPowerupItem
{


    //----------------------------------------------
    // Static
    //----------------------------------------------
    public const int PURCHASE_SUCCESSFUL = 1;
    public const int PURCHASE_CANCELLED = 0;
    public const int PURCHASE_FAILED = -1;
    public const int PURCHASE_TIMEOUT = 2;
    public const int PURCHASE_FAILED_BY_SERVERRESPONSE = 3;


    
    //----------------------------------------------
    // Fields
    //----------------------------------------------
    [Header("IAP Stuff")]
    [Tooltip("when true, uses the GetDescriptionFull() instead of GetDescription()")]
    [SerializeField] protected bool             m_bFullDescription;
    [SerializeField] protected UIRenrenorSprite      m_spriteIcon;
    [Header("Frescura Stuff")]
    [SerializeField] protected UIRenrenorToggledObjects m_pToggleBestValue;
    [SerializeField] protected UIRenrenorToggledObjects m_pToggleMostPopular;
    [SerializeField] protected UIRenrenorToggledObjects m_pToggleFreeAmount;
    [SerializeField] protected UIRenrenorLabel m_labelFreeAmount;
    protected ShopItemData      m_pShopItemData;

    /// <summary>
    /// Holds the validation retry popup while it is open, so repeated connection errors do not
    /// stack a second one; either of its buttons clears it.
    /// </summary>
    private GenericPopup m_pTryAgainPopup;
   
    //----------------------------------------------
    // Methods
    //----------------------------------------------
    public override void Clear()
    {
        // Resets the view to empty by hiding the icon, dropping the data and turning off all three
        // badges; SetShopItemData calls this first so nothing from a previous item lingers.
        base.Clear();

        SetSpriteName(null);

        m_pShopItemData = null;
        SetBestValue(false);
        SetMostPopular(false);
        SetFreeAmountVisible(false);
    }

    public override void Refresh()
    {
        base.Refresh();

        if(m_pShopItemData != null)
        {
            // Passing the field is fine even though SetShopItemData's Clear nulls it, because the
            // value is already held in the parameter.
            SetShopItemData(m_pShopItemData);
        }
    }

    public override void OnClickDetails()
    {
        base.OnClickDetails();

        if (m_pShopItemData != null)
        {
            StoreDetailsPopup pPopup = UIPopupManager.OpenPopup<StoreDetailsPopup>();
            if (pPopup != null)
            {
                pPopup.SetData(m_pShopItemData);
            }
        }
    }

    public override void OnClickAction()
    {
        base.OnClickAction();

        if (m_pShopItemData != null)
        {
            DoBuy(m_pShopItemData);
        }
    }

    public void SetShopItemData(ShopItemData pShopItemData)
    {
        Clear();

        m_pShopItemData = pShopItemData;

        if(pShopItemData != null)
        {
            var powerup = pShopItemData.GetPowerupReward();
            bool isAd = pShopItemData.IsPowerupAd();
            
            // Name
            if (m_labelName != null)
            {
                m_labelName.text = pShopItemData.GetLocalizedName();
            }

            // Description
            if (m_labelDescription != null)
            {
                if (m_bFullDescription)
                {
                    m_labelDescription.text = pShopItemData.GetDescriptionFull();
                }
                else
                {
                    m_labelDescription.text = pShopItemData.GetDescription();
                }
            }

            // Price
            if (m_pCurrencyView != null)
            {
                var itemCurrency = pShopItemData.GetItemCurrency();
                m_pCurrencyView.SetCurrencyType(itemCurrency);

                // The action button starts enabled and is disabled again only for ad-priced items
                // whose ad event cannot currently be shown.
                SetActionButtonEnabled(true);

                if (itemCurrency == SHOP_ITEM_CURRENCY.IAP)
                {
                    m_pCurrencyView.SetStoreProduct(pShopItemData.GetStoreProduct());
                }
                else if (itemCurrency == SHOP_ITEM_CURRENCY.ADS)
                {
                    string adEvent = pShopItemData.GetAdName();
                    m_pCurrencyView.SetCurrencyValue(adEvent);

                    bool canShow = AdSystemHelper.CanShowEvent(adEvent, false);
                    SetActionButtonEnabled(canShow);
                }
            }

            // Ad items and items whose first view data is "PowerUpName" show the powerup texture.
            // Any other view data is used as a sprite name, and only those items can show the best
            // value, most popular and free amount badges.
            if(isAd)
            {
                SetTexture(powerup);
            }
            else
            {
                string sViewData = pShopItemData.GetViewData(0);
                if (sViewData == "PowerUpName")
                {
                    SetTexture(powerup);
                }
                else
                {
                    SetSpriteName(sViewData);

                    if (pShopItemData.IsBestValue())
                    {
                        SetBestValue(true);
                    }

                    if (pShopItemData.IsMostPopular())
                    {
                        SetMostPopular(true);
                    }

                    if (pShopItemData.HasFreeAmount())
                    {
                        SetFreeAmountVisible(true);

                        if(m_labelFreeAmount != null)
                        {
                            // The localized free amount text has the item's own values substituted
                            // into it by ReplaceValues.
                            string sText = Lokaki.GetText(290);
                            sText = pShopItemData.ReplaceValues(sText, false);

                            m_labelFreeAmount.text = sText;
                        }
                    }
                }
            }
        }
    }

    public ShopItemData GetShopItemData()
    {
        return m_pShopItemData;
    }

    public void SetSpriteName(string sName)
    {
        if(m_spriteIcon != null)
        {
            // A null or empty name hides the icon object instead of setting its sprite.
            if (string.IsNullOrEmpty(sName))
            {
                m_spriteIcon.gameObject.SetActive(false);
            }
            else
            {
                m_spriteIcon.gameObject.SetActive(true);

                m_spriteIcon.spriteName = sName;
                m_spriteIcon.MakePixelPerfect();
            }
        }  
    }

    public void SetBestValue(bool bVisible)
    {
        if (m_pToggleBestValue != null)
        {
            m_pToggleBestValue.SetToggle(bVisible);
        }
    }

    public void SetMostPopular(bool bVisible)
    {
        if (m_pToggleMostPopular != null)
        {
            m_pToggleMostPopular.SetToggle(bVisible);
        }
    }

    public void SetFreeAmountVisible(bool bVisible)
    {
        if (m_pToggleFreeAmount != null)
        {
            m_pToggleFreeAmount.SetToggle(bVisible);
        }
    }




    public void DoBuy(ShopItemData pData)
    {
        // The store is only used when the ad branch is not taken, and an ad-priced item with no ad
        // system falls through to the store purchase.
        RenrenorStoreManager store = RenrenorDirect.Store;
        // Hey, se nao tiver, nao me mate, deixa comprar riscado... :P
        if (pData.GetItemCurrency() == SHOP_ITEM_CURRENCY.ADS && RenrenorDirect.AdSystem != null)
        {
            Loading.ShowLoading("UIViewShopingItem.DoBuy");
            string sAdName = pData.GetAdName();
            // The reward ad callback closes the loading overlay for every result. Only SUCCESS
            // collects the reward and fires OnShopItemWatched, and this path never fires
            // OnShopItemBought.
            RenrenorDirect.AdSystem.ShowRewardAd(sAdName, (string sAdEventName, RenrenorAdSystem.AdResult eResult, RewardInfo pRewardInfo) =>
            {
                if (eResult == RenrenorAdSystem.AdResult.SUCCESS)
                {
                    pData.DoCollectReward();
                    Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnShopItemWatched, pData);
                    GenericPopup.SpawnConfirm(Lokaki.GetText(274), Lokaki.GetText(221));
                }
                else if (eResult == RenrenorAdSystem.AdResult.NOT_AVAILABLE)
                {
                    GenericPopup.SpawnConfirm(Lokaki.GetText(285), Lokaki.GetText(286));
                }
                else
                {
                    GenericPopup.SpawnConfirm(Lokaki.GetText(285), Lokaki.GetText(287));
                    // ad fail or skip
                }

                Loading.CloseLoading("UIViewShopingItem.DoBuy", false);
                return;
            }
            );
        }
        else if (store != null)
        {
            Loading.ShowLoading("UIViewShopingItem.DoBuy");
            // A successful send hands its receipt to validation, which decides the final result,
            // while failure and cancellation finish directly with PURCHASE_FAILED or
            // PURCHASE_CANCELLED.
            System.Action<string> pOnSendSuccessful = (string sReceipt) =>
            {
                VallidateAllPurchases(sReceipt);
            };

            System.Action<string> pOnSendFailed = (string sErrorMessage) =>
            {
                OnPurchaseFinish(PURCHASE_FAILED, sErrorMessage);
            };

            System.Action<string> pOnSendCancelled = (string sErrorMessage) =>
            {
                OnPurchaseFinish(PURCHASE_CANCELLED, sErrorMessage);
            };
            int iAmount = 1;
            store.PurchaseProductByProductName(pData.GetProductName(), iAmount, pOnSendSuccessful, pOnSendFailed, pOnSendCancelled);
        }
        else
        {
            // With neither an ad path nor a store, only an error is logged and no loading overlay
            // was opened.
            UnityEngine.Debug.LogError("dafuc tem nem store. nem da pra comprar.");
        }
    }

    public void VallidateAllPurchases(string sReceipt, bool bShowLoadingScreen = false)
    {
        // The overlay is opened here only on request, as when the retry popup reruns validation
        // after a connection error closed it; a purchase coming from DoBuy already has it open.
        if(bShowLoadingScreen)
        {
            Loading.ShowLoading("UIViewShopingItem.DoBuy");
        }
        
        RenrenorDirect.Store.ValidateAllPurchases("Sequential", (bValidated, pValidationData) =>
        {
            OnPurchaseValidated(bValidated, sReceipt, pValidationData);
        });
    }

    private void OnPurchaseValidated(PurchaseValidationResult ePurchaseResult, string sReceipt, PurchaseValidationData pData)
    {
        // A missing receipt or missing validation data fails the purchase outright.
        if (string.IsNullOrEmpty(sReceipt))
        {
            OnPurchaseFinish(PURCHASE_FAILED, "FATAL ERROR. Receipt null! This can never happen!");
            return;
        }

        if (pData == null)
        {
            OnPurchaseFinish(PURCHASE_FAILED, "FATAL ERROR. PurchaseValidationData null! This can never happen!");
            return;
        }

        // Validation data for a different receipt is ignored, so only the result for this
        // purchase's receipt moves the flow on.
        if (pData.TransactionReceipt == sReceipt)
        {
            if (ePurchaseResult == PurchaseValidationResult.STATUS_OK)
            {
                OnPurchaseFinish(PURCHASE_SUCCESSFUL, sReceipt);
            }
            else if (ePurchaseResult == PurchaseValidationResult.CONNECTION_ERROR || ePurchaseResult == PurchaseValidationResult.SERVER_TIMEOUT)
            {
                // Connection errors and server timeouts close the overlay and offer a retry
                // instead of failing; a timeout only changes the message text.
                Loading.CloseLoading("UIViewShopingItem.DoBuy", false);

                if (m_pTryAgainPopup == null)
                {
                    string sTitle = Lokaki.GetText(187);
                    string sText = Lokaki.GetText(218);


                    if (ePurchaseResult == PurchaseValidationResult.SERVER_TIMEOUT)
                    {
                        sText = Lokaki.GetText(510);
                    }

                    string sTryAgain = Lokaki.GetText(522);
                    string sCancel = Lokaki.GetText(31);

                    // Try again clears the guard and reruns validation for the same receipt with
                    // the overlay shown. Cancel clears the guard and fires OnShopItemBought with
                    // PURCHASE_TIMEOUT without showing a result popup.
                    m_pTryAgainPopup = GenericPopup.SpawnYesCancel(sTitle, sText, sTryAgain, sCancel, () =>
                    {
                        m_pTryAgainPopup = null;

                        VallidateAllPurchases(sReceipt, true);
                        
                    }, () =>
                    {
                        m_pTryAgainPopup = null;
                        Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnShopItemBought, m_pShopItemData, PURCHASE_TIMEOUT);
                    });
                }
            }
            else
            {
                OnPurchaseFinish(PURCHASE_FAILED, "Purchase could not be validated!");
            }
        }
    }

    protected void OnPurchaseFinish(int iType, string sResult)
    {
        Loading.CloseLoading("UIViewShopingItem.DoBuy", false);
        string sTitle = Lokaki.GetText(274);
        // The title starts as the success title and the message as empty, which is what any code
        // other than successful, cancelled or failed ends up showing.
        string sText = string.Empty;

        if (iType == PURCHASE_SUCCESSFUL)
        {
            sTitle = Lokaki.GetText(274);
            sText = Lokaki.GetText(222);
        }
        else if (iType == PURCHASE_CANCELLED)
        {
            sTitle = Lokaki.GetText(187);
            sText = Lokaki.GetText(217);
        }
        else if (iType == PURCHASE_FAILED)
        {
            sTitle = Lokaki.GetText(187);
            sText = Lokaki.GetText(218);
        }

        GenericPopup.SpawnConfirm(sTitle, sText);

        // Listeners get the outcome after the popup is spawned, receiving the current shop item
        // data and the result code.
        Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnShopItemBought, m_pShopItemData, iType);
    }
}
