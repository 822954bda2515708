using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Xunit;

// The start's jobs as a player does them, through the Host program (HostJobsTest): one process per
// start on a device's data folder, the screens it printed and what the device and the server
// stand-in saved read back.
public class BootJobsTests : HostJobsTest
{
	// CountriesConfig's id of Brazil.
	private const int BRAZIL = 4;

	private const string FIRST_START = "wait 1s\nscreen\nwait 2s\nscreen\nwait 7s\nscreen\n" + GUEST + "screen\n" + NAME + COUNTRY + TUTORIAL + SETTINGS;
	private const string NEXT_START = "wait 10s\nscreen\n" + SETTINGS;

	#region Helpers

	// The country names of the list items on a printed screen.
	private static string[] Countries(string sScreen)
	{
		const string ITEM = "  item UIViewCountryData: ";
		return sScreen.Split('\n').Where(s => s.StartsWith(ITEM, StringComparison.Ordinal)).Select(s => s.Substring(ITEM.Length).Split(" | ")[0]).ToArray();
	}

	#endregion
	#region Jobs

	[Fact]
	public void FirstStartAsksNameAndCountryThenOpensTheMainMenuAndSavesOnDeviceAndServer()
	{
		string[] vScreens = Play("A", FIRST_START);

		Assert.Equal("window SplashScreenWindow", Top(vScreens[0]));
		Assert.Equal("window LoadingScreenWindow", Top(vScreens[1]));
		Assert.Contains("m_labelLoading: Loading", vScreens[1]);
		// Facebook is ready, so a new device is asked how to log in.
		Assert.Equal("window LoginWindow", Top(vScreens[2]));
		// The device account the server stand-in made has a guest name until the player picks one.
		Assert.Equal("popup SelectNamePopup", Top(vScreens[3]));
		Assert.Contains("input m_inputName: \"Guest ", vScreens[3]);
		Assert.Contains("m_labelDescription: Do you want to be called Runner?", vScreens[4]);
		Assert.Equal("popup SelectCountryPopup", Top(vScreens[5]));
		Assert.Contains("m_labelDescription: Your region is now Brazil.", vScreens[6]);
		Assert.Equal("popup SettingsPopup", Top(vScreens[7]));
		Assert.Contains("window MainMenuWindow", vScreens[7]);
		Assert.Contains("m_labelPlayerName: Runner", vScreens[7]);

		XElement pProfile = Profile("A");
		int iId = (int)pProfile.Element("PlayerId");
		Assert.True(iId > 0);
		Assert.Equal("Runner", (string)pProfile.Element("Name"));
		Assert.Equal(BRAZIL, (int)pProfile.Element("CountryId"));
		JsonElement pPlayer = Assert.Single(ServerPlayers("A").EnumerateObject()).Value;
		Assert.Equal(iId, pPlayer.GetProperty("Id").GetInt32());
		Assert.Equal("Runner", pPlayer.GetProperty("Name").GetString());
		Assert.Equal(BRAZIL, pPlayer.GetProperty("CountryId").GetInt32());
		Assert.Contains("\"Name\":\"Runner\"", pPlayer.GetProperty("Progress").GetString());
	}

	[Fact]
	public void SecondStartGoesStraightToTheMainMenuWithTheSavedNameAndCountry()
	{
		Play("A", FIRST_START);
		int iId = (int)Profile("A").Element("PlayerId");

		string[] vScreens = Play("A", NEXT_START);

		// No prompt: the country prompt comes only while no country is saved.
		Assert.Equal("window MainMenuWindow", Top(vScreens[0]));
		Assert.Contains("m_labelPlayerName: Runner", vScreens[1]);
		XElement pProfile = Profile("A");
		Assert.Equal(iId, (int)pProfile.Element("PlayerId"));
		Assert.Equal(BRAZIL, (int)pProfile.Element("CountryId"));
		Assert.Single(ServerPlayers("A").EnumerateObject());
	}

	[Fact]
	public void ANewPlayerGetsTheIntroAndATutorialRunWhoseStepsAreShownOnce()
	{
		// The first start: the intro, then a run whose tutorial platforms stop it with a tip each.
		string[] vScreens = Play("A", "wait 10s\n" + GUEST + NAME + COUNTRY + "wait 5s\nscreen\ntap PlayIntroWindow.OnClick\nwait 10s\nscreen\n" +
			TIP + "wait 0.2s\nkey Space 20\nwait 2s\nscreen\n" + TIP + "wait 2.5s\nscreen\n" + TIP + "wait 1s\nscreen\nquit\n");

		Assert.Equal("window PlayIntroWindow", Top(vScreens[3]));
		Assert.Equal("popup TutorialPopup", Top(vScreens[4]));
		Assert.Contains("m_labelDescription: Tap the screen to jump over the obstacles!", vScreens[4]);
		// Tapped away, the run goes on; the jump clears the obstacle (no heart lost).
		Assert.Contains("m_labelDescription: Grab the coins on the way.", vScreens[5]);
		Assert.Contains("health: sprite-life-active x3", vScreens[5]);
		Assert.Contains("m_labelDescription: Well done! Now run as far as you can.", vScreens[6]);
		Assert.Equal("window GameplayHUDWindow", Top(vScreens[7]));
		// The intro's window is gone when the run loads: nothing is left open to wait on, and nothing fails.
		Assert.DoesNotContain("[Exception]", Log("A"));

		// The last step is saved and ends the player's tutorial segment, which the server is told; the
		// tutorial run is no game played.
		XElement pProfile = Profile("A");
		Assert.Contains("GetStartTutorial_Part7", (string)pProfile.Element("TutoJson"));
		Assert.Equal(0, (int)pProfile.Element("GamesPlayed"));
		Assert.Equal("", Assert.Single(ServerPlayers("A").EnumerateObject()).Value.GetProperty("Segments").GetString());

		// The next start goes to the main menu, and a run there starts with the boost offer.
		vScreens = Play("A", "wait 10s\nscreen\ntap MainMenuWindow.OnClickPlayGame\nwait 1s\nscreen\nquit\n");
		Assert.Equal("window MainMenuWindow", Top(vScreens[0]));
		Assert.Equal("popup ConsumablePowerPopup", Top(vScreens[1]));
	}

