/*
 * Displays one currency amount or price on a label, lights the sprite for the currency type and
 * can react to the player's wallet. Callers set the type with SetCurrencyType and the amount
 * through SetCurrencyValue, SetRewardDataItem or SetStoreProduct. Each LateUpdate re-reads the
 * wallet and, unless the view is driven by wallet triggers, polls UpdateWalletState. That polling
 * is throttled by a stopwatch when a cooldown is set. UpdateWalletState either restyles the label
 * as enabled or disabled, or writes the wallet's amount over the shown one with a number tween.
 */
using UnityEngine;
using Solmevio.Trigger;
using Solmevio.Localization;
using Solmevio.Patterns;
using Solmevio.Utils;
using Solmevio.Store;

public class UIViewCurrency : AutoReferenceMonoBehaviour
{
    /// <summary>
    /// Picks what UpdateWalletState does: None leaves the wallet data null so nothing is checked,
    /// Requirement only switches the label style, and ReflectsData writes the wallet amount over
    /// the shown value.
    /// </summary>
    public enum WALLET_INTERACTION
    {
        None, //View is not updated when player has's any change in his wallet
        Requirement, //View is disabled when player's wallet have are less amount then required
        ReflectsData //View reflects player's amount in his wallet
    }

    [Tooltip("How should the player's Wallet change the view.")]
    [SerializeField]
    protected WALLET_INTERACTION m_eWalletInteraction;

    [SerializeField]
    protected UIRenrenorLabel m_labelPriceValue;

    /// <summary>
    /// SetCurrencyType shows only the element whose index equals the currency enum cast to int, so
    /// this order must follow SHOP_ITEM_CURRENCY.
    /// </summary>
    [Tooltip("0: SoftCurrency, 1:HardCurrency")]
    [SerializeField]
    protected UIRenrenorSprite[] m_vSpriteCurrency;

    [Tooltip("Style name to use in m_labelPriceValue when amount available in wallet")]
    [SerializeField]
    protected string m_sStyleNameValueEnabled;

    [Tooltip("Style name to use in m_labelPriceValue when amount not available in wallet")]
    [SerializeField]
    protected string m_sStyleNameValueDisabled;

    [HideInInspector]
    [SerializeField]
    protected SHOP_ITEM_CURRENCY m_eType;

    protected GameObject m_pSpriteCurrencyParent;
    protected RenrenorTweenNumberLabel m_pCurrencyTween;

    /// <summary>
    /// m_iValue is the price compared with the wallet in Requirement mode; m_sValue is the ad event
    /// name checked for ADS and is cleared by the numeric setters.
    /// </summary>
    protected int m_iValue = 0;
    protected float m_fValue = 0;
    protected string m_sValue = string.Empty;

    protected WalletData m_pWalletData;
    protected GameRewardDataItem m_pGameRewardDataItem;

    protected RenrenorStoreProduct m_pStoreProduct;

    //Cooldown to refresh our values once in a while, and not as fast as the wallet updates
    protected RenrenorStopwatch m_pTimerUpdateDelay;
    /// <summary>
    /// Zero or less means no stopwatch, so LateUpdate polls every frame; only ADS sets it above
    /// zero.
    /// </summary>
    protected float m_fCooldown;

    /// <summary>
    /// Registers triggers for the current type, then hands the first wallet check to the Scheduler
    /// instead of running it inline.
    /// </summary>
    protected void OnEnable()
    {
        UpdateTriggers();

        Scheduler.Execute(UpdateWalletState);
    }

