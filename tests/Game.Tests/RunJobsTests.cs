using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// A run as a player plays it, through the Host program (HostJobsTest): started from the main menu,
// the runner's jumps at the end of the starting runway, the pause popup's choices, falls and the
// second chance, a boost's effect with the coins and gems collected, and the results with what the
// device saved. The track after the runway is drawn anew at each start, so the commands wait for
// what the screen shows (Session) and the checks hold on any track; the power-ups and the lives are
// shown on tracks of our own, served by the server stand-in (PowerUpTrack/, FallTrack/), on which a
// run goes the same way every time.
public class RunJobsTests : HostJobsTest
{
	// The starting runway ends 78 m into the run, before a gap. A jump from 65 m: tapped, the runner
	// lands on the runway and runs off its end; held, or tapped twice, it lands on the next platform.
	private const int JUMP_AT = 65;
	// Frames from the jump to the look: a runner that ran off the runway has fallen out of the world
	// by then; one that landed on the next platform has not, even if that platform has a hole.
	private const int LOOK_AFTER = 175;
	private const string CLOSE_BOOSTS = "tap ConsumablePowerPopup.OnClickClose\nwait 0.5s\n";
	private const string OK = "tap GenericPopup.m_buttonConfirm\nwait 1s\n";

	#region Helpers

	// The number labelled sName on the topmost panel that shows one ("distance" is the HUD's).
	private static int Number(string sScreen, string sName)
	{
		Match pMatch = Regex.Match(sScreen, "\n  " + sName + ": (\\d+)");
		Assert.True(pMatch.Success, "no " + sName + " on the screen:" + sScreen);
		return int.Parse(pMatch.Groups[1].Value);
	}

	// The full hearts the HUD shows (its lives).
	private static int Lives(string sScreen)
	{
		Match pMatch = Regex.Match(sScreen, "health: (sprite-life-active(?: x(\\d+))?)?");
		Assert.True(pMatch.Success, "no hearts on the screen:" + sScreen);
		return !pMatch.Groups[1].Success ? 0 : pMatch.Groups[2].Success ? int.Parse(pMatch.Groups[2].Value) : 1;
	}

	// Plays on, a look every few frames, until the HUD's distance reaches iMetres.
	private static void RunTo(Session pHost, int iMetres)
	{
		for (int i = 0; i < 400; i++)
		{
			if (Number(pHost.Run("wait 3\nscreen\n"), "distance") >= iMetres)
			{
				return;
			}
		}
		Assert.Fail("the run did not reach " + iMetres + " m");
	}

	// The last screen the commands printed.
	private static string Last(string sOutput)
	{
		return sOutput.Substring(sOutput.LastIndexOf("-- frame ", StringComparison.Ordinal));
	}

	// The screen once the jump's commands (iFrames long) have been carried out and LOOK_AFTER frames
	// have passed since the jump.
	private static string Look(Session pHost, string sJump, int iFrames)
	{
		return Last(pHost.Run(sJump + "wait " + (LOOK_AFTER - iFrames) + "\nscreen\n"));
	}

	// Lets the run end as it will: a tip is tapped away, a second chance refused (it is offered at
	// most once a death) and any other popup closed (also one over the results, a collectable that
	// the run unlocked) until the results show; their screen once its counters have finished.
	private static string ToResults(Session pHost)
	{
		string sScreen = "";
		for (int i = 0; i < 240; i++)
		{
			sScreen = pHost.WaitFor("-- frame", 0.5f);
			string sTop = Top(sScreen);
			if (sTop == "popup ResultsNormalPopup")
			{
				if (sScreen.Contains("m_buttonSkip (disabled)"))
				{
					return sScreen;
				}
			}
			else if (sTop == "popup TutorialPopup")
			{
				pHost.Run("tap TutorialPopup.OnClickBackground\n");
			}
			else if (sTop.StartsWith("popup ", StringComparison.Ordinal))
			{
				pHost.Run("tap " + sTop.Substring(6) + ".m_buttonClose\n");
			}
		}
		Assert.Fail("the run did not end:" + sScreen);
		return null;
	}

