using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// The social and device services' jobs as a player meets them, through the Host program
// (HostJobsTest): Facebook from the main menu, the game service, analytics, push messages and the
// log file the game keeps. What the services got is read from the printed screens, the game's log
// (--log), the device's files and the server stand-in's saved state.
public class SocialJobsTests : HostJobsTest
{
	// A device's first run: the boost choice passes, the runner runs until out of lives (the last
	// hit shows a tip, which waits for a tap), then the results.
	private const string RUN = "tap MainMenuWindow.OnClickPlayGame\nwait 90s\ntap TutorialPopup.OnClickBackground\nwait 5s\n";

	private const string CONNECT = "tap UIFacebookConnectButton.m_pRenrenorButton\nwait 3s\n";
	private const string OK = "tap GenericPopup.m_buttonConfirm\nwait 1s\n";

	#region Helpers

	// The device's PlayerPrefs (its PlayerPrefs.txt: key, type, value a line).
	private Dictionary<string, string> Prefs(string sDevice)
	{
		return File.ReadAllLines(Path.Combine(Device(sDevice), "PlayerPrefs.txt")).Select(s => s.Split('\t'))
			.Where(v => v.Length == 3).ToDictionary(v => v[0], v => v[2]);
	}

	// The coins the device's wallet holds.
	private int Notes(string sDevice)
	{
		return (int)XDocument.Load(Path.Combine(Device(sDevice), "RenrenorWalletData.xml")).Root.Element("SoftCurrency").Element("Available");
	}

	// The lines of the log that start so (the game's log keeper repeats each line inside its own).
	private static int CountLines(string sLog, string sStart)
	{
		return Regex.Matches(sLog, "^" + Regex.Escape(sStart), RegexOptions.Multiline).Count;
	}

	#endregion
	#region Facebook

	[Fact]
	public void FacebookConnectsFromTheMainMenuSyncsFriendsInvitesSharesAScoreAndDisconnects()
	{
		// The account's picture: a 2x3 PNG (its header is what the engine reads).
		string sPicture = Path.Combine(Directory.CreateDirectory(Device("A")).FullName, "ana.png");
		File.WriteAllBytes(sPicture, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 2, 0, 0, 0, 3, 8, 6, 0, 0, 0 });
		string sPictureUrl = new Uri(sPicture).AbsoluteUri;
		File.WriteAllText(Path.Combine(Device("A"), "FacebookLocalAccount.txt"), "id=5001\nname=Ana Runner\npicture=" + sPictureUrl + "\n" +
			"friend=5002|Bia|https://pics.example/bia.png\nfriend=5003|Caio|https://pics.example/caio.png\ninvitable=5004|Duda|https://pics.example/duda.png\n");

		string[] vScreens = Play("A", TO_MAIN_MENU + "screen\n" + CONNECT + "screen\n" + OK +
			"tap UIFacebookInviteButton.m_pRenrenorButton\nwait 1s\nscreen\nanalytics\n" + OK +
			"tap MainMenuWindow.OnClickSettings\nwait 1s\nscreen\ntap SettingsPopup.OnClickClose\nwait 1s\n" +
			RUN + "tap ResultsNormalPopup.OnClickShare\nwait 1s\nscreen\n" + OK +
			"tap ResultsNormalPopup.OnClickHome\nwait 5s\n" + CONNECT + "screen\nquit\n");

