using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Xunit;

// The menu's jobs as a player does them, through the Host program (HostJobsTest): the reward and
// notification centers fed by the server stand-in, the rankings (and the friends on a run's HUD),
// a collectable's card and the list's tabs, the settings, the exit prompt, more games and the cheat
// detection. What they did is read from the printed screens, the game's log, the device's files and
// the server stand-in's saved state.
public class MenuJobsTests : HostJobsTest
{
	private const string OK = "tap GenericPopup.m_buttonConfirm\nwait 1s\n";

	#region Helpers

	// The device's PlayerPrefs (its PlayerPrefs.txt: key, type, value a line).
	private Dictionary<string, string> Prefs(string sDevice)
	{
		return File.ReadAllLines(Path.Combine(Device(sDevice), "PlayerPrefs.txt")).Select(s => s.Split('\t'))
			.Where(v => v.Length == 3).ToDictionary(v => v[0], v => v[2]);
	}

	private int SoftCoins(string sDevice)
	{
		return (int)XDocument.Load(Path.Combine(Device(sDevice), "RenrenorWalletData.xml")).Root.Element("SoftCurrency").Element("Available");
	}

	// The texts of the list items of that view type on a printed screen, one string an item.
	private static string[] Items(string sScreen, string sView)
	{
		string sItem = "  item " + sView + ": ";
		return sScreen.Split('\n').Where(s => s.StartsWith(sItem, StringComparison.Ordinal)).Select(s => s.Substring(sItem.Length)).ToArray();
	}

	// The server stand-in's saved state, changed by dChange before the next start.
	private void ChangeServer(string sDevice, Action<JsonObject> dChange)
	{
		string sFile = Path.Combine(Device(sDevice), "server", "state.json");
		JsonObject pState = (JsonObject)JsonNode.Parse(File.ReadAllText(sFile));
		dChange(pState);
		File.WriteAllText(sFile, pState.ToJsonString());
	}

	#endregion
	#region Reward and notification centers

	[Fact]
	public void AServerRewardIsCollectedIntoTheWalletOnce()
	{
		Play("A", TO_MAIN_MENU + "quit\n");
		int iCoins = SoftCoins("A");

		string[] vScreens = Play("A", "wait 10s\ntap MainMenuWindow.OnClickRewardCenter\nwait 1s\nscreen\n" +
			"tap UIViewGameRewardData.OnClickCollect Welcome gift\nwait 1s\nscreen\nquit\n");

		string[] vRewards = Items(vScreens[0], "UIViewGameRewardData");
		Assert.Equal("Welcome gift | 500 coins to start your career. | Always available | 500 | Collect", vRewards[0]);
		Assert.StartsWith("A second chance | 1 free second chance for your next runs.", vRewards[1]);
		// Collected: the card has no Collect button any more, the coins are in the wallet and the
		// server will not send the reward again.
		Assert.DoesNotContain("Collect", Items(vScreens[1], "UIViewGameRewardData")[0]);
		Assert.EndsWith("Collect", Items(vScreens[1], "UIViewGameRewardData")[1]);
		Assert.Equal(iCoins + 500, SoftCoins("A"));
		Assert.Equal(new[] { 1 }, ServerPlayers("A").EnumerateObject().Single().Value.GetProperty("CollectedRewards").EnumerateArray().Select(e => e.GetInt32()));

		vScreens = Play("A", "wait 10s\ntap MainMenuWindow.OnClickRewardCenter\nwait 1s\nscreen\nquit\n");
		Assert.StartsWith("A second chance", Items(vScreens[0], "UIViewGameRewardData").Single());
	}