	[Fact]
	public void TheCountrySearchShowsTheMatchingCountriesAndTheChoiceIsSaved()
	{
		string[] vScreens = Play("A", "wait 10s\n" + GUEST + NAME +
			"type SelectCountryPopup.m_inputCountryName xyz\nscreen\ntype SelectCountryPopup.m_inputCountryName an\nscreen\n" +
			"tap SelectCountryPopup.OnClickCountryOption France\ntap SelectCountryPopup.OnClickConfirm\nwait 1s\nscreen\nquit\n");

		Assert.Contains("Spain", Countries(vScreens[1]));
		Assert.Empty(Countries(vScreens[2]));
		Assert.Contains("m_labelNoResults: No results for \"xyz\"", vScreens[2]);
		Assert.Contains("buttons: m_buttonConfirm (disabled)", vScreens[2]);
		Assert.Equal(new[] { "Canada", "France", "Germany", "Japan" }, Countries(vScreens[3]));
		Assert.Contains("m_labelDescription: Your region is now France.", vScreens[4]);
		Assert.Equal((int)CountryType.FRANCE, (int)Profile("A").Element("CountryId"));
	}

	[Fact]
	public void LoginWindowTakesAGuestOrAnAccountByItsTransferCodeAndRefusesAnUnknownCode()
	{
		// Device A: a guest, who then activates a transfer code for the mobile game.
		string[] vScreens = Play("A", "wait 10s\nscreen\n" + GUEST + NAME + COUNTRY + TUTORIAL +
			"tap MainMenuWindow.OnClickDownloadMobile\nwait 1s\ntap DownloadMobilePopup.OnClickActivate\nwait 1s\nscreen\n" +
			"tap DownloadMobilePopup.OnClickClose\nwait 1s\ntap MainMenuWindow.OnClickDownloadMobile\nwait 1s\nscreen\nquit\n");
		Assert.Equal("window LoginWindow", Top(vScreens[0]));
		Assert.Contains("popup SelectNamePopup", vScreens[1]);
		using JsonDocument pState = JsonDocument.Parse(File.ReadAllText(Path.Combine(Device("A"), "server", "state.json")));
		string sCode = Assert.Single(pState.RootElement.GetProperty("Codes").EnumerateObject()).Name;
		// The popup shows the code once activated, and again when opened while the code is active.
		Assert.Contains("input m_inputCode: \"" + sCode + "\"", vScreens[^2]);
		Assert.Contains("input m_inputCode: \"" + sCode + "\"", vScreens[^1]);

		// Device B, on the same server: an unknown code is refused, A's code brings A's account (as
		// A synced it on activating the code, after A's tutorial).
		Directory.CreateDirectory(Device("B"));
		File.Copy(Path.Combine(Device("A"), "server", "state.json"), Path.Combine(Directory.CreateDirectory(Path.Combine(Device("B"), "server")).FullName, "state.json"));
		vScreens = Play("B", "wait 10s\ntap LoginWindow.OnClickCode\nwait 1s\n" +
			"type LoginWithCodePopup.m_inputCode NOPE1234\ntap LoginWithCodePopup.OnClickConfirm\nwait 1s\nscreen\n" +
			"type LoginWithCodePopup.m_inputCode " + sCode + "\ntap LoginWithCodePopup.OnClickConfirm\nwait 1s\nscreen\n" +
			"tap LoginWithCodePopup.OnClickClose\nwait 5s\nscreen\n" + SETTINGS);
		Assert.Contains("m_labelInvalidReason: The code NOPE1234 is not valid or has expired.", vScreens[0]);
		Assert.Contains("m_labelSuccess: Your account has been restored!", vScreens[1]);
		Assert.Equal("window MainMenuWindow", Top(vScreens[2]));
		Assert.Contains("m_labelPlayerName: Runner", vScreens[3]);
		Assert.Equal((int)Profile("A").Element("PlayerId"), (int)Profile("B").Element("PlayerId"));
	}

	[Fact]
	public void SettingsFilesComeFromTheServerAndTheNextStartUsesTheKeptCopies()
	{
		Play("A", FIRST_START, "--download");

		// Every settings file the server has is kept on the device (encrypted, "<File>.dat").
		string sServerFiles = Path.Combine(GameScenes.FindResourcesFolder(), "GameSettings");
		string[] vKept = Directory.GetFiles(sServerFiles).Select(s => Path.Combine(Device("A"), Path.GetFileNameWithoutExtension(s) + ".dat")).ToArray();
		Assert.All(vKept, s => Assert.True(File.Exists(s), s));
		DateTime dKept = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		Array.ForEach(vKept, s => File.SetLastWriteTimeUtc(s, dKept));

		// Unchanged on the server: the next start reads the kept copies and downloads nothing.
		string[] vScreens = Play("A", NEXT_START, "--download");
		Assert.Equal("window MainMenuWindow", Top(vScreens[0]));
		Assert.Contains("m_labelPlayerName: Runner", vScreens[1]);
		Assert.All(vKept, s => Assert.Equal(dKept, File.GetLastWriteTimeUtc(s)));
	}

	#endregion
}