		Assert.Contains("item UIRenrenorButton: Connect", vScreens[0]);
		Assert.Contains("item UIViewProfileData: Runner ", vScreens[0]);
		// The main menu's profile takes the account's name and picture.
		Assert.Contains("m_labelDescription: You are now connected to Facebook.", vScreens[1]);
		Assert.Contains("item UIRenrenorButton: Disconnect", vScreens[1]);
		Assert.Contains("item UIViewProfileData: Ana Runner ", vScreens[1]);
		Assert.Contains("image m_textureImage: 2x3", vScreens[1]);
		// The invite goes to the friends who do not play yet; analytics hear of it.
		Assert.Contains("m_labelTitle: Invitation sent", vScreens[2]);
		Assert.Contains("Facebook: app invite ", Log("A"));
		Assert.Contains("SocialFlow:FriendInvite:", vScreens[2]);
		Assert.Contains("m_labelPlayerName: Ana Runner", vScreens[3]);
		XElement pProfile = Profile("A");
		Assert.Equal("5001", (string)pProfile.Element("FbId"));
		Assert.Equal(sPictureUrl, (string)pProfile.Element("ImageUrl"));
		// The results' share posts the run to the feed.
		Assert.Contains("popup ResultsNormalPopup", vScreens[4]);
		Assert.Contains("m_labelDescription: Shared on Facebook!", vScreens[4]);
		Assert.Contains("item UIRenrenorButton: Connect", vScreens[5]);
		Assert.DoesNotContain("session=", File.ReadAllText(Path.Combine(Device("A"), "FacebookLocalAccount.txt")));

		// The server knows the player by the Facebook id, with the friends who play.
		JsonElement pPlayer = Assert.Single(ServerPlayers("A").EnumerateObject()).Value;
		Assert.Equal("5001", pPlayer.GetProperty("FbId").GetString());
		Assert.Equal(new[] { "5002", "5003" }, pPlayer.GetProperty("FriendFbIds").EnumerateArray().Select(p => p.GetString()));

