/*
 * Holds the player's soft and hard currency in a WalletData: each balance plus lifetime counters
 * for earned, spent, collected, bought and advertisement amounts. Static methods are the entry
 * points, and they do nothing or return false or 0 when no Wallet singleton exists. Every add or
 * spend updates the balance and counters, then reports the new balance through a C# event and a
 * trigger-manager event, then saves. Awake either seeds fixed values or loads saved data, then
 * listens for OnAccountCreated, which overwrites both balances. Serialize and LoadFromJson hand
 * the WalletData to and from the player save system.
 */
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.Trigger;

public class Wallet : SingletonComponent<Wallet>, IPlayerDataSave
{
    /// <summary>
    /// When false, Load returns at once and the wallet keeps its current or lazily created empty
    /// data.
    /// </summary>
    public bool load;

    /// <summary>
    /// In Awake, true selects Create and its fixed starting values instead of Load.
    /// </summary>
    private static bool createFromFile = false;

    private WalletData m_WalletData;
    
    //events
    public static event System.Action<int> OnSoftCurrencyUpdated;
    public static event System.Action<int> OnHardCurrencyUpdated;
    
    public enum CurrencyOrigin
    {
        Collected = 0,
        Bought,
        Reward
    }

    /// <summary>
    /// Writing this property changes only Available: no counters, events or save. AddSoft and
    /// UseSoftCurrency add those. Without a singleton, reads give 0 and writes are ignored.
    /// </summary>
    public static int CurrentSoftCurrency
    {
        get
        {
            return SingletonComponent<Wallet>.Instance != null ? Wallet.Instance.WalletData.SoftCurrency.Available : 0;
        }
        set
        {
            if (SingletonComponent<Wallet>.Instance != null)
                Wallet.Instance.WalletData.SoftCurrency.Available = value;
        }
    }

    public static int CurrentHardCurrency
    {
        get
        {
            return SingletonComponent<Wallet>.Instance != null ? Wallet.Instance.WalletData.HardCurrency.Available : 0;
        }
        set
        {
            if (SingletonComponent<Wallet>.Instance != null)
                Wallet.Instance.WalletData.HardCurrency.Available = value;
        }
    }
    

    /// <summary>
    /// Created on first read, so callers never get null. Assigning null makes the next read create
    /// a fresh, empty WalletData.
    /// </summary>
    public WalletData WalletData
    {
        get
        {
            if (m_WalletData == null)
            {
                m_WalletData = new WalletData();
            }
            return m_WalletData;
        }

        set
        {
            m_WalletData = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (createFromFile)
        {
            Create();
        }
        else
        {
            Load();
        }

        // Registered after loading, so an OnAccountCreated event arriving later replaces the
        // loaded balances.
        RenrenorTriggerManager.AddEvent("OnAccountCreated", OnAccountCreated);
    }

    //-- soft currency

    public static void AddSoft( int iAmount, CurrencyOrigin eCurrencyOrigin = CurrencyOrigin.Collected )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return;

        // iAmount is applied without a sign check. Example: Available 500, AddSoft(200, Reward)
        // gives Available 700, TotalEarned +200 and Advertisement +200.
        CurrentSoftCurrency += iAmount;
        Wallet.Instance.WalletData.SoftCurrency.TotalEarned += iAmount;

        // Reward, and any origin other than Collected or Bought, falls to the default branch and
        // counts as Advertisement.
        switch( eCurrencyOrigin )
        {
            case CurrencyOrigin.Collected:
                Wallet.Instance.WalletData.SoftCurrency.Collected += iAmount;
                break;
            case CurrencyOrigin.Bought:
                Wallet.Instance.WalletData.SoftCurrency.Bought += iAmount;
                break;
            default:
                Wallet.Instance.WalletData.SoftCurrency.Advertisement += iAmount;
                break;
        }

        // Listeners are notified before the save, with the balance already updated.
        TriggerSoftChange();
        Instance.Save();
    }

    public static bool HasSoftCurrency( int iAmount )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return false;