	// Another run from the results, once the pages shown on the way (more games, a collectable
	// unlocked) are closed: the boost offer shows.
	private static void Retry(Session pHost)
	{
		pHost.Run("tap ResultsNormalPopup.OnClickRetry\n");
		for (int i = 0; i < 20; i++)
		{
			string sTop = Top(pHost.WaitFor("-- frame", 0.5f));
			if (sTop == "popup ConsumablePowerPopup")
			{
				return;
			}
			if (sTop == "popup WebViewPopup" || sTop == "popup NewCollectablePopup")
			{
				pHost.Run("tap " + sTop.Substring(6) + ".m_buttonClose\n");
			}
		}
		Assert.Fail("no boost offer after the retry");
	}

	// A retry from the pause popup, once confirmed: the boost offer shows.
	private static void RetryFromPause(Session pHost)
	{
		pHost.Run("tap GameplayHUDWindow.OnClickPause\nwait 1s\ntap PausePopup.OnClickRetry\nwait 1s\n" + OK);
		pHost.WaitFor("popup ConsumablePowerPopup", 5f);
	}

	// On the dash floor, a tap on the jump key every 0.4 s until the medal shows on the way back:
	// the screen just before it (sBefore if none) and the screen with it.
	private static (string, string) TapToMedal(Session pHost, string sBefore)
	{
		for (int i = 0; i < 30; i++)
		{
			string sScreen = Last(pHost.Run("key Space 1\nwait 0.4s\nscreen\n"));
			if (sScreen.Contains("Medal:"))
			{
				return (sBefore, sScreen);
			}
			sBefore = sScreen;
		}
		Assert.Fail("no medal on the screen:" + sBefore);
		return (null, null);
	}

	// The server stand-in's settings files for the device's --download starts: the build's, with the
	// files of the tracks (folders beside this file) over them, in that order.
	private void ServeTrack(string sDevice, params string[] vTracks)
	{
		string sBuild = Path.Combine(GameScenes.FindResourcesFolder(), "GameSettings");
		string sServer = Directory.CreateDirectory(Path.Combine(Device(sDevice), "server", "GameSettings")).FullName;
		foreach (string sFile in Directory.GetFiles(sBuild).Concat(vTracks.SelectMany(s => Directory.GetFiles(Path.Combine(sBuild, "../../../tests/Game.Tests", s)))))
		{
			File.Copy(sFile, Path.Combine(sServer, Path.GetFileName(sFile)), true);
		}
	}

	// The HUD's distance, coins and lives on each screen of a run.
	private static (int Distance, int Coins, int Lives)[] Track(string[] vScreens)
	{
		return vScreens.Select(s => (Number(s, "distance"), Number(s, "coins"), Lives(s))).ToArray();
	}

	// The values as they changed, each once.
	private static int[] Changes(int[] vValues)
	{
		return vValues.Where((iValue, i) => i == 0 || iValue != vValues[i - 1]).ToArray();
	}

	#endregion
	#region Jobs