		// Signed out, the results' share waits for their connect button's log-in, then posts (a later
		// run: the boost offer and the second chance are refused).
		vScreens = Play("A", "wait 10s\ntap MainMenuWindow.OnClickPlayGame\nwait 1s\ntap ConsumablePowerPopup.OnClickClose\nwait 90s\n" +
			"tap TutorialPopup.OnClickBackground\ntap ConsumablePowerPopup.OnClickClose\nwait 5s\n" +
			"tap ResultsNormalPopup.OnClickShare\nwait 1s\nscreen\n" + CONNECT + "screen\nquit\n");
		Assert.Equal("popup ResultsNormalPopup", Top(vScreens[0]));
		Assert.Contains("item UIRenrenorButton: Connect", vScreens[0]);
		Assert.Contains("m_labelDescription: Shared on Facebook!", vScreens[1]);
	}

	#endregion
	#region Game service

	[Fact]
	public void TheGameServiceSignsInAtStartShowsItsScreensAndGetsTheRunsScoresAndAchievements()
	{
		Play("A", TO_MAIN_MENU + "tap MainMenuWindow.OnClickGameCenterLeaderBoards\ntap MainMenuWindow.OnClickGameCenterAchievements\n" + RUN +
			"tap ResultsNormalPopup.OnClickHome\nwait 5s\ntap MainMenuWindow.OnClickGameCenterLeaderBoards\ntap MainMenuWindow.OnClickGameCenterAchievements\nquit\n");

		// Signed in with the stand-in's local account, which it made on the first sign-in.
		string sAccount = File.ReadAllText(Path.Combine(Device("A"), "LocalSocialAccount.txt"));
		Assert.Contains("id=" + Prefs("A")["RenrenorGameCenter_UserID"] + "\n", sAccount);
		Assert.Equal("0", Prefs("A")["RenrenorGameCenter_LoginCancelAmount"]);
		// Before the run no leaderboard has a score and only the tutorial run's achievements; after it both
		// distance boards have the run's score, and the achievements the run unlocked were
		// reported (with the progress of others).
		string sLog = Log("A");
		Assert.Contains("Social: ShowLeaderboardUI (0 leaderboards)", sLog);
		Assert.Contains("Social: ShowAchievementsUI (3 achievements)", sLog);
		Assert.Contains("Social: ShowLeaderboardUI (2 leaderboards)", sLog);
		string[] vUnlocked = Prefs("A")["ACHIEVEMENTS"].Split(' ');
		Assert.Contains("first_run", vUnlocked);
		int iReported = int.Parse(Regex.Matches(sLog, @"^Social: ShowAchievementsUI \((\d+) achievements\)", RegexOptions.Multiline)[1].Groups[1].Value);
		Assert.InRange(iReported, vUnlocked.Length, 6);
	}

	[Fact]
	public void ARefusedSignInIsNotAskedAgainAtStartButTheMainMenuButtonSignsIn()
	{
		// The local account cannot be made: its file leads nowhere, so the sign-in fails.
		string sAccount = Path.Combine(Directory.CreateDirectory(Device("A")).FullName, "LocalSocialAccount.txt");
		File.CreateSymbolicLink(sAccount, Path.Combine(Device("A"), "missing", "account.txt"));
		Play("A", TO_MAIN_MENU + "quit\n");
		Assert.Equal("1", Prefs("A")["REFUSED_GAME_CENTER"]);
		Assert.Equal("1", Prefs("A")["RenrenorGameCenter_LoginCancelAmount"]);

		// The next start does not ask; the player signs in from the main menu.
		File.Delete(sAccount);
		Play("A", "wait 10s\nquit\n");
		Assert.False(File.Exists(sAccount));
		Play("A", "wait 10s\ntap MainMenuWindow.OnClickGameCenter\nwait 1s\nquit\n");
		Assert.True(File.Exists(sAccount));
		Assert.Equal("0", Prefs("A")["RenrenorGameCenter_LoginCancelAmount"]);
		Assert.Contains("id=" + Prefs("A")["RenrenorGameCenter_UserID"] + "\n", File.ReadAllText(sAccount));
	}

	#endregion
	#region Analytics

	[Fact]
	public void ARunsEventsReachEveryAnalyticsBackEndWithTheirValues()
	{
		// The player comes back long after the last time the app left the screen.
		Play("A", TO_MAIN_MENU + "background\nquit\n");
		int iNotes = Notes("A");
		string sPrefs = Path.Combine(Device("A"), "PlayerPrefs.txt");
		File.WriteAllLines(sPrefs, File.ReadAllLines(sPrefs).Select(s => s.StartsWith("AppOpen\t", StringComparison.Ordinal)
			? "AppOpen\ts\t" + new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks : s));

		// A run with a boost bought before it.
		string sOutput = PlayOutput("A", "wait 10s\nanalytics\ntap MainMenuWindow.OnClickPlayGame\nwait 4s\n" +
			"tap UIViewPowerupItem.m_buttonAction Super Start\nwait 90s\ntap TutorialPopup.OnClickBackground\nwait 5s\nanalytics\nquit\n");
		string[] vSent = sOutput.Substring(sOutput.LastIndexOf("> analytics", StringComparison.Ordinal)).Split('\n');
		string sLog = Log("A");

		// The start: GameAnalytics and Unity Analytics.
		Assert.Contains("GameAnalytics: Design StartFlow:Action:StartRun", vSent);
		Assert.Contains("Unity Analytics: CustomEvent Design-OnInitGame eventId=StartFlow:Action:StartRun", vSent);
		// The boost: GameAnalytics and the game service's events, by their ids.
		Assert.Contains("GameAnalytics: Resource Source:SuperStart:Purchase:ConsumablePowerPopup 1", vSent);
		Assert.Contains("GameAnalytics: Resource Sink:SoftCurrency:ConsumablePurchase:SuperStart 250", vSent);
		Assert.Contains("Google Play Games: event event_boost_obtained +1 = 1", sLog);
		Assert.Contains("Google Play Games: event event_soft_currency_spent +250 = 250", sLog);
		// The results: the coins collected, as the wallet got them.
		const string EARNED = "GameAnalytics: Resource Source:SoftCurrency:Reward:GameplayHUDWindow ";
		int iCoins = int.Parse(vSent.Single(s => s.StartsWith(EARNED, StringComparison.Ordinal)).Substring(EARNED.Length));
		Assert.True(iCoins > 0);
		Assert.Contains("Google Play Games: event event_soft_currency_earned +" + iCoins + " = " + iCoins, sLog);
		Assert.Equal(iNotes - 250 + iCoins, Notes("A"));
	}

	#endregion
	#region Push, log file

	[Fact]
	public void PushRegistersOnceAStartAndSchedulesTheLocalMessagesWhenTheAppLeavesTheScreen()
	{
		Play("A", TO_MAIN_MENU + "quit\n");
		Assert.Equal(1, CountLines(Log("A"), "[PNManager]: Remote registration of player "));
		Assert.False(Prefs("A").ContainsKey("PNManager.Scheduled"));

		// Each time the app goes to the background the messages are set again, not added.
		Play("A", "wait 10s\nbackground\nforeground\nwait 1s\nbackground\nquit\n");
		Assert.Equal(1, CountLines(Log("A"), "[PNManager]: Remote registration of player "));
		using JsonDocument pScheduled = JsonDocument.Parse(Prefs("A")["PNManager.Scheduled"]);
		Assert.Equal(new[] { "Your runner misses you. Come back for a run!", "New missions are waiting for you!" },
			pScheduled.RootElement.EnumerateArray().Select(p => p.GetProperty("message").GetString()));
		// For a day and three days after the app last left the screen.
		Assert.Equal(new[] { 24.0, 72.0 }, pScheduled.RootElement.EnumerateArray()
			.Select(p => Math.Round((p.GetProperty("time").GetDateTime().ToUniversalTime() - DateTime.UtcNow).TotalHours, 1)));
		Assert.Equal(4, CountLines(Log("A"), "[PNManager]: Local notification "));
	}

	[Fact]
	public void AnExceptionTheGameLogsIsKeptInItsLogFileAndSentWhenTheSettingsEnableIt()
	{
		Play("A", TO_MAIN_MENU + "quit\n");

		// A damaged saved value: the session count fails to read it when the app comes back.
		string sPrefs = Path.Combine(Device("A"), "PlayerPrefs.txt");
		File.WriteAllLines(sPrefs, File.ReadAllLines(sPrefs).Where(s => !s.StartsWith("RenrenorSessionTracker.DayOfSession\t", StringComparison.Ordinal))
			.Append("RenrenorSessionTracker.DayOfSession\ts\tyesterday"));
		Play("A", "wait 10s\nbackground\nforeground\nwait 1s\nbackground\nquit\n");

		string sKept = File.ReadAllText(Path.Combine(Device("A"), "logs.dat"));
		Assert.Contains("type[Exception] condition[FormatException: The input string 'yesterday' was not in a correct format.]", sKept);
		Assert.Contains("at SessionTracker.", sKept);

		// With the client log enabled in the served settings, the next start sends the kept log to
		// the server and keeps a new one.
		string sBuild = Path.Combine(GameScenes.FindResourcesFolder(), "GameSettings");
		string sServer = Directory.CreateDirectory(Path.Combine(Device("A"), "server", "GameSettings")).FullName;
		foreach (string sFile in Directory.GetFiles(sBuild))
		{
			File.WriteAllText(Path.Combine(sServer, Path.GetFileName(sFile)), File.ReadAllText(sFile).Replace("<ClientLogEnabled>0<", "<ClientLogEnabled>1<"));
		}
		Play("A", "wait 10s\nquit\n", "--download");
		string sReport = Assert.Single(Assert.Single(ServerPlayers("A").EnumerateObject()).Value.GetProperty("CrashReports").EnumerateArray()).GetString();
		Assert.Contains("condition[FormatException: The input string 'yesterday' was not in a correct format.]", sReport);
		Assert.DoesNotContain("yesterday", File.ReadAllText(Path.Combine(Device("A"), "logs.dat")));
	}

	#endregion
}