	[Fact]
	public void ANotificationIsReadActedOnAndDeleted()
	{
		string[] vScreens = Play("A", TO_MAIN_MENU + "tap MainMenuWindow.OnClickNotificationCenter\nwait 3s\nscreen\n" +
			"tap UIViewNotificationItem.OnClickDelete Welcome!\nwait 1s\nscreen\n" + OK + "screen\n" +
			"tap UIViewNotificationItem.m_buttonAction A gift is waiting\nwait 1s\nscreen\nquit\n");

		string[] vMessages = Items(vScreens[0], "UIViewNotificationItem");
		Assert.StartsWith("Welcome! | Thanks for playing!", vMessages[0]);
		Assert.StartsWith("A gift is waiting | A gift is waiting for you.", vMessages[1]);
		Assert.EndsWith("| Open", vMessages[1]);
		// Shown for more than two seconds: both are read, on the device and on the server.
		Assert.Equal("1", Prefs("A")["NotificationCenter.Read.1"]);
		Assert.Equal("1", Prefs("A")["NotificationCenter.Read.2"]);
		Assert.Equal(new[] { 1, 2 }, ServerPlayers("A").EnumerateObject().Single().Value.GetProperty("ReadNotifications").EnumerateArray().Select(e => e.GetInt32()));

		Assert.Equal("popup GenericPopup", Top(vScreens[1]));
		Assert.Contains("m_labelDescription: Delete this message?", vScreens[1]);
		Assert.StartsWith("A gift is waiting", Items(vScreens[2], "UIViewNotificationItem").Single());
		// The message's action opens the reward center over the messages.
		Assert.Equal("popup RewardCenterPopup", Top(vScreens[3]));

		// The deleted message stays deleted. A new message's Eval action runs its command: coins.
		string sMessages = Path.Combine(Device("A"), "server", "notifications.json");
		JsonArray pMessages = (JsonArray)JsonNode.Parse(File.ReadAllText(sMessages));
		pMessages.Add(new JsonObject
		{
			["id"] = 3, ["date"] = pMessages[0]["date"].DeepClone(), ["title"] = "Coins from us", ["description"] = "Take these coins.",
			["short_description"] = "Coins for you.", ["action"] = "Eval", ["action_param"] = "Wallet.AddSoft(100, Wallet.CurrencyOrigin.Reward)",
			["action_text"] = "Take", ["read"] = false,
		});
		File.WriteAllText(sMessages, pMessages.ToJsonString());
		int iCoins = SoftCoins("A");
		vScreens = Play("A", "wait 10s\ntap MainMenuWindow.OnClickNotificationCenter\nwait 1s\nscreen\n" +
			"tap UIViewNotificationItem.m_buttonAction Coins from us\nwait 1s\nquit\n");
		Assert.Equal(new[] { "A gift is waiting", "Coins from us" }, Items(vScreens[0], "UIViewNotificationItem").Select(s => s.Split(" | ")[0]));
		Assert.Equal(iCoins + 100, SoftCoins("A"));
	}

	#endregion
	#region Missions and achievements

	[Fact]
	public void AMissionCompletedInARunHasItsRewardCollectedAndTheRunUnlocksTheAchievementsOfItsEvents()
	{
		// A new player's first run past 500 m, long enough for the active sprint mission (300 or
		// 500 m): the player's coins pay for a Super Start, which carries the runner 300 m into a
		// portal to the 100 m dash; tapped fast, the dash is won and its gold medal's dash of 300 m
		// carries the runner on. Then the runner falls out (the first time, a tip shows). A mission
		// done shows its notice over the run for its animation, in, held and out (1.6 s): on three
		// looks half a second apart or more.
		string sResults;
		int iNoticeLooks = 0;
		using (Session pHost = new Session(Device("A")))
		{
			string Look(string sCommands)
			{
				string sScreen = pHost.Run(sCommands + "screen\n");
				iNoticeLooks += sScreen.Contains("\nframe MissionAccomplishedFrame\n") ? 1 : 0;
				return sScreen;
			}
			pHost.Run(TO_MAIN_MENU + "tap MainMenuWindow.OnClickPlayGame\nwait 1s\ntap UIViewPowerupItem.m_buttonAction Super Start\n");
			for (int i = 0; i < 30 && !Look("wait 0.5s\n").Contains("\n  energy: "); i++)
			{
			}
			for (int i = 0; i < 40 && !Look("key Space 1\nwait 0.4s\n").Contains("Medal: Gold"); i++)
			{
			}
			for (int i = 0; i < 180 && !Look("wait 0.5s\n").Contains("Ouch, you ran out of lives!"); i++)
			{
			}
			pHost.Run("wait 1s\ntap TutorialPopup.OnClickBackground\n");
			pHost.WaitFor("popup ResultsNormalPopup", 10f);
			sResults = pHost.Run("wait 5s\nscreen\n");
		}
		string[] vDone = Items(sResults, "UIViewMission").Where(s => s.StartsWith("Collect | ", StringComparison.Ordinal)).ToArray();
		Assert.NotEmpty(vDone);
		Assert.True(iNoticeLooks >= 3, "the mission's notice was on " + iNoticeLooks + " looks");
		string[] vMission = vDone[0].Split(" | ");
		string sTitle = vMission[1];
		int iReward = int.Parse(vMission[vMission.Length - 1]);
		Assert.Contains("Run ", vMission[2]);
		int iCoins = SoftCoins("A");
		// The run's start, the boost bought, its 500 m and its completed mission; not the 2000 m.
		string[] vUnlocked = Prefs("A")["ACHIEVEMENTS"].Split(' ');
		Assert.Equal(new[] { "first_mission", "first_run", "run_500", "shopper" }, vUnlocked.OrderBy(s => s, StringComparer.Ordinal));

		string[] vScreens = Play("A", "wait 10s\nscreen\ntap UIViewMission.OnClickCollect " + sTitle + "\nwait 1s\nscreen\nquit\n");

		// Still waiting on the main menu after the restart; collected, its card goes.
		Assert.Contains(vDone[0], Items(vScreens[0], "UIViewMission"));
		Assert.DoesNotContain(Items(vScreens[1], "UIViewMission"), s => s.Contains(sTitle));
		Assert.Equal(iCoins + iReward, SoftCoins("A"));
	}