	[Fact]
	public void ARunStartsFromTheMenuItsJumpsClearTheRunwaysEndAndThePausePopupResumesRetriesAndLeaves()
	{
		// A player who has saved up 3,000 coins (a first start, then its wallet's coins).
		Play("A", TO_MAIN_MENU + "quit\n");
		XDocument pWallet = XDocument.Load(Path.Combine(Device("A"), "RenrenorWalletData.xml"));
		pWallet.Root.Element("SoftCurrency").Element("Available").Value = "3000";
		pWallet.Save(Path.Combine(Device("A"), "RenrenorWalletData.xml"));
		int iDistance;
		int iDoubleTap;
		using (Session pHost = new Session(Device("A")))
		{
			pHost.Run("wait 10s\n");

			// Play: the boost offer opens over the run, which starts at once.
			string sStart = pHost.Run("tap MainMenuWindow.OnClickPlayGame\nwait 1s\nscreen\n");
			Assert.Contains("popup ConsumablePowerPopup", sStart);
			Assert.Contains("title: Choose a boost", sStart);
			pHost.Run(CLOSE_BOOSTS);
			RunTo(pHost, 20);
			string sHud = pHost.WaitFor("window GameplayHUDWindow", 1f);
			Assert.Equal("window GameplayHUDWindow", Top(sHud));
			Assert.Contains("\n  coins: 0\n", sHud);
			Assert.Contains("\n  gems: 0\n", sHud);
			Assert.Equal(3, Lives(sHud));

			// Paused the run stands still; resumed it goes on.
			string sPaused = pHost.Run("tap GameplayHUDWindow.OnClickPause\nwait 1s\nscreen\n");
			Assert.Equal("popup PausePopup", Top(sPaused.Split("-- frame ")[1]));
			Assert.Contains("m_labelTitle: Paused", sPaused);
			Assert.Equal(Number(sPaused, "distance"), Number(pHost.WaitFor("popup PausePopup", 2f), "distance"));
			Assert.True(Number(pHost.Run("tap PausePopup.OnClickResume\nwait 1s\nscreen\n"), "distance") > Number(sPaused, "distance"));

			// A tap is too short a jump: the runner lands on the runway, runs off its end and falls
			// out; the first fall of a player shows a tip, then the results.
			RunTo(pHost, JUMP_AT);
			string sFell = Look(pHost, "key Space 2\n", 2);
			Assert.Equal("popup TutorialPopup", Top(sFell));
			Assert.Contains("m_labelDescription: Ouch, you ran out of lives!", sFell);
			Assert.Equal(0, Lives(sFell));
			// Game over: the run's distance, the best before it, a new record and no coins.
			string sResults = ToResults(pHost);
			Assert.Equal("popup ResultsNormalPopup", Top(sResults));
			iDistance = Number(sResults, "m_labelDistanceCurrent");
			Assert.True(iDistance >= 78, sResults);
			Assert.Contains("\n  m_labelDistanceBest: 0\n  newRecord: New record!\n", sResults);
			Assert.Equal(0, Number(sResults, "coins"));

			// Retried, the jump held longer goes higher and farther: the runner is still running on
			// the platforms past the runway.
			Retry(pHost);
			pHost.Run(CLOSE_BOOSTS);
			RunTo(pHost, JUMP_AT);
			string sHeld = Look(pHost, "key Space 20\n", 20);
			Assert.Equal("window GameplayHUDWindow", Top(sHeld));
			Assert.True(Number(sHeld, "distance") > 80, sHeld);

			// Retried from the pause popup (once confirmed): a tap, then a tap in the air, is one
			// short jump without the Double Jump upgrade; the runner falls out.
			RetryFromPause(pHost);
			pHost.Run(CLOSE_BOOSTS);
			Assert.True(Number(pHost.WaitFor("window GameplayHUDWindow", 1f), "distance") < JUMP_AT);
			RunTo(pHost, JUMP_AT);
			Assert.Equal(0, Lives(Look(pHost, "key Space 2\nwait 10\nkey Space 2\n", 14)));
			iDoubleTap = Number(ToResults(pHost), "m_labelDistanceCurrent");

			// The upgrade bought in the store from the results (its tip tapped away): retried, the
			// tap in the air is the double jump, which clears the gap too.
			pHost.Run("tap ResultsNormalPopup.OnClickStore\nwait 1s\n" + TIP + "wait 1s\ntap UIViewShopingItem.m_buttonAction Double Jump\nwait 1s\n" +
				"tap StorePopup.OnClickClose\nwait 1s\n");
			Retry(pHost);
			pHost.Run(CLOSE_BOOSTS);
			RunTo(pHost, JUMP_AT);
			string sDouble = Look(pHost, "key Space 2\nwait 10\nkey Space 2\n", 14);
			Assert.Equal("window GameplayHUDWindow", Top(sDouble));
			Assert.True(Number(sDouble, "distance") > 80, sDouble);

			// Home from the pause popup (once confirmed): the main menu.
			pHost.Run("tap GameplayHUDWindow.OnClickPause\nwait 1s\ntap PausePopup.OnClickHome\nwait 1s\n" + OK);
			pHost.WaitFor("window MainMenuWindow", 5f);
		}
		// The runs that fell out were saved (the latest first); the ones left from the pause popup were
		// not finished.
		Assert.Equal(new[] { iDoubleTap, iDistance }, Profile("A").Element("LatestDistances").Elements().Select(e => (int)e));
	}