    protected void LateUpdate()
    {
        // Wallet data is cleared and re-read every frame, so anything passed to SetWalletData from
        // outside is replaced here; in None mode it stays null and UpdateWalletState does nothing.
        SetWalletData(null);

        if (m_eWalletInteraction != WALLET_INTERACTION.None && Wallet.Instance != null)
        {
            SetWalletData(Wallet.Instance.WalletData);
        }

        // Trigger-driven views skip polling. The rest poll every frame, or with a stopwatch only
        // once its elapsed time reaches m_fCooldown, restarting it then; e.g. with cooldown 1 an
        // ADS view re-checks the ad at most once per 1 of elapsed stopwatch time.
        if (!HasUpdateTrigger())
        {
            bool bUpdateNow = true;

            if (m_pTimerUpdateDelay != null)
            {
                if (m_pTimerUpdateDelay.GetTimePast() < m_fCooldown)
                {
                    bUpdateNow = false;
                }
                else
                {
                    m_pTimerUpdateDelay.Reset();
                    m_pTimerUpdateDelay.Start();
                }
            }

            if (bUpdateNow)
            {
                UpdateWalletState();
            }
        }
    }

    protected void OnDisable()
    {
        RenrenorTriggerManager.RemoveEvent(this);
    }

    /// <summary>
    /// A null item is stored but leaves the shown amount and type unchanged.
    /// </summary>
    public void SetRewardDataItem(GameRewardDataItem pRewardDataItem)
    {
        m_pGameRewardDataItem = pRewardDataItem;

        if (pRewardDataItem != null)
        {
            SetCurrencyValue(pRewardDataItem.GetAmount());
            SetCurrencyType(pRewardDataItem.GetRewardEnum<SHOP_ITEM_CURRENCY>());
        }
    }

    public GameRewardDataItem GetRewardDataItem()
    {
        return m_pGameRewardDataItem;
    }

    /// <summary>
    /// Switches to IAP and shows the store's formatted price text rather than a number.
    /// </summary>
    public void SetStoreProduct(RenrenorStoreProduct pStoreProduct)
    {
        m_pStoreProduct = pStoreProduct;

        if (pStoreProduct != null)
        {
            SetCurrencyType(SHOP_ITEM_CURRENCY.IAP);

            if (m_labelPriceValue != null)
            {
                m_labelPriceValue.text = pStoreProduct.FormattedPrice;
            }
        }
    }

    public RenrenorStoreProduct GetStoreProduct()
    {
        return m_pStoreProduct;
    }

    public void SetWalletData(WalletData pWalletData)
    {
        m_pWalletData = pWalletData;
    }

    public void SetCurrencyValue(int iValue)
    {
        SetCurrencyValue(iValue, false);
    }

    /// <summary>
    /// The tween's start is read before the label text changes and its end only after, in
    /// PlayCurrencyTween, so an animated update runs from the old shown number to the new one;
    /// unanimated, the text just jumps.
    /// </summary>
    protected void SetCurrencyValue(int iValue, bool bAnimate)
    {
        m_iValue = iValue;
        m_fValue = iValue;
        m_sValue = string.Empty;

        if (m_labelPriceValue != null)
        {
            UpdateCurrencyTween();
            m_labelPriceValue.text = RenrenorGeneralUtility.ThousandFormat(iValue, false);

            if (bAnimate)
            {
                PlayCurrencyTween();
            }
        }
    }

    /// <summary>
    /// m_iValue holds the rounded float, e.g. 2.6 gives 3; no tween is used here.
    /// </summary>
    public void SetCurrencyValue(float fValue)
    {
        m_fValue = fValue;
        m_iValue = Mathf.RoundToInt(fValue);
        m_sValue = string.Empty;

        if (m_labelPriceValue != null)
        {
            m_labelPriceValue.text = RenrenorGeneralUtility.ThousandFormatFloat(fValue, false);
        }
    }

    /// <summary>
    /// Stores text only: the label is left as it is and both numbers become 0; ADS views pass this
    /// string to AdSystemHelper.CanShowEvent.
    /// </summary>
    public void SetCurrencyValue(string sData)
    {
        m_fValue = 0;
        m_iValue = 0;
        m_sValue = sData;
    }

