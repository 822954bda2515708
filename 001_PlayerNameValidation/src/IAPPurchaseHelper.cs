/*
 * Validates store purchases and tells the player the outcome through popups. RestoreProduct or a
 * direct call to VallidateAllPurchases asks the store to validate all purchases. The store answers
 * in OnPurchaseValidated. On success it may grant the bike shield, then calls OnPurchaseFinish. A
 * cancelled or failed validation instead offers a retry popup that re-enters
 * VallidateAllPurchases. The loading overlay is shown and closed under the same key,
 * "UIViewShopingItem.DoBuy", so the two calls must keep that key identical.
 */
using UnityEngine;


/// <summary>
/// Helper to access Purchase related APIs.
/// </summary>
public class IAPPurchaseHelper
{
	public const int PURCHASE_SUCCESSFUL = 1;
	public const int PURCHASE_CANCELLED = 0;
	public const int PURCHASE_FAILED = -1;
	public const int PURCHASE_TIMEOUT = 2;
	public const int PURCHASE_FAILED_BY_SERVERRESPONSE = 3;
	private static Solmevio.Store.RenrenorStoreProduct m_pProduct = null;
	/// <summary>
	/// Holds the retry popup while it is open. Both of its button callbacks reset it to null, and
	/// until then no second retry popup can be spawned.
	/// </summary>
	private static GenericPopup m_pTryAgainPopup = null;

	/// <summary>
	/// Does nothing when RenrenorDirect.Store is null. Otherwise it validates with the loading overlay
	/// shown.
	/// </summary>
	public static void RestoreProduct(Solmevio.Store.RenrenorStoreProduct pProduct, string sReceipt)
	{
		Debug.Log("---> RestoreProduct[" + pProduct.ToString() + "]");
		Solmevio.Store.RenrenorStoreManager pRenrenorStoreManager = RenrenorDirect.Store;
		if (pRenrenorStoreManager != null)
		{
			m_pProduct = pProduct;
			// Passes true so the loading overlay covers the screen while the store validates.
			VallidateAllPurchases(sReceipt, true);
		}
	}

	public static void VallidateAllPurchases(string sReceipt, bool bShowLoadingScreen = false)
	{
		if (bShowLoadingScreen)
		{
			Loading.ShowLoading("UIViewShopingItem.DoBuy");
		}

		Debug.Log("---> VallidateAllPurchases");
		// The lambda captures sReceipt so the callback can compare it with the receipt the store
		// reports; "Sequential" is passed through unchanged.
		RenrenorDirect.Store.ValidateAllPurchases("Sequential", (Solmevio.Store.PurchaseValidationResult bValidated, Solmevio.Store.PurchaseValidationData pValidationData) => { OnPurchaseValidated(bValidated, sReceipt, pValidationData); });
	}