	[Fact]
	public void AnObstacleCostsALifeAndAFallEndsTheRunWhateverTheLivesLeft()
	{
		// On a track of our own (FallTrack/ over the power-up track's files), served with --download
		// after the first start: flat platforms, the fifth after the runway with an obstacle at 154 m,
		// then platforms with a hole (the first at 163 m). The runner does not jump.
		Play("A", TO_MAIN_MENU + "quit\n");
		ServeTrack("A", "PowerUpTrack", "FallTrack");
		using (Session pHost = new Session(Device("A"), "--download"))
		{
			pHost.Run("wait 10s\ntap MainMenuWindow.OnClickPlayGame\nwait 1s\n" + CLOSE_BOOSTS);
			Assert.Equal(3, Lives(pHost.WaitFor("window GameplayHUDWindow", 1f)));

			// The obstacle costs one heart, and the run goes on with the lives left.
			string sHit = pHost.WaitFor("health: sprite-life-active x2, sprite-life-loser\n", 20f);
			Assert.InRange(Number(sHit, "distance"), 150, 160);

			// The hole ends the run whatever the lives left: no heart is full any more.
			Assert.True(Number(pHost.WaitFor("health: sprite-life-loser x3\n", 5f), "distance") > 163);
			Assert.Equal("popup ResultsNormalPopup", Top(ToResults(pHost)));
		}
	}

	[Fact]
	public void ASecondChanceRefusedStaysInStockAndTakenAtTheNextDeathRevivesTheRunner()
	{
		using (Session pHost = new Session(Device("A")))
		{
			// A first run without jumps: the runner runs off the runway and falls out (a tip).
			pHost.Run(TO_MAIN_MENU + "tap MainMenuWindow.OnClickPlayGame\nwait 1s\n" + CLOSE_BOOSTS);
			pHost.WaitFor("Ouch, you ran out of lives!", 20f);
			Assert.Contains("m_labelDistanceCurrent: ", ToResults(pHost));

			// The second fall: a free second chance is put in the player's stock and offered;
			// refused, the run ends and the stock stays.
			Retry(pHost);
			pHost.Run(CLOSE_BOOSTS);
			string sFree = pHost.WaitFor("Here is a free Second Chance", 20f);
			Assert.Contains("item UIViewPowerupItem: Second Chance | Keep running after you lose all your lives. | Owned: 1\n", sFree);
			string sRefused = pHost.Run("wait 1s\ntap TutorialPopup.OnClickBackground\nwait 0.5s\ntap ConsumablePowerPopup.OnClickClose\nwait 1s\nscreen\n");
			Assert.Contains("popup ResultsNormalPopup", sRefused);
			Assert.Equal((0, 1), Powerup("A", "SecondChance"));

			// The next fall offers the stock again; taken, the runner is put back on the track with
			// its lives and runs on.
			pHost.WaitFor("popup ResultsNormalPopup", 3f);
			Retry(pHost);
			pHost.Run(CLOSE_BOOSTS);
			string sOffer = pHost.WaitFor("popup ConsumablePowerPopup", 20f);
			Assert.Equal("popup ConsumablePowerPopup", Top(sOffer));
			Assert.Contains("item UIViewPowerupItem: Second Chance | Keep running after you lose all your lives. | Owned: 1\n", sOffer);
			Assert.Equal(0, Lives(sOffer));
			pHost.Run("tap UIViewPowerupItem.m_buttonAction Second Chance\n");
			string sBack = pHost.WaitFor("sprite-life-active x3", 10f);
			Assert.Equal("window GameplayHUDWindow", Top(sBack));
			Assert.True(Number(pHost.Run("wait 0.5s\nscreen\n"), "distance") > Number(sBack, "distance"));
			Assert.Equal((0, 0), Powerup("A", "SecondChance"));
		}
		Assert.Equal(10, Wallet("A", "HardCurrency", "Available"));
	}

