/*
 * Routes item purchases and raises a shared OnItemBought event. BuyItem asks the item to buy
 * itself; on BuySuccesfull it calls Bought and raises the event right away. Other statuses go back
 * to the caller unchanged. In-app purchases finish later through the InAppPurchase events
 * subscribed in Awake and removed in OnDestroy. A completed in-app purchase takes the same path,
 * Bought and then the event, for its parent Item. The Store instance is found by scene search and
 * cached, and is used only to decide whether a purchase can go ahead at all.
 */
using UnityEngine;

//singleton so contains global logic
public class Store : MonoBehaviour
{
    public enum Status
    {
        BuySuccesfull = 0,
        NotEnoughCoins = 1,
        UpgradeAtMaxLevel = 2,
        ConsumableAtMaxQuantity = 3,
        WaitingForInApp = 4,
        Error = 5
    }

    static Store _instance = null;
    public static event System.Action<Item> OnItemBought;

    /// <summary>
    /// Searches the scene on first use and caches the result. If no Store exists it stays null, and
    /// the search runs again on every access.
    /// </summary>
    private static Store Instance // singleton
    {
        get
        {
            if (_instance == null)
            {
                _instance = (Store)FindObjectOfType(typeof(Store));
            }

            return _instance;
        }
    }

    void Awake()
    {
        InAppPurchase.OnError += OnError;
        InAppPurchase.OnPurchaseCompleted += OnPurchaseCompleted;
        InAppPurchase.OnPurchaseCancelled += OnPuchaseCancelled;
        InAppPurchase.OnPurchaseFailed += OnPuchaseFailed;
    }

    void OnDestroy()
    {
        InAppPurchase.OnError -= OnError;
        InAppPurchase.OnPurchaseCompleted -= OnPurchaseCompleted;
        InAppPurchase.OnPurchaseCancelled -= OnPuchaseCancelled;
        InAppPurchase.OnPurchaseFailed -= OnPuchaseFailed;
    }

    private void OnPurchaseCompleted(InAppItem inAppItem)
    {
        Item pItem = inAppItem.Parent;
        // A completed in-app item without a usable parent Item is dropped: Bought is not called
        // and no event fires.
        if (!pItem)
            return;

        pItem.Bought();

        System.Action<Item> OnItemBoughtCopy = OnItemBought;  //copy to avoid race condition
        if (OnItemBoughtCopy != null)
        {
            OnItemBoughtCopy(pItem);
        }
    }

    private void OnPuchaseCancelled(string error)
    {
        Debug.Log("Purchase Cancelled " + error);
    }

    private void OnPuchaseFailed(string error)
    {
        Debug.Log("Purchase Failed " + error);
    }

    private void OnError(InAppPurchase.Exception e)
    {
        Debug.Log("Error " + e.ToString());
    }

    public static Status BuyItem(Item item)
    {
        // With no Store in the scene, Error is returned before item.Buy runs, so nothing is
        // charged or granted.
        if (Instance == null) return Status.Error;

        Status ePurchaseStatus = item.Buy();
        // Only BuySuccesfull triggers Bought and the event here. Any other status, including
        // WaitingForInApp, returns without either.
        if (ePurchaseStatus == Status.BuySuccesfull)
        {
            item.Bought();
            System.Action<Item> OnItemBoughtCopy = OnItemBought;  //copy to avoid race condition
            if (OnItemBoughtCopy != null)
            {
                OnItemBoughtCopy(item);
            }
        }

        return ePurchaseStatus;
    }
}