	#endregion
	#region Rankings

	[Fact]
	public void FriendsAndGlobalRankingsAreListedLoadMoreAndFindThePlayer()
	{
		Play("A", TO_MAIN_MENU + "quit\n");
		// Thirty other players with best runs of 200 to 3100 m; the player's Facebook friends are
		// the ones of 200 and 500 m.
		ChangeServer("A", pState =>
		{
			JsonObject pPlayers = (JsonObject)pState["Players"];
			((JsonObject)pPlayers["1"])["FriendFbIds"] = new JsonArray("fb2", "fb5");
			for (int i = 2; i <= 31; i++)
			{
				pPlayers[i.ToString()] = new JsonObject
				{
					["Id"] = i, ["Name"] = "Rival " + i, ["FbId"] = "fb" + i, ["CountryId"] = 9,
					["ScoreSeason"] = 1, ["HasScore"] = true, ["BestScore"] = 100 * i, ["BestScoreTime"] = i,
				};
			}
			pState["NextPlayerId"] = 32;
		});

		string[] vScreens = Play("A", "wait 10s\nscreen\ntap UIViewRanking.m_tabManager global\nwait 3s\nscreen\n" +
			"tap UIViewRanking.OnVisibleItemBottom true\nwait 3s\nscreen\ntap UIViewRanking.OnClickFindMe\nwait 3s\nscreen\n" +
			"tap MainMenuWindow.OnClickPlayGame\nwait 1s\ntap ConsumablePowerPopup.OnClickClose\nwait 1s\nscreen\nquit\n");

		Assert.Equal(new[] { "Rival 5 | 500 | #1 | France", "Rival 2 | 200 | #2 | France", "Runner | 0 | #3 | Brazil" }, Items(vScreens[0], "UIViewProfileData"));
		// The global board's first page (15), then the next ten.
		string[] vGlobal = Items(vScreens[1], "UIViewProfileData");
		Assert.Equal(15, vGlobal.Length);
		Assert.Equal("Rival 31 | 3,100 | #1 | France", vGlobal[0]);
		string[] vMore = Items(vScreens[2], "UIViewProfileData");
		Assert.Equal(25, vMore.Length);
		Assert.Equal("Rival 7 | 700 | #25 | France", vMore[24]);
		// Find me: the twelve places around the player's.
		string[] vAround = Items(vScreens[3], "UIViewProfileData");
		Assert.Equal(12, vAround.Length);
		Assert.Equal("Rival 12 | 1,200 | #20 | France", vAround[0]);
		Assert.Equal("Runner | 0 | #31 | Brazil", vAround[11]);
		// A run's HUD shows the friends along its bar by their best runs.
		Assert.Equal("window GameplayHUDWindow", Top(vScreens[4]));
		Assert.Equal(new[] { "Rival 2 | 200 | #2 | France", "Rival 5 | 500 | #1 | France" }, Items(vScreens[4], "UIViewProfileData"));
	}

	#endregion
	#region Collectables

