using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// The store's jobs as a player does them, through the Host program (HostJobsTest): buying upgrades
// and boosts in the store, a gem pack (billing answers unpaid), a free item for a watched ad, and
// the boost choice before a run with the second chance when the runner dies. What the screens
// printed and what the device saved are read back.
public class StoreJobsTests : HostJobsTest
{
	private const string OPEN_STORE = "tap MainMenuWindow.OnClickStore\nwait 1s\n";

	#region Jobs

	[Fact]
	public void TheStoreSellsUpgradesAndBoostsForCoinsOrGemsAndOffersGemsForMissingCoinsThenTheShop()
	{
		// A new player has 500 coins and 10 gems.
		const string ACHIEVEMENTS = "tap MainMenuWindow.OnClickGameCenterAchievements\n";
		string[] vScreens = Play("A", TO_MAIN_MENU + ACHIEVEMENTS + OPEN_STORE + "screen\n" +
			"tap UIViewShopingItem.m_buttonAction Magnet\nwait 1s\nscreen\n" + ACHIEVEMENTS +
			"tap StorePopup.m_tabManager Boosts\nwait 1s\ntap UIViewShopingItem.m_buttonAction Super Start\nwait 1s\nscreen\n" +
			"tap GenericPopup.m_buttonConfirm\nwait 1s\ntap UIViewShopingItem.m_buttonAction Bike Ride\nwait 1s\nscreen\n" +
			"tap StorePopup.m_tabManager Upgrades\nwait 1s\ntap UIViewShopingItem.m_buttonAction Magnet\nwait 1s\nscreen\n" +
			"tap GenericPopup.m_buttonConfirm\nwait 1s\nscreen\ntap GenericPopup.m_buttonConfirm\nwait 1s\nscreen\nquit\n");

		Assert.Equal("popup StorePopup", Top(vScreens[0]));
		Assert.Contains("item UIViewShopingItem: Magnet | Pulls coins to you for a while. Upgrade it to last longer. | Level | 0 | 500 | Coins", vScreens[0]);
		Assert.Contains("frame WalletCurrencyFrame\n  item UIViewCurrency: 500 | Coins\n  item UIViewCurrency: 10 | Gems", vScreens[0]);
		// Level 1 for 500 coins; level 2 costs 1,500 (PowerupInfo).
		Assert.Contains("Magnet | Pulls coins to you for a while. Upgrade it to last longer. | Level | 1 | 1,500 | Coins", vScreens[1]);
		Assert.Contains("item UIViewCurrency: 0 | Coins", vScreens[1]);
		// Short of coins for a boost: the missing 250 coins are offered for 2 gems.
		Assert.Equal("popup GenericPopup", Top(vScreens[2]));
		Assert.Contains("m_labelDescription: You need [FFFFFF]250[-] more [FFFFFF]Coins[-]. Get them for [FFFFFF]2[-] [FFFFFF]Gems[-]?", vScreens[2]);
		// Super Start bought with the converted coins, the bike ride with 3 gems.
		Assert.Contains("item UIViewShopingItem: Super Start | Start the run with a long boost. | Owned: 1 | 250 | Coins", vScreens[3]);
		Assert.Contains("Bike Ride | Ride a bike for one run. It breaks on the first hit instead of you. | Owned: 1 | 3 | Gems", vScreens[3]);
		Assert.Contains("item UIViewCurrency: 0 | Coins\n  item UIViewCurrency: 5 | Gems", vScreens[3]);
		// 1,500 coins would cost 11 gems; with 5, confirming the conversion offers the gem shop.
		Assert.Contains("Get them for [FFFFFF]11[-] [FFFFFF]Gems[-]?", vScreens[4]);
		Assert.Contains("m_labelTitle: Not enough Gems", vScreens[5]);
		Assert.Contains("m_labelDescription: You need [FFFFFF]6[-] more [FFFFFF]Gems[-]. Get more in the store?", vScreens[5]);
		Assert.Equal("popup StorePopup", Top(vScreens[6]));
		Assert.Contains("item UIViewShopingItem: Handful of Gems | [FFFFFF]20[-] [FFFFFF]Gems[-] | $0.01", vScreens[6]);

		Assert.Equal((1, 0), Powerup("A", "Magnetic"));
		Assert.Equal((0, 1), Powerup("A", "SuperStart"));
		Assert.Equal((0, 1), Powerup("A", "ConsumableBikerShield"));
		Assert.Equal(0, Wallet("A", "SoftCurrency", "Available"));
		Assert.Equal(250, Wallet("A", "SoftCurrency", "Bought"));
		Assert.Equal(750, Wallet("A", "SoftCurrency", "Spent"));
		Assert.Equal(5, Wallet("A", "HardCurrency", "Available"));
		Assert.Equal(5, Wallet("A", "HardCurrency", "Spent"));
		// The game service hears the coins each purchase cost, and the Magnet upgrade reports two
		// achievements more: the first purchase's and the magnet's level.
		Assert.Contains("event_soft_currency_spent +500 = 500\n", Log("A").Replace("\r", ""));
		int[] vReported = Regex.Matches(Log("A"), @"^Social: ShowAchievementsUI \((\d+) achievements\)", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		Assert.Equal(2, vReported[1] - vReported[0]);
	}

	[Fact]
	public void AGemPackPurchaseFailsUnpaidAndSaysSoAndThisPlayerRestoresAtStartOnly()
	{
		string[] vScreens = Play("A", TO_MAIN_MENU + OPEN_STORE + "tap StorePopup.m_tabManager Store\nwait 1s\nscreen\n" +
			"tap UIViewShopingItem.m_buttonAction Handful of Gems\nwait 1s\nscreen\n" +
			"tap GenericPopup.m_buttonConfirm\nwait 1s\ntap StorePopup.OnClickClose\nwait 1s\ntap MainMenuWindow.OnClickSettings\nwait 1s\nscreen\nquit\n");

		Assert.Contains("item UIViewShopingItem: Handful of Gems | [FFFFFF]20[-] [FFFFFF]Gems[-] | $0.01", vScreens[0]);
		Assert.Contains("item UIViewShopingItem: Chest of Gems | [FFFFFF]260[-] [FFFFFF]Gems[-] | $0.01 | +58 free", vScreens[0]);
		// Billing answers unpaid: the purchase fails and nothing is granted.
		Assert.Equal("popup GenericPopup", Top(vScreens[1]));
		Assert.Contains("m_labelTitle: Purchase failed", vScreens[1]);
		Assert.Contains("m_labelDescription: The purchase could not be completed. Check your connection and try again.", vScreens[1]);
		Assert.Contains("item UIViewCurrency: 10 | Gems", vScreens[1]);
		Assert.DoesNotContain("frame LoadingScreenFrame", vScreens[1]);
		Assert.Equal(10, Wallet("A", "HardCurrency", "Available"));
		Assert.Equal(0, Wallet("A", "HardCurrency", "Bought"));

		// Only Apple players restore on demand (the settings' restore button); here the store looks
		// for owned products when it starts, and finds none.
		Assert.Equal("popup SettingsPopup", Top(vScreens[2]));
		Assert.DoesNotContain("m_pRestoreButton", vScreens[2]);
		Assert.Contains("result: bRestored[False] bHasPurchased[False]", Log("A"));
	}

	[Fact]
	public void WatchingAnAdInTheStoreGivesItsFreeItemOnceTheAdHasPlayed()
	{
		string[] vScreens = Play("A", TO_MAIN_MENU + OPEN_STORE + "tap StorePopup.m_tabManager Store\nwait 1s\n" +
			"tap UIViewShopingItem.m_buttonAction Free Gems\nwait 1s\nscreen\nwait 3s\nscreen\n" +
			"tap GenericPopup.m_buttonConfirm\nwait 1s\ntap StorePopup.m_tabManager Boosts\nwait 1s\n" +
			"tap UIViewShopingItem.m_buttonAction Free Super Start\nwait 4s\nscreen\nanalytics\nquit\n");

		// The ad plays for 3 seconds behind the loading frame; the gems come when it has finished.
		Assert.Contains("frame LoadingScreenFrame", vScreens[0]);
		Assert.Contains("item UIViewCurrency: 10 | Gems", vScreens[0]);
		Assert.Equal("popup GenericPopup", Top(vScreens[1]));
		Assert.Contains("m_labelDescription: Thanks for watching! Your reward has been added.", vScreens[1]);
		Assert.Contains("item UIViewCurrency: 12 | Gems", vScreens[1]);
		Assert.Contains("item UIViewShopingItem: Super Start | Start the run with a long boost. | Owned: 1 | 250 | Coins", vScreens[2]);

		Assert.Equal(2, Wallet("A", "HardCurrency", "Advertisement"));
		Assert.Equal((0, 1), Powerup("A", "SuperStart"));
		string sPrefs = File.ReadAllText(Path.Combine(Device("A"), "PlayerPrefs.txt"));
		Assert.Contains("RewardRuby AdsDisplayCount", sPrefs);
		Assert.Contains("RewardPowerup AdsDisplayCount", sPrefs);
		// Analytics hear of each rewarded ad by its placement.
		Assert.Contains("GameAnalytics: Design Ads:RewardAd:RewardRuby\n", vScreens[2]);
		Assert.Contains("GameAnalytics: Design Ads:RewardAd:RewardPowerup\n", vScreens[2]);
	}

	[Fact]
	public void TheBoostChoiceBeforeARunAndTheSecondChanceArePaidWithCoinsGemsOwnStockOrAnAd()
	{
		using (Session pHost = new Session(Device("A")))
		{
			pHost.Run(TO_MAIN_MENU);

			// Nothing in stock: each boost shows its price, and is bought when taken.
			string sChoice = pHost.Run("tap MainMenuWindow.OnClickPlayGame\nwait 1s\nscreen\n");
			Assert.Contains("popup ConsumablePowerPopup", sChoice);
			Assert.Contains("title: Choose a boost", sChoice);
			Assert.Contains("item UIViewPowerupItem: Bike Ride | Ride a bike for one run. It breaks on the first hit instead of you. | Owned: 0 | 3 | Gems", sChoice);
			Assert.Contains("item UIViewPowerupItem: Super Start | Start the run with a long boost. | Owned: 0 | 250 | Coins", sChoice);
			Assert.Equal("window GameplayHUDWindow", Top(pHost.Run("tap UIViewPowerupItem.m_buttonAction Super Start\nwait 1s\nscreen\n").Split("-- frame ")[1]));

			// The first run ends with a tip instead of the second chance.
			pHost.WaitFor("Ouch, you ran out of lives!", 120f);
			pHost.Run("wait 3s\ntap TutorialPopup.OnClickBackground\n");
			pHost.WaitFor("popup ResultsNormalPopup", 10f);
			pHost.Run("tap ResultsNormalPopup.OnClickHome\nwait 3s\ntap MainMenuWindow.OnClickPlayGame\nwait 1s\ntap UIViewPowerupItem.m_buttonAction Bike Ride\nwait 1s\n");

			// The second run's first death gives one second chance, taken from the stock.
			string sFree = pHost.WaitFor("Here is a free Second Chance", 120f);
			Assert.Contains("item UIViewPowerupItem: Second Chance | Keep running after you lose all your lives. | Owned: 1\n", sFree);
			pHost.Run("wait 3s\ntap TutorialPopup.OnClickBackground\nwait 0.5s\ntap UIViewPowerupItem.m_buttonAction Second Chance\n");

			// The next death offers it for 10 gems or an ad; the ad revives the runner once it has played.
			string sOffer = pHost.WaitFor("Owned: 0 | Free", 120f);
			Assert.Contains("item UIViewPowerupItem: Second Chance | Keep running after you lose all your lives. | Owned: 0 | 10 | Gems", sOffer);
			string sAd = pHost.Run("tap UIViewPowerupItem.m_buttonAction Free\nwait 1s\nscreen\nwait 3s\nscreen\n");
			Assert.Contains("popup ConsumablePowerPopup", sAd.Split("-- frame ")[1]);
			Assert.Equal("window GameplayHUDWindow", Top(sAd.Split("-- frame ")[2]));

			// The death after it offers the next level only: 20 gems, no ad.
			string sThird = pHost.WaitFor("Owned: 0 | 20 | Gems", 120f);
			Assert.DoesNotContain("| Free", sThird);
			pHost.WaitFor("popup ResultsNormalPopup", 120f);
		}

		Assert.Equal(250, Wallet("A", "SoftCurrency", "Spent"));
		Assert.Equal(3, Wallet("A", "HardCurrency", "Spent"));
		Assert.Equal((0, 0), Powerup("A", "SuperStart"));
		Assert.Equal((0, 0), Powerup("A", "ConsumableBikerShield"));
		Assert.Equal((0, 0), Powerup("A", "SecondChance"));
		Assert.Contains("SecondChance AdsDisplayCount", File.ReadAllText(Path.Combine(Device("A"), "PlayerPrefs.txt")));
	}

	#endregion
}