	[Fact]
	public void ASuperStartCarriesTheRunnerThroughCoinsAndGemsWhichTheResultsPayIntoTheSavedWallet()
	{
		int iRuns = 0;
		int iCoins = 0;
		int iGems = 0;
		string sMenu;
		using (Session pHost = new Session(Device("A")))
		{
			// The welcome gift's 500 coins pay for up to four Super Starts (250 each): a run goes
			// over gems only if the track drew any, so the runs go on until one did.
			pHost.Run(TO_MAIN_MENU + "tap MainMenuWindow.OnClickRewardCenter\nwait 1s\ntap UIViewGameRewardData.OnClickCollect Welcome gift\nwait 1s\n" +
				"tap RewardCenterPopup.OnClickClose\nwait 1s\ntap MainMenuWindow.OnClickPlayGame\nwait 1s\n");
			while (iGems == 0 && iRuns < 4)
			{
				if (iRuns > 0)
				{
					Retry(pHost);
				}
				// The boost carries the runner over the track, 300 m in a few seconds unless a portal
				// on the way ends it after 250 m; running, the runner covers 80 m.
				string sBoosted = pHost.Run("tap UIViewPowerupItem.m_buttonAction Super Start\nwait 8s\nscreen\n");
				Assert.True(Number(sBoosted, "distance") > 200, sBoosted);

				// The results show what the run collected.
				string sResults = ToResults(pHost);
				iCoins += Number(sResults, "coins");
				iGems += Number(sResults, "gems");
				iRuns++;
			}
			Assert.True(iCoins > 0);
			Assert.True(iGems > 0);

			// Retried, the new run's HUD counts from none: the last run's coins and gems are gone.
			// Left from the pause popup, that run is not counted.
			Retry(pHost);
			string sHud = pHost.Run(CLOSE_BOOSTS + "screen\n");
			Assert.Equal("window GameplayHUDWindow", Top(Last(sHud)));
			Assert.Equal(0, Number(sHud, "coins"));
			Assert.Equal(0, Number(sHud, "gems"));
			pHost.Run("tap GameplayHUDWindow.OnClickPause\nwait 1s\ntap PausePopup.OnClickHome\nwait 1s\n" + OK);
			// The menu's ranking row shows the best run once the server has answered.
			sMenu = pHost.WaitFor("item UIViewProfileData: Runner | " + (int)Profile("A").Element("BestRun") + " | ", 10f);
		}

		// Each run's coins and gems were paid into the wallet; the profile has the runs and the best
		// one, which the menu shows.
		Assert.Equal(1000 - 250 * iRuns + iCoins, Wallet("A", "SoftCurrency", "Available"));
		Assert.Equal(iCoins, Wallet("A", "SoftCurrency", "Collected"));
		Assert.Equal(10 + iGems, Wallet("A", "HardCurrency", "Available"));
		Assert.Equal(iGems, Wallet("A", "HardCurrency", "Collected"));
		XElement pProfile = Profile("A");
		Assert.Equal(iRuns, (int)pProfile.Element("GamesPlayed"));
		Assert.Equal(iRuns, pProfile.Element("LatestDistances").Elements().Count());
		Assert.Equal((0, 0), Powerup("A", "SuperStart"));
	}

	[Fact]
	public void APortalLeadsToTheDashFloorWhoseGoldMedalGivesAThreeHundredMetreDashBackOnTheTrack()
	{
		// A device past its first start (the 500 coins of a new player and the welcome gift's 500 pay
		// for the Super Starts): the boost carries the runner into a portal and onto the special
		// floor, the 100 m dash, where the taps on the jump key fill an energy bar while the HUD's
		// number counts the seconds down.
		using (Session pHost = new Session(Device("A")))
		{
			pHost.Run(TO_MAIN_MENU);
		}
		using (Session pHost = new Session(Device("A")))
		{
			pHost.Run("wait 10s\ntap MainMenuWindow.OnClickRewardCenter\nwait 1s\ntap UIViewGameRewardData.OnClickCollect Welcome gift\nwait 1s\n" +
				"tap RewardCenterPopup.OnClickClose\nwait 1s\n");
			string sBoosted = Last(pHost.Run("tap MainMenuWindow.OnClickPlayGame\nwait 1s\ntap UIViewPowerupItem.m_buttonAction Super Start\nwait 6s\nscreen\n"));
			string sFloor = Last(pHost.Run("wait 3s\nscreen\n"));
			Assert.Contains("\n  energy: ", sFloor);
			Assert.True(Number(sFloor, "distance") < Number(sBoosted, "distance"), sFloor);

			// Tapped fast enough the dash is won: a gold medal, whose reward, back on the track, is a
			// dash of 300 m on top of the distance run before the portal.
			(string sBefore, string sMedal) = TapToMedal(pHost, sFloor);
			Assert.Contains("\n  item UITransitionManager: Rewards: / Medal: Gold / Dash: 300\n", sMedal);
			int iAfter = Number(Last(pHost.Run("wait 1s\nscreen\n")), "distance");
			Assert.True(iAfter > Number(sBefore, "distance") + 200, sBefore + sMedal + iAfter);
			Assert.True(iAfter > Number(sBoosted, "distance"), sBoosted + iAfter);

			// Retried from the pause popup while the medal shows, the next run has neither the medal
			// nor its dash: the runner runs at its own speed.
			RetryFromPause(pHost);
			pHost.Run("tap UIViewPowerupItem.m_buttonAction Super Start\nwait 9s\n");
			TapToMedal(pHost, "");
			RetryFromPause(pHost);
			string sRun = pHost.Run(CLOSE_BOOSTS + "screen\nwait 1s\nscreen\n");
			Assert.DoesNotContain("Medal:", sRun);
			Assert.InRange(Number(Last(sRun), "distance") - Number(sRun, "distance"), 5, 15);

			// Left for the menu from the pause popup on the dash floor, the next run counts its metres
			// (not the floor's seconds) and its jumps clear the runway's end again.
			RetryFromPause(pHost);
			Assert.Contains("\n  energy: ", pHost.Run("tap UIViewPowerupItem.m_buttonAction Super Start\nwait 9s\nscreen\n"));
			pHost.Run("tap GameplayHUDWindow.OnClickPause\nwait 1s\ntap PausePopup.OnClickHome\nwait 1s\n" + OK);
			pHost.WaitFor("window MainMenuWindow", 5f);
			sRun = pHost.Run("tap MainMenuWindow.OnClickPlayGame\nwait 1s\n" + CLOSE_BOOSTS + "wait 1s\nscreen\nwait 1s\nscreen\n");
			Assert.InRange(Number(Last(sRun), "distance") - Number(sRun, "distance"), 5, 15);
			RunTo(pHost, JUMP_AT);
			string sHeld = Look(pHost, "key Space 20\n", 20);
			Assert.Equal("window GameplayHUDWindow", Top(sHeld));
			Assert.True(Number(sHeld, "distance") > 80, sHeld);
		}
	}