	[Fact]
	public void AnUnlockedCollectableShowsItsCardWithTheServersImage()
	{
		Play("A", TO_MAIN_MENU + "quit\n");
		// The first picture was unlocked in an earlier session; the server has its picture.
		string sSave = Path.Combine(Device("A"), "Collectables.xml");
		XDocument pSave = XDocument.Load(sSave);
		pSave.Root.Descendants("Item").First(e => (string)e.Element("Id") == "P01").Element("Completed").Value = "True";
		pSave.Save(sSave);
		File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(Device("A"), "server", "images")).FullName, "P01.png"), GameServer.PlaceholderImage.Create("P01", true));

		string[] vScreens = Play("A", "wait 10s\ntap MainMenuWindow.OnClickCollectables\nwait 1s\nscreen\n" +
			"tap UIViewCollectable.m_pButton Morning Track\nwait 2s\nscreen\ntap CollectableInfoPopup.m_buttonClose\nwait 1s\n" +
			"tap CollectablesListPopup.m_pWallpapersButton\nwait 1s\nscreen\ntap CollectablesListPopup.m_pArtsButton\nwait 1s\nscreen\nquit\n");

		Assert.Equal(3, Items(vScreens[0], "UIViewCollectable").Length);
		Assert.StartsWith("Morning Track | ", Items(vScreens[0], "UIViewCollectable")[0]);
		Assert.Equal("popup CollectableInfoPopup", Top(vScreens[1]));
		Assert.Contains("m_pTitleLabel: Morning Track", vScreens[1]);
		Assert.Contains("image m_pImage: 36x64", vScreens[1]);
		// The tabs: the wallpapers, then the pictures again.
		Assert.Equal(new[] { "Forest Wallpaper", "Beach Wallpaper", "Stadium Wallpaper" }, Items(vScreens[2], "UIViewCollectable").Select(s => s.Split(" | ")[0]));
		Assert.StartsWith("Morning Track | ", Items(vScreens[3], "UIViewCollectable")[0]);
	}

	#endregion
	#region Settings, exit, more games

	[Fact]
	public void EachSettingIsChangedAndKeptAcrossARestart()
	{
		Play("A", TO_MAIN_MENU + "quit\n");
		// The name was chosen two days ago (a new name is allowed once a day).
		string sProfile = Path.Combine(Device("A"), "RenrenorProfileData.xml");
		XDocument pProfile = XDocument.Load(sProfile);
		long iTwoDaysAgo = DateTime.Now.AddDays(-2).Ticks;
		pProfile.Root.Element("RenameJson").Value = "{\"vR\":[{\"n\":\"Runner\",\"d\":" + iTwoDaysAgo + "}]}";
		pProfile.Save(sProfile);

		string[] vScreens = Play("A", "wait 10s\ntap MainMenuWindow.OnClickSettings\nwait 1s\n" +
			"type SettingsPopup.m_pMusicUISlider 0.25\ntype SettingsPopup.m_pSoundEffectsUISlider 0.5\n" +
			"tap SettingsPopup.OnClickSelectName\nwait 1s\ntype SelectNamePopup.m_inputName Al\nscreen\ntype SelectNamePopup.m_inputName Sprinter\ntap SelectNamePopup.OnClickConfirm\nwait 1s\n" + OK + OK + "wait 1s\n" +
			"tap SettingsPopup.OnClickSelectName\nwait 1s\nscreen\ntap SelectNamePopup.OnClickConfirm\nwait 1s\n" +
			"tap SettingsPopup.m_pCountryButton\nwait 1s\ntap SelectCountryPopup.OnClickCountryOption France\ntap SelectCountryPopup.OnClickConfirm\nwait 1s\n" + OK + "wait 1s\n" +
			"tap SettingsPopup.m_pLanguageButton\nwait 1s\ntap SelectLanguagePopup.OnClickLanguageOption Português\ntap SelectLanguagePopup.OnClickConfirm\nwait 1s\nscreen\n" + OK + "wait 1s\nscreen\n" +
			"tap SettingsPopup.m_pCreditsButton\nwait 1s\nscreen\ntap CreditsPopup.OnClickClose\nwait 1s\ntap SettingsPopup.OnClickClose\nwait 1s\nquit\n");

		// The name is checked as it is typed; a second rename within the cooldown hides the input.
		Assert.Contains("m_labelInvalidReason: Names need at least 3 characters.", vScreens[0]);
		Assert.DoesNotContain("input m_inputName", vScreens[1]);
		Assert.Contains("m_labelDescription: Change the language to Português?", vScreens[2]);
		// The settings' labels change with the language.
		Assert.Contains("title: Configurações", vScreens[3]);
		Assert.Contains("music: Música", vScreens[3]);
		Assert.Contains("m_pLanguageLabel: Português", vScreens[3]);
		Assert.Contains("m_labelName: França", vScreens[3]);
		Assert.Contains("m_labelPlayerName: Sprinter", vScreens[3]);
		Assert.Equal("popup CreditsPopup", Top(vScreens[4]));
		Assert.Contains("title: Créditos", vScreens[4]);

		// The saved language is set before the start's loading screen.
		vScreens = Play("A", "wait 3s\nscreen\nwait 7s\ntap MainMenuWindow.OnClickSettings\nwait 1s\nscreen\nquit\n");
		Assert.Contains("m_labelLoading: Carregando", vScreens[0]);
		Assert.Contains("title: Configurações", vScreens[1]);
		Assert.Contains("m_pMusicUISlider: 25%", vScreens[1]);
		Assert.Contains("m_pSoundEffectsUISlider: 50%", vScreens[1]);
		Assert.Contains("m_pLanguageLabel: Português", vScreens[1]);
		Assert.Contains("m_labelName: França", vScreens[1]);
		Assert.Contains("m_labelPlayerName: Sprinter", vScreens[1]);
	}

	[Fact]
	public void BackOnTheMainMenuAsksBeforeTheGameQuits()
	{
		string sOutput = PlayOutput("A", TO_MAIN_MENU + "key Escape 1\nwait 1s\nscreen\ntap GenericPopup.m_buttonCancel\nwait 1s\nscreen\n" +
			"key Escape 1\nwait 1s\n" + OK + "wait 3s\nscreen\n");
		string[] vScreens = sOutput.Split("-- frame ").Skip(1).ToArray();

		Assert.Equal("popup GenericPopup", Top(vScreens[0]));
		Assert.Contains("m_labelDescription: Do you really want to quit the game?", vScreens[0]);
		Assert.Equal("window MainMenuWindow", Top(vScreens[1]));
		Assert.Contains("(the game quit)", vScreens[1]);
	}

	[Fact]
	public void MoreGamesOpensTheGamesPageForThePlayerAndStartsItsCooldown()
	{
		string[] vScreens = Play("A", TO_MAIN_MENU + "tap MainMenuWindow.OnClickMoreGames\nwait 1s\nscreen\ntap WebViewPopup.m_buttonClose\nwait 1s\nscreen\nquit\n");

		Assert.Equal("popup WebViewPopup", Top(vScreens[0]));
		Assert.Contains("Application.OpenURL: moregames?player_id=1&language=English&platform=", Log("A"));
		Assert.Equal("window MainMenuWindow", Top(vScreens[1]));
		Assert.True(Prefs("A").ContainsKey("CooldownPrefs.MoreGames"));
	}

	#endregion
	#region Cheat detection

	[Fact]
	public void ATamperedObscuredValueTagsThePlayerAndAppliesThePenalty()
	{
		// The store shows the shield's upgrade at 600 coins; a memory editor writes 1 over it and the
		// store's next read finds it changed.
		string[] vScreens = Play("A", TO_MAIN_MENU + "tap MainMenuWindow.OnClickStore\nwait 1s\ntap StorePopup.OnClickClose\nwait 1s\n" +
			"memory 600 1\ntap MainMenuWindow.OnClickStore\nwait 2s\nscreen\nquit\n");

		Assert.Contains("item UIViewCurrency: -99,999 | Coins", vScreens[0]);
		Assert.Contains("item UIViewCurrency: -99,999 | Gems", vScreens[0]);
		Assert.Equal(new[] { "PossibleMemoryHacking" }, ServerPlayers("A").EnumerateObject().Single().Value.GetProperty("Tags").EnumerateArray().Select(e => e.GetString()));
		// The server took the tag: it is not sent again.
		Assert.Equal("0", Prefs("A")["NodeInitCheatDetection.m_bSendTag"]);
	}

	#endregion
}