        return CurrentSoftCurrency >= iAmount;
    }

    public static bool UseSoftCurrency( int iAmount )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return false;

        // Spending is all or nothing. With 300 available, UseSoftCurrency(500) returns false and
        // changes nothing, while UseSoftCurrency(300) leaves 0 and adds 300 to Spent.
        if( !HasSoftCurrency( iAmount ) )
            return false;

        CurrentSoftCurrency -= iAmount;
        Wallet.Instance.WalletData.SoftCurrency.Spent += iAmount;

        TriggerSoftChange();
        Instance.Save();

        return true;
    }
    
    public static bool UseCurrency( SHOP_ITEM_CURRENCY eCurrency, int iAmount )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return false;

        // Only hard and soft currency can be spent. ADS and any other value return false here,
        // even though HasCurrency reports ADS as affordable.
        switch( eCurrency )
        {
            case SHOP_ITEM_CURRENCY.HARD_CURRENCY:
                return UseHardCurrency( iAmount );
            case SHOP_ITEM_CURRENCY.SOFT_CURRENCY:
                return UseSoftCurrency( iAmount );
        }

        return false;
    }

    public static bool HasCurrency( SHOP_ITEM_CURRENCY eCurrency, int iAmount )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return false;

        switch( eCurrency )
        {
            case SHOP_ITEM_CURRENCY.HARD_CURRENCY:
                return HasHardCurrency( iAmount );
            case SHOP_ITEM_CURRENCY.SOFT_CURRENCY:
                return HasSoftCurrency( iAmount );
            // ADS-priced items are always reported as affordable, whatever the balances.
            case SHOP_ITEM_CURRENCY.ADS:
                return true;
        }

        return false;
    }

    public static int GetCurrentCurrency( SHOP_ITEM_CURRENCY eCurrency )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return 0;

        switch( eCurrency )
        {
            case SHOP_ITEM_CURRENCY.HARD_CURRENCY:
                return CurrentHardCurrency;
            case SHOP_ITEM_CURRENCY.SOFT_CURRENCY:
                return CurrentSoftCurrency;
        }

        return 0;
    }

    public static void BuySoftCurrency( int iAmount )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return;

        AddSoft( iAmount, CurrencyOrigin.Bought );
    }

    public static void AddCurrency( SHOP_ITEM_CURRENCY eCurrency, int iAmount, CurrencyOrigin eCurrencyOrigin = CurrencyOrigin.Collected )
    {
        // No singleton check here; AddHard and AddSoft each do their own. Currencies other than
        // hard and soft are ignored.
        switch( eCurrency )
        {
            case SHOP_ITEM_CURRENCY.HARD_CURRENCY:
                AddHard( iAmount, eCurrencyOrigin );
                break;
            case SHOP_ITEM_CURRENCY.SOFT_CURRENCY:
                AddSoft( iAmount, eCurrencyOrigin );
                break;
        }
    }

    //-- hard currency

    public static void AddHard( int iAmount, CurrencyOrigin eCurrencyOrigin = CurrencyOrigin.Collected)
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return;

        // Mirrors AddSoft for the hard balance and its counters, including the default branch for
        // Reward.
        CurrentHardCurrency += iAmount;
        Wallet.Instance.WalletData.HardCurrency.TotalEarned += iAmount;

        switch( eCurrencyOrigin )
        {
            case CurrencyOrigin.Collected:
                Wallet.Instance.WalletData.HardCurrency.Collected += iAmount;
                break;
            case CurrencyOrigin.Bought:
                Wallet.Instance.WalletData.HardCurrency.Bought += iAmount;
                break;
            default:
                Wallet.Instance.WalletData.HardCurrency.Advertisement += iAmount;
                break;
        }

        TriggerHardChange();
        Instance.Save();
    }

    public static bool HasHardCurrency( int iAmount )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return false;

        return CurrentHardCurrency >= iAmount;
    }

    public static bool UseHardCurrency(int iAmount)
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return false;

        if( !HasHardCurrency( iAmount ) )
            return false;

        // Same all-or-nothing rule as soft currency: Spent rises only when the balance covers the
        // whole amount.
        CurrentHardCurrency -= iAmount;
        Wallet.Instance.WalletData.HardCurrency.Spent += iAmount;

        TriggerHardChange();
        Instance.Save();

        return true;
    }

    public static void BuyHardCurrency( int iAmount )
    {
        if( SingletonComponent<Wallet>.Instance == null )
            return;

        AddHard( iAmount, CurrencyOrigin.Bought );
    }

    void Create()
    {
        // Only soft currency is seeded; hard currency keeps its WalletData defaults. The counters
        // are set on their own and are not derived from Available.
        CurrentSoftCurrency  = 10000;
        WalletData.SoftCurrency.TotalEarned = 3000;
        WalletData.SoftCurrency.Spent = 1000;
        WalletData.SoftCurrency.Collected = 3000;
        WalletData.SoftCurrency.Bought = 0;
        WalletData.SoftCurrency.Advertisement = 0;
    }

    public void Load()
    {
        if (!load)
            return;

        // Replaces the whole data object with what Load returns. No update events are raised.
        WalletData = WalletData.Load();
    }

    public void Clear()
    {
        // Delegates the reset to WalletData, without events or a save.
        WalletData.Clear();
    }

    //-- Events --
    //-- OnAccountCreated --
    public void OnAccountCreated( RenrenorTriggerEvent eEvt )
    {
        // Both balances are overwritten, not added to, with their start values. No update events
        // are raised for this change.
        this.WalletData.SoftCurrency.Available = GameServerDefs.GetData().GetStartCoins();
        this.WalletData.HardCurrency.Available = GameServerDefs.GetData().GetStartGems();
        // Saved here directly instead of through this.Save; the result is the same.
        this.WalletData.Save();
    }

    protected static void TriggerSoftChange()
    {
        // Read through the static property, so this is 0 if the singleton is gone.
        int iSoftCurrency = CurrentSoftCurrency;

        if( OnSoftCurrencyUpdated != null )
        {
            OnSoftCurrencyUpdated( iSoftCurrency );
        }

        // Both notification channels receive the same balance, so subscribers to either stay in
        // step.
        RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnSoftCurrencyUpdated, iSoftCurrency );
    }

    protected static void TriggerHardChange()
    {
        int iHardCurrency = CurrentHardCurrency;

        if( OnHardCurrencyUpdated != null )
        {
            OnHardCurrencyUpdated( iHardCurrency );
        }

        RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnHardCurrencyUpdated, iHardCurrency );
    }

    /** IPlayerDataSave implementation. **/
    public object Serialize()
    {
        // Gives the save system the WalletData instance held by this wallet.
        return this.WalletData;
    }

    public void LoadFromJson( object sObj )
    {
        if( sObj != null )
        {
            // A non-null object that is not a WalletData makes this cast throw. A null argument is
            // logged and the current data is kept.
            this.WalletData = ( WalletData )sObj;
        }
        else
        {
            Debug.LogError( "LoadFromJson has an invalid Object: " + sObj );
        }
    }

    public void Save()
    {
        // Runs after every add and spend made through the static methods.
        this.WalletData.Save();
    }
}