    /// <summary>
    /// E.g. a type whose int value is 1 activates only element 1; if no element matches, the
    /// sprites' parent is hidden too. ADS also writes the localized 'Free' text and gets cooldown
    /// 1, every other type 0, which drops the stopwatch. Triggers are rebuilt last because
    /// HasUpdateTrigger reads the new type.
    /// </summary>
    public void SetCurrencyType(SHOP_ITEM_CURRENCY eType)
    {
        m_eType = eType;
        int iType = (int)eType;
        float fCooldown = 0;

        if (m_vSpriteCurrency != null)
        {
            bool bFoundSprite = false;

            for (int i = 0; i < m_vSpriteCurrency.Length; i++)
            {
                if (m_vSpriteCurrency[i] != null)
                {
                    bool bActive;

                    if (i == iType)
                    {
                        bActive = true;
                    }
                    else
                    {
                        bActive = false;
                    }


                    if (bActive)
                    {
                        bFoundSprite = true;
                    }

                    m_vSpriteCurrency[i].gameObject.SetActive(bActive);
                }
            }

            if (GetSpriteCurrencyParent() != null)
            {
                GetSpriteCurrencyParent().gameObject.SetActive(bFoundSprite);
            }
        }

        if (eType == SHOP_ITEM_CURRENCY.ADS)
        {
            fCooldown = 1;

            if (m_labelPriceValue != null)
            {
                //Set 'free' text
                m_labelPriceValue.text = Lokaki.GetText("Free");
            }
        }

        SetUpdateCooldown(fCooldown);
        UpdateTriggers();
    }

    public int GetCurrencyValueInt()
    {
        return m_iValue;
    }

    public float GetCurrencyValueFloat()
    {
        return m_fValue;
    }

    public SHOP_ITEM_CURRENCY GetCurrencyType()
    {
        return m_eType;
    }

    protected void UpdateWalletState()
    {
        UpdateWalletState(false);
    }

    /// <summary>
    /// Runs only while LateUpdate has supplied wallet data. Hard and soft currency read the
    /// available amount, IAP is always styled enabled, ADS is enabled only if the ad event in
    /// m_sValue can show, and other types are left alone. bAnimate is true only from
    /// OnCurrencyUpdated.
    /// </summary>
    protected void UpdateWalletState(bool bAnimate)
    {
        if (m_pWalletData != null)
        {
            int? iValueCurrentCurrency;

            iValueCurrentCurrency = null;

            if (m_eType == SHOP_ITEM_CURRENCY.HARD_CURRENCY)
            {
                iValueCurrentCurrency = m_pWalletData.HardCurrency.Available;
            }
            else if (m_eType == SHOP_ITEM_CURRENCY.SOFT_CURRENCY)
            {
                iValueCurrentCurrency = m_pWalletData.SoftCurrency.Available;
            }
            else if (m_eType == SHOP_ITEM_CURRENCY.IAP)
            {
                SetViewEnabled(true);
            }
            else if (m_eType == SHOP_ITEM_CURRENCY.ADS)
            {
                bool bCanWatchAd = AdSystemHelper.CanShowEvent(m_sValue, false);
                SetViewEnabled(bCanWatchAd);
            }

            if (iValueCurrentCurrency != null)
            {
                // E.g. a price of 100 with 80 available gives the disabled style, with 100
                // available the enabled one.
                if (m_eWalletInteraction == WALLET_INTERACTION.Requirement)
                {
                    //Enable/Disable content
                    if (iValueCurrentCurrency.Value < m_iValue)
                    {
                        SetViewEnabled(false);
                    }
                    else
                    {
                        SetViewEnabled(true);
                    }
                }
                else if (m_eWalletInteraction == WALLET_INTERACTION.ReflectsData)
                {
                    //Show current currency
                    SetCurrencyValue(iValueCurrentCurrency.Value, bAnimate);
                }
            }
        }
    }