	[Fact]
	public void PowerUpsOnTheTrackPullCoinsDownCountThemTwiceAndBreakObstaclesAndABikeRideTakesAHit()
	{
		// With --download the settings files come from the server stand-in, whose folder holds the
		// build's files with our track over them: flat platforms without gaps, each with a coin 5 m
		// up, out of the runner's reach; after the first four, power-up spots: the magnet at 150 m,
		// double coins at 166 m, invulnerability at 178 m, and from there an obstacle on each platform
		// (186, 202, 218, 234 m...). The runner does not jump; a look every tenth of a second (a metre).
		// The first start (its tutorial run) on the build's files, then the track is served.
		Play("A", TO_MAIN_MENU + "quit\n");
		ServeTrack("A", "PowerUpTrack");
		string sLook = "wait 0.1s\nscreen\n";
		(int Distance, int Coins, int Lives)[] vRun = Track(Play("A", "wait 10s\ntap MainMenuWindow.OnClickPlayGame\nwait 1s\n" + CLOSE_BOOSTS +
			string.Concat(Enumerable.Repeat(sLook, 260)), "--download"));

		// The coins as they changed: none from the first four platforms (to 142 m); the magnet pulls
		// them down, each worth one; double coins counts each twice; once the magnet is over (8 s)
		// they stay up there.
		Assert.Equal(new[] { 0, 1, 2, 4, 6, 8, 10 }, Changes(vRun.Select(r => r.Coins).ToArray()));
		Assert.True(vRun.First(r => r.Coins > 0).Distance > 142);
		// The lives: invulnerability (5 s) breaks the obstacles at 186, 202 and 218 m; each of the
		// next ones costs a life, and the third ends the run.
		Assert.Equal(new[] { 3, 2, 1, 0 }, Changes(vRun.Select(r => r.Lives).ToArray()));
		Assert.InRange(vRun.First(r => r.Lives < 3).Distance, 219, 240);

		// The next start, on the same track: a bike ride taken at the boost offer (3 of the 10 gems)
		// breaks on the obstacle at 234 m instead of a life (and losing it leaves the runner
		// invulnerable for 2 s, past the next one).
		vRun = Track(Play("A", "wait 10s\ntap MainMenuWindow.OnClickPlayGame\nwait 1s\ntap UIViewPowerupItem.m_buttonAction Bike Ride\nwait 0.5s\n" +
			string.Concat(Enumerable.Repeat(sLook, 270)), "--download"));
		Assert.Equal(new[] { 3, 2 }, Changes(vRun.Select(r => r.Lives).ToArray()));
		Assert.True(vRun.First(r => r.Lives < 3).Distance > 250);
		Assert.Equal(7, Wallet("A", "HardCurrency", "Available"));
	}

	#endregion
}
