using System;
using System.Collections.Generic;
using System.Reflection;
using Solmevio.Localization;
using Solmevio.Patterns;
using Solmevio.Store;
using Solmevio.Trigger;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The economy's rules as the game's screens run them: the coins-for-gems table and its offer, the
// power-up price levels of PowerupInfo, the wallet and its start values from ServerDefs, and a paid
// in-app purchase whose receipt the game server refuses.
public class EconomyRulesTests : EngineTest
{
	public EconomyRulesTests()
	{
		EngineHost.ResourceFolders.Add(s_sResources);
		StartDevice();
	}

	public override void Dispose()
	{
		ResetPopupsAndPowerups();
		base.Dispose();
		EngineHost.ResourceFolders.Remove(s_sResources);
	}

	#region Setup

	// The popups' and power-ups' static state that a new process would not have.
	private static void ResetPopupsAndPowerups()
	{
		// A pool leaves the PoolManager only in its OnDestroy, which the engine reset does not send.
		Component pPool = (Component)typeof(GenericPopup).GetField("m_GenericPopupPool", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		if (pPool != null)
		{
			UnityEngine.Object.Destroy(pPool.gameObject);
			EngineHost.RunFrame();
		}
		GenericPopup.Clear();
		Loading.ClearLoading();
		FieldInfo pPowerups = typeof(SingletonClass<PowerupDataManager>).GetField("m_pInstance", BindingFlags.Static | BindingFlags.NonPublic);
		RenrenorTriggerManager.RemoveEvent(pPowerups.GetValue(null));
		pPowerups.SetValue(null, null);
		UIPopupManager.ClearInstance();
		UIRoot.list.Clear();
	}

	// A device start over the saved data: the boot scene's persistent objects, loaded as the
	// preload scene loads them, under a UI root for the popups.
	private void StartDevice()
	{
		ResetPopupsAndPowerups();
		GameObject goData = StartDevice(m_sDataPath);
		new GameObject("UIRoot").AddComponent<UIRoot>();
		GameObject goCamera = new GameObject("UICamera");
		goCamera.AddComponent<Camera>();
		goCamera.AddComponent<UIRenrenorCamera>();
		goData.SetActive(true);
		SaveDataManager.LoadSerializedData();
		EngineHost.RunFrame();
	}

	private static void SetWallet(int iCoins, int iGems)
	{
		Wallet.CurrentSoftCurrency = iCoins;
		Wallet.CurrentHardCurrency = iGems;
	}

	private static PowerupDataManager.PowerupItem Powerup(PowerUpName eName)
	{
		return PowerupDataManager.GetInstance().GetPowerupByName(eName);
	}

	// The one generic popup up now (the buying flows answer through them).
	private static GenericPopup OpenPopup()
	{
		EngineHost.RunFrames(30);
		GenericPopup pFound = null;
		foreach (GenericPopup pPopup in UnityEngine.Object.FindObjectsOfType<GenericPopup>())
		{
			if (pPopup.IsOpen())
			{
				Assert.Null(pFound);
				pFound = pPopup;
			}
		}
		return pFound;
	}

	private static string Text(GenericPopup pPopup, string sLabel)
	{
		return pPopup.transform.Find(sLabel).GetComponent<UILabel>().text;
	}

	private static void Tap(GenericPopup pPopup, string sButton)
	{
		pPopup.transform.Find(sButton).gameObject.SendMessage("OnClick");
		EngineHost.RunFrames(30);
	}

	#endregion
	#region Currency conversion

	[Fact]
	public void CoinsCostGemsByTheServerDefsTableAndItsLastRangeCarriesOn()
	{
		// ServerDefs: 100, 1000, 10000, 100000 coins = 1, 8, 70, 600 gems; straight lines between.
		Assert.Equal(-1, GameUtility.CalcSoftToHardCurrency(-5));
		Assert.Equal(0, GameUtility.CalcSoftToHardCurrency(0));
		Assert.Equal(1, GameUtility.CalcSoftToHardCurrency(1));
		Assert.Equal(1, GameUtility.CalcSoftToHardCurrency(100));
		Assert.Equal(4, GameUtility.CalcSoftToHardCurrency(550));
		Assert.Equal(8, GameUtility.CalcSoftToHardCurrency(1000));
		Assert.Equal(39, GameUtility.CalcSoftToHardCurrency(5500));
		Assert.Equal(70, GameUtility.CalcSoftToHardCurrency(10000));
		Assert.Equal(335, GameUtility.CalcSoftToHardCurrency(55000));
		Assert.Equal(600, GameUtility.CalcSoftToHardCurrency(100000));
		Assert.Equal(1130, GameUtility.CalcSoftToHardCurrency(190000));
	}

	[Fact]
	public void ShortOfCoinsTheBuyOffersTheMissingCoinsForGemsAndGoesToTheShopWhenGemsAreShortToo()
	{
		SetWallet(200, 10);
		PowerupDataManager.PowerupItem pMagnet = Powerup(PowerUpName.Magnetic);
		List<bool> lBought = new List<bool>();

		// Level 1 costs 500 coins: 300 missing, 2 gems by the table. Cancel leaves everything.
		GameUtility.DoBuyPowerupProcess(pMagnet, lBought.Add);
		GenericPopup pOffer = OpenPopup();
		Assert.Contains("[FFFFFF]300[-]", Text(pOffer, "m_labelDescription"));
		Assert.Contains("[FFFFFF]2[-]", Text(pOffer, "m_labelDescription"));
		Tap(pOffer, "m_buttonCancel");
		Assert.Empty(lBought);
		Assert.Equal(0, pMagnet.pItemSave.CurrentLevel);
		Assert.Equal(200, Wallet.CurrentSoftCurrency);
		Assert.Equal(10, Wallet.CurrentHardCurrency);

		// Confirming buys the 300 coins for 2 gems, then the level with all 500 coins.
		GameUtility.DoBuyPowerupProcess(pMagnet, lBought.Add);
		Tap(OpenPopup(), "m_buttonConfirm");
		Assert.Equal(new[] { true }, lBought);
		Assert.Equal(1, pMagnet.pItemSave.CurrentLevel);
		Assert.Equal(0, Wallet.CurrentSoftCurrency);
		Assert.Equal(8, Wallet.CurrentHardCurrency);
		Assert.Equal(300, Wallet.Instance.WalletData.SoftCurrency.Bought);
		Assert.Equal(500, Wallet.Instance.WalletData.SoftCurrency.Spent);
		Assert.Equal(2, Wallet.Instance.WalletData.HardCurrency.Spent);

		// Level 2 costs 1500 coins = 11 gems, more than the 8 left: confirming leads to the gem
		// shop offer and nothing is bought or spent.
		GameUtility.DoBuyPowerupProcess(pMagnet, lBought.Add);
		Tap(OpenPopup(), "m_buttonConfirm");
		GenericPopup pShop = OpenPopup();
		Assert.Contains("[FFFFFF]3[-]", Text(pShop, "m_labelDescription"));
		Tap(pShop, "m_buttonCancel");
		Assert.Single(lBought);
		Assert.Equal(1, pMagnet.pItemSave.CurrentLevel);
		Assert.Equal(0, Wallet.CurrentSoftCurrency);
		Assert.Equal(8, Wallet.CurrentHardCurrency);
	}

	#endregion
	#region Price levels

	[Fact]
	public void UpgradesClimbPowerupInfoLevelsAtTheirPricesUntilMaxAndBoostsAddStock()
	{
		SetWallet(6000, 2);
		PowerupDataManager.PowerupItem pMagnet = Powerup(PowerUpName.Magnetic);
		List<bool> lBought = new List<bool>();

		// Magnetic: levels 1..3 at 500, 1500 and 3500 coins, each giving its level's duration.
		int[] vPrices = { 500, 1500, 3500 };
		float[] vTimes = { 10, 12, 15 };
		int iCoins = 6000;
		for (int i = 0; i < 3; ++i)
		{
			Assert.Equal(vPrices[i], pMagnet.GetItemLevelBuy().ObsPrice);
			GameUtility.DoBuyPowerupProcess(pMagnet, lBought.Add);
			iCoins -= vPrices[i];
			Assert.Equal(iCoins, Wallet.CurrentSoftCurrency);
			Assert.Equal(i + 1, pMagnet.pItemSave.CurrentLevel);
			Assert.Equal(vTimes[i], PowerupDataManager.GetInstance().GetCurrentItemLevel(PowerUpName.Magnetic).Time);
		}
		Assert.Null(OpenPopup());

		// At the top level there is nothing more to buy, through the screens or the manager.
		Assert.True(pMagnet.IsMaxLevel());
		GameUtility.DoBuyPowerupProcess(pMagnet, lBought.Add);
		PowerupDataManager.GetInstance().BuyPowerup(pMagnet, lBought.Add);
		Assert.Equal(new[] { true, true, true, false, false }, lBought);
		Assert.Equal(3, pMagnet.pItemSave.CurrentLevel);
		Assert.Equal(500, Wallet.CurrentSoftCurrency);

		// A level sold in the app store is not sold for coins.
		GameUtility.DoBuyPowerupProcess(Powerup(PowerUpName.BikerShield), lBought.Add);
		Assert.False(lBought[5]);
		Assert.Equal(0, Powerup(PowerUpName.BikerShield).pItemSave.CurrentLevel);

		// A consumable boost adds one to the stock at its one price, the level stays.
		PowerupDataManager.PowerupItem pStart = Powerup(PowerUpName.SuperStart);
		GameUtility.DoBuyPowerupProcess(pStart, lBought.Add);
		GameUtility.DoBuyPowerupProcess(pStart, lBought.Add);
		Assert.Equal(2, pStart.Quantity);
		Assert.Equal(0, pStart.pItemSave.CurrentLevel);
		Assert.Equal(0, Wallet.CurrentSoftCurrency);

		// A gem-priced boost short of gems sends to the shop and adds nothing; with the gems it sells.
		PowerupDataManager.PowerupItem pShield = Powerup(PowerUpName.ConsumableBikerShield);
		GameUtility.DoBuyPowerupProcess(pShield, lBought.Add);
		Tap(OpenPopup(), "m_buttonCancel");
		Assert.False(lBought[^1]);
		Assert.Equal(0, pShield.Quantity);
		Wallet.AddHard(1);
		GameUtility.DoBuyPowerupProcess(pShield, lBought.Add);
		Assert.Null(OpenPopup());
		Assert.True(lBought[^1]);
		Assert.Equal(1, pShield.Quantity);
		Assert.Equal(0, Wallet.CurrentHardCurrency);

		// The levels are kept for the next start.
		StartDevice();
		Assert.Equal(3, Powerup(PowerUpName.Magnetic).pItemSave.CurrentLevel);
	}

	#endregion
	#region Wallet

	[Fact]
	public void ANewPlayerStartsWithTheServerDefsCoinsAndGemsAndTheWalletRefusesToSpendMoreThanItHolds()
	{
		// No account yet: the login creates one and the wallet takes ServerDefs' start values.
		Assert.True(PlayerDataManager.GetInstance().ProcessLogin());
		Assert.Equal(500, Wallet.CurrentSoftCurrency);
		Assert.Equal(10, Wallet.CurrentHardCurrency);

		Assert.False(Wallet.UseSoftCurrency(501));
		Assert.False(Wallet.UseCurrency(SHOP_ITEM_CURRENCY.HARD_CURRENCY, 11));
		Assert.False(Wallet.UseCurrency(SHOP_ITEM_CURRENCY.ADS, 0));
		Assert.Equal(500, Wallet.CurrentSoftCurrency);
		Assert.Equal(10, Wallet.CurrentHardCurrency);
		Assert.Equal(0, Wallet.Instance.WalletData.SoftCurrency.Spent);

		Assert.True(Wallet.UseSoftCurrency(500));
		Assert.True(Wallet.UseCurrency(SHOP_ITEM_CURRENCY.HARD_CURRENCY, 10));
		Assert.False(Wallet.HasSoftCurrency(1));
		PlayerDataManager.GetInstance().SavePlayerProgress();

		// The next start finds the account (not yet synced) and keeps the spent wallet.
		StartDevice();
		Assert.Equal(-1, Profile.GetInstance().ProfileData.PlayerId);
		Assert.True(PlayerDataManager.GetInstance().ProcessLogin());
		Assert.Equal(0, Wallet.CurrentSoftCurrency);
		Assert.Equal(0, Wallet.CurrentHardCurrency);
		Assert.Equal(500, Wallet.Instance.WalletData.SoftCurrency.Spent);
	}

	#endregion
	#region In-app purchase

	[Fact]
	public void APaidGemPackWhoseReceiptTheServerRefusesGrantsNothingAndReportsTheFailure()
	{
		StartServer();
		ConnectWebService();

		// The boot scene's services as the program builds them: the file system, and the store with
		// its billing and validator.
		GameScenes.BuildRenrenorDirect(new GameObject("RenrenorDirect"));
		string sInit = null;
		RenrenorDirect.Store.Initialize(RenrenorStoreConfigHelper.GenerateRenrenorStoreConfig(), (bError, sMessage) => sInit = bError + " " + sMessage);
		Assert.True(RunUntil(() => sInit != null, 100));
		Assert.StartsWith("False", sInit);

		int iCoins = Wallet.CurrentSoftCurrency;
		int iGems = Wallet.CurrentHardCurrency;
		List<int> lResults = new List<int>();
		Action<RenrenorTriggerEvent> dBought = pEvent => lResults.Add(pEvent.GetParam<int>(1));
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnShopItemBought, dBought);

		// The gem pack bought from its shop row, paid by the store with a receipt the server refuses.
		ShopItemData pPack = GameDataReaderUtility.GetShopItemData(1);
		UIViewShopingItem pRow = new GameObject("Row").AddComponent<UIViewShopingItem>();
		UnityPurchasing.TestMakeNextPurchasePaid("{\"Store\":\"GooglePlay\",\"TransactionID\":\"t-1\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"o-1\\\\\\\"}\\\",\\\"signature\\\":\\\"c2ln\\\"}\"}");
		pRow.DoBuy(pPack);
		// The paid receipt is kept on the device until the server has answered.
		Assert.True(RunUntil(() => RenrenorDirect.Store.HasUnvalidatedPurchases() || lResults.Count > 0, 2000, 5));
		Assert.True(RenrenorDirect.Store.HasUnvalidatedPurchases());
		Assert.True(RunUntil(() => lResults.Count > 0, 2000, 5));

		Assert.Equal(new[] { UIViewShopingItem.PURCHASE_FAILED }, lResults);
		GenericPopup pPopup = OpenPopup();
		Assert.Equal(Lokaki.GetText(187), Text(pPopup, "m_labelTitle"));
		Assert.False(Loading.IsShowLoading("UIViewShopingItem.DoBuy"));
		Assert.Equal(iCoins, Wallet.CurrentSoftCurrency);
		Assert.Equal(iGems, Wallet.CurrentHardCurrency);
		Assert.Equal(0, Wallet.Instance.WalletData.HardCurrency.Bought);

		// The refused receipt is dropped, and the validation timeout never reports afterwards.
		Assert.False(RenrenorDirect.Store.HasUnvalidatedPurchases());
		EngineHost.RunSeconds(35);
		Assert.Single(lResults);
		Assert.Equal(iGems, Wallet.CurrentHardCurrency);
		RenrenorTriggerManager.RemoveEvent(dBought);
	}

	#endregion
}