    public void SetViewEnabled(bool bEnabled)
    {
        if (m_labelPriceValue != null)
        {
            if (bEnabled)
            {
                m_labelPriceValue.SetStyle(m_sStyleNameValueEnabled);
            }
            else
            {
                m_labelPriceValue.SetStyle(m_sStyleNameValueDisabled);
            }
        }
    }

    /// <summary>
    /// Caches the parent of the first sprite entry that has one; while none is found it stays null
    /// and the scan repeats on the next call.
    /// </summary>
    protected GameObject GetSpriteCurrencyParent()
    {
        //Find parent for the sprites
        if (m_pSpriteCurrencyParent == null)
        {
            for (int i = 0; i < m_vSpriteCurrency.Length; i++)
            {
                if (m_vSpriteCurrency[i] != null)
                {
                    Transform tSpriteParent = m_vSpriteCurrency[i].transform.parent;
                    if (tSpriteParent != null)
                    {
                        m_pSpriteCurrencyParent = tSpriteParent.gameObject;
                        break;
                    }
                }
            }
        }

        return m_pSpriteCurrencyParent;
    }

    /// <summary>
    /// True only for hard or soft currency in ReflectsData mode; these views are refreshed by
    /// wallet triggers instead of LateUpdate polling.
    /// </summary>
    public bool HasUpdateTrigger()
    {
        bool bCheckTrigger = false;

        if (m_eType == SHOP_ITEM_CURRENCY.HARD_CURRENCY || m_eType == SHOP_ITEM_CURRENCY.SOFT_CURRENCY)
        {
            if (m_eWalletInteraction == WALLET_INTERACTION.ReflectsData)
            {
                bCheckTrigger = true;
            }
        }

        return bCheckTrigger;
    }

    /// <summary>
    /// Removing first means a type change never leaves the old currency's handler registered or
    /// adds a second one.
    /// </summary>
    protected void UpdateTriggers()
    {
        RenrenorTriggerManager.RemoveEvent(this);

        if (HasUpdateTrigger())
        {
            if (m_eType == SHOP_ITEM_CURRENCY.HARD_CURRENCY)
            {
                RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnHardCurrencyUpdated, OnCurrencyUpdated);
            }
            else if (m_eType == SHOP_ITEM_CURRENCY.SOFT_CURRENCY)
            {
                RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnSoftCurrencyUpdated, OnCurrencyUpdated);
            }
        }
    }

    protected void OnCurrencyUpdated(RenrenorTriggerEvent pEvent)
    {
        UpdateWalletState(true);
    }

    /// <summary>
    /// On first use adds a disabled number tween with duration 0.5 to the label's object, then
    /// takes the label's current value as the start.
    /// </summary>
    protected void UpdateCurrencyTween()
    {
        if (m_labelPriceValue != null)
        {
            if (m_pCurrencyTween == null)
            {
                m_pCurrencyTween = m_labelPriceValue.gameObject.AddComponent<RenrenorTweenNumberLabel>();
                m_pCurrencyTween.enabled = false;
                m_pCurrencyTween.duration = 0.5f;
            }

            if (m_pCurrencyTween != null)
            {
                m_pCurrencyTween.SetStartToCurrentValue();
            }
        }
    }

    protected void PlayCurrencyTween()
    {
        if (m_pCurrencyTween != null)
        {
            m_pCurrencyTween.SetEndToCurrentValue();

            m_pCurrencyTween.ResetToBeginning();
            m_pCurrencyTween.Play(true);
        }
    }

    /// <summary>
    /// A positive cooldown starts a fresh stopwatch, so the first poll after a type change waits a
    /// full cooldown.
    /// </summary>
    protected void SetUpdateCooldown(float fCooldown)
    {
        m_fCooldown = fCooldown;

        if (m_fCooldown <= 0)
        {
            m_pTimerUpdateDelay = null;
        }
        else
        {
            m_pTimerUpdateDelay = new RenrenorStopwatch(false);
            m_pTimerUpdateDelay.Start();
        }
    }
}