	private static void OnPurchaseValidated(Solmevio.Store.PurchaseValidationResult ePurchaseResult, string sReceipt, Solmevio.Store.PurchaseValidationData pData)
	{
		Debug.Log("---> OnPurchaseValidated ePurchaseResult[" + ePurchaseResult + "]");

		if (string.IsNullOrEmpty(sReceipt))
		{
			OnPurchaseFinish(IAPPurchaseHelper.PURCHASE_FAILED, "FATAL ERROR. Receipt null! This can never happen!");
			return;
		}
		else if (pData == null)
		{
			OnPurchaseFinish(IAPPurchaseHelper.PURCHASE_FAILED, "FATAL ERROR. PurchaseValidationData null! This can never happen!");
			return;
		}

		// A result whose TransactionReceipt differs from the receipt being validated falls through
		// every branch, so no popup is shown and nothing is granted.
		if (pData.TransactionReceipt == sReceipt)
		{
			//Check for Success
			if (ePurchaseResult == Solmevio.Store.PurchaseValidationResult.Success)
			{
				Solmevio.Store.RenrenorStoreProduct pProduct = RenrenorDirect.Store.GetProductByIdentifier(pData.ProductIdentifier);
				if (pProduct.ProductType == Solmevio.Store.RenrenorProductType.Consumable)
				{
					Debug.Log("product: " + pProduct.ToString());
					// Only a consumable named "bikepowerup" triggers the shield restore; every
					// other successful product goes straight to OnPurchaseFinish.
					if(pProduct.Name == "bikepowerup")
					{

						SaveRestoredBikeProduct();
					}
				}

				OnPurchaseFinish(PURCHASE_SUCCESSFUL, sReceipt);
			}
			//Check if Market or Server not Valided
			else if (ePurchaseResult == Solmevio.Store.PurchaseValidationResult.ValidateCanceled || ePurchaseResult == Solmevio.Store.PurchaseValidationResult.ValidateFailed)
			{
				Loading.CloseLoading("UIViewShopingItem.DoBuy");

				// Only one popup at time.
				if (m_pTryAgainPopup == null)
				{
					string sTitle = Solmevio.Localization.Lokaki.GetText(187);
					string sDescription = Solmevio.Localization.Lokaki.GetText(218);
					// A failed validation gets a different description than a cancelled one; the
					// title and both button texts stay the same.
					if (ePurchaseResult == Solmevio.Store.PurchaseValidationResult.ValidateFailed)
					{
						sDescription = Solmevio.Localization.Lokaki.GetText(510);
					}

					string sOk = Solmevio.Localization.Lokaki.GetText(522);
					string sCancel = Solmevio.Localization.Lokaki.GetText(31);

					// The OK callback clears the guard field and runs validation again with the
					// overlay shown. The cancel callback only clears the guard, so the player can
					// still get a new popup later.
					m_pTryAgainPopup = GenericPopup.SpawnYesCancel(sTitle, sDescription, sOk, sCancel,
						delegate()
						{
							m_pTryAgainPopup = null;
							VallidateAllPurchases(sReceipt, true);
						},
						delegate()
						{
							m_pTryAgainPopup = null;
						}
					);
				}
			}
			else if (ePurchaseResult == Solmevio.Store.PurchaseValidationResult.ValidateFailed)
			{
				OnPurchaseFinish(IAPPurchaseHelper.PURCHASE_FAILED_BY_SERVERRESPONSE, sReceipt);
			}
			else
			{
				OnPurchaseFinish(IAPPurchaseHelper.PURCHASE_FAILED, "Purchase could not be validated!");
			}
		}
	}

	/// <summary>
	/// Adds one level to the BikerShield powerup and saves it, but only when the item exists and is
	/// not yet unlocked. An already-unlocked shield is left as it is.
	/// </summary>
	protected static void SaveRestoredBikeProduct()
	{
		PowerupDataManager.PowerupItem pitem = Solmevio.Patterns.SingletonClass<PowerupDataManager>.Instance.GetPowerupByName(PowerUpName.BikerShield);
		if(pitem != null)
		{
			if(!pitem.Unlocked)
			{
				pitem.pItemSave.AddItemLevel(1);
				Debug.Log("Bike Item restored.");
				Solmevio.Patterns.SingletonClass<PowerupDataManager>.Instance.Save();
			}
		}
	}

	/// <summary>
	/// Always closes the overlay and shows a confirm popup with fixed title and text. iType and
	/// sResult appear only in the log, so the popup looks the same for every outcome.
	/// </summary>
	protected static void OnPurchaseFinish(int iType, string sResult)
	{
		Debug.Log("---> OnPurchaseFinish iType[" + iType + "] sResult[" + sResult + "]");
		Loading.CloseLoading("UIViewShopingItem.DoBuy");

		string sTitle = Solmevio.Localization.Lokaki.GetText(274);
		string sDescription = string.Empty;
		sTitle = Solmevio.Localization.Lokaki.GetText(274);
		sDescription = Solmevio.Localization.Lokaki.GetText(851);

		GenericPopup pCreatedPopup = GenericPopup.SpawnConfirm(sTitle, sDescription);
	}
}
