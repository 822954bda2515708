/*
 * Covers the service layer: analytics fan-out, server rewards, notifications, Lokaki localization
 * and the RenrenorEval command runner. Rewards and notifications report through global
 * RenrenorTriggerManager events. Each test adds its listener before a try block and removes it in
 * finally, so listeners do not leak into other tests. Singleton managers and globals such as the
 * current language or Time.timeScale are reset at the start or restored at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio;
using Solmevio.Analytics;
using Solmevio.Crypto;
using Solmevio.FileSystem;
using Solmevio.JSON;
using Solmevio.Localization;
using Solmevio.NotificationCenter;
using Solmevio.RewardCenter;
using Solmevio.Trigger;
using UnityEngine;
using Xunit;

public class ServicesTests : EngineTest
{
	#region Analytics

	public class Tracker : IRenrenorAnalyticImplementation
	{
		public bool m_bEnabled = true;
		public RenrenorAnalyticsEventType[] m_vTypes;
		public readonly List<string> m_lEvents = new List<string>();

		public bool IsInitialized()
		{
			return true;
		}

		public bool IsEnabled()
		{
			return m_bEnabled;
		}

		public void RegisterEvent(Dictionary<string, object> pParams)
		{
			m_lEvents.Add("event:" + pParams["name"]);
		}

		public void RegisterEvent(RenrenorAnalyticsEventType eType, Dictionary<string, object> pParams)
		{
			m_lEvents.Add(eType + ":" + pParams["name"]);
		}

		public RenrenorAnalyticsEventType[] GetSupportedTypes()
		{
			return m_vTypes;
		}

		public void RegisterPurchase(string sCurrency, int iAmount, string sItemType, string sItemId, string sCartType, string sReceipt, string sSignature)
		{
			m_lEvents.Add("purchase:" + sItemId + "x" + iAmount + sCurrency);
		}
	}

	[Fact]
	public void AnalyticsManagerFansEventsOutToEnabledTrackersOfTheirType()
	{
		RenrenorAnalyticsManager pManager = new RenrenorAnalyticsManager();
		Tracker pDesign = new Tracker { m_vTypes = new[] { RenrenorAnalyticsEventType.Design } };
		Tracker pBusiness = new Tracker { m_vTypes = new[] { RenrenorAnalyticsEventType.Business } };
		Tracker pOff = new Tracker { m_bEnabled = false, m_vTypes = new[] { RenrenorAnalyticsEventType.Design } };
		pManager.AddAnalyticSystem(pDesign);
		// pDesign is added twice but logs each event once, so a repeated add does not double
		// delivery.
		pManager.AddAnalyticSystem(pDesign);
		pManager.AddAnalyticSystem(pBusiness);
		pManager.AddAnalyticSystem(pOff);

		pManager.RegisterEvent(RenrenorAnalyticsEventType.Design, new Dictionary<string, object> { { "name", "run_end" } });
		pManager.RegisterEvent(new Dictionary<string, object> { { "name", "open" } });
		pManager.RegisterPurchase("USD", 1, "gems", "gems_1", "store");
		pManager.Enabled = false;
		pManager.RegisterEvent(new Dictionary<string, object> { { "name", "ignored" } });

		// A typed event reaches only trackers that support its type. Untyped events and purchases
		// reach every enabled tracker. Nothing reaches the disabled tracker or anything sent after
		// the manager is disabled.
		Assert.Equal(new[] { "Design:run_end", "event:open", "purchase:gems_1x1USD" }, pDesign.m_lEvents);
		Assert.Equal(new[] { "event:open", "purchase:gems_1x1USD" }, pBusiness.m_lEvents);
		Assert.Empty(pOff.m_lEvents);
	}

	#endregion
	#region Reward center

	[Fact]
	public void RewardManagerHoldsServerRewardsUntilTheyAreCollected()
	{
		// The singleton outlives single tests, so rewards left by other tests are removed first.
		RewardManager.Instance.Clear();
		List<string> lEvents = new List<string>();
		Action<RenrenorTriggerEvent> dCollected = pEvent => lEvents.Add(pEvent.GetParam<RewardData>(0).GetTitle());
		RenrenorTriggerManager.AddEvent(REWARD_EVENT.OnItemCollectFinish, dCollected);
		try
		{
			// Reward 7 has remaining time and a parameter list. Reward 8 has remaining -1 and no
			// reward list.
			RewardManager.Instance.SetRewards<RewardData>("{\"result\":["
				+ "{\"id\":7,\"remaining\":3600,\"data\":{\"name_English\":\"Daily bonus\",\"description_English\":\"Take <Param1> coins\",\"params_English\":[\"50\"]},"
				+ "\"reward_json\":[{\"type\":\"SOFT_CURRENCY\",\"amount\":50,\"data\":\"\"}]},"
				+ "{\"id\":8,\"remaining\":-1,\"data\":{\"name_English\":\"Welcome\"}}]}");

			Assert.True(RewardManager.Instance.HasReward());
			RewardData pDaily = RewardManager.Instance.GetReward(7);
			Assert.Equal("Daily bonus", pDaily.GetTitle());
			// <Param1> is replaced by the first English parameter, "50".
			Assert.Equal("Take 50 coins", pDaily.GetDescription());
			Assert.True(pDaily.HasExpiration());
			Assert.Equal(50, pDaily.GetRewardsAll()[0].GetAmount());
			// A remaining time of -1 means no expiration.
			Assert.False(RewardManager.Instance.GetReward(8).HasExpiration());
			Assert.Null(RewardManager.Instance.GetReward(9));

			// DoCollectStart puts the reward in a waiting state. DoCollectSuccess marks it
			// collected and fires OnItemCollectFinish with the reward as parameter 0, which the
			// listener logs by title.
			pDaily.DoCollectStart();
			Assert.True(pDaily.IsWaitCollect());
			pDaily.DoCollectSuccess();
			RewardManager.Instance.GetReward(8).DoCollectSuccess();

			Assert.True(pDaily.IsCollected());
			Assert.Equal(new[] { "Daily bonus", "Welcome" }, lEvents);
			// Once both are collected, no rewards remain.
			Assert.False(RewardManager.Instance.HasReward());
		}
		finally
		{
			RenrenorTriggerManager.RemoveEvent(REWARD_EVENT.OnItemCollectFinish, dCollected);
		}
	}

	#endregion
	#region Notifications

	[Fact]
	public void NotificationsAreReadAndIgnoredAndStaySoWhenTheServerSendsThemAgain()
	{
		// Item 2 arrives read, items 1 and 3 unread. Only item 1 has both a long and a short
		// description.
		const string SERVER_LIST = "[{\"id\":1,\"title\":\"Welcome\",\"description\":\"Long text\",\"short_description\":\"Short\"},"
			+ "{\"id\":2,\"title\":\"Event\",\"read\":true},{\"id\":3,\"title\":\"Sale\"}]";
		NotificationManager pManager = NotificationManager.Instance;
		pManager.Clear();
		int iAllRead = 0;
		Action<RenrenorTriggerEvent> dAllRead = pEvent => iAllRead++;
		RenrenorTriggerManager.AddEvent(NOTIFICATION_EVENT.READ_ALL, dAllRead);
		try
		{
			pManager.SetNotifications<NotificationItem>((ArrayList)LegacyMiniJSON.JsonDecode(SERVER_LIST));
			Assert.True(pManager.HasUnread());
			NotificationItem[] vItems = pManager.GetNotificationAll<NotificationItem>();
			Assert.Equal(3, vItems.Length);
			Assert.True(vItems[1].IsRead());
			Assert.Equal("Short", vItems[0].GetDescription());
			// Expanded, the item shows its long description instead of the short one.
			vItems[0].SetExpanded(true);
			Assert.Equal("Long text", vItems[0].GetDescription());

			vItems[0].SetRead(true);
			vItems[2].MarkAsIgnore();

			Assert.False(pManager.HasUnread());
			// Reading item 1 and ignoring item 3 leave nothing unread. READ_ALL fires once, and
			// the ignored item drops out of the list.
			Assert.Equal(1, iAllRead);
			Assert.Equal(new[] { "Welcome", "Event" }, Array.ConvertAll(pManager.GetNotificationAll<NotificationItem>(), pItem => pItem.GetTitle()));

			// Sending the same list again keeps the read and ignored states, so item 3 does not
			// return.
			pManager.SetNotifications<NotificationItem>((ArrayList)LegacyMiniJSON.JsonDecode(SERVER_LIST));
			Assert.False(pManager.HasUnread());
			Assert.Equal(2, pManager.GetNotificationAll<NotificationItem>().Length);
		}
		finally
		{
			RenrenorTriggerManager.RemoveEvent(NOTIFICATION_EVENT.READ_ALL, dAllRead);
		}
	}

	#endregion
	#region Lokaki

	[Fact]
	public void LokakiGivesTextsByIdAndKeyInTheChosenLanguage()
	{
		// Tab-separated rows: id, key, then one column per language named in the #languages row. A
		// row may lack its id or key. An empty language column means untranslated, and a written
		// \n becomes a newline.
		Lokaki.SetLanguageDatabase("// texts\n#languages\tEnglish\tPortuguese\n"
			+ "25\tLOADING\tLoading\tCarregando\n"
			+ "\tYES\tYes\tSim\n"
			+ "217\t\tYou got {#YES}!\t\n"
			+ "218\t\tLine\\nbreak\tLinha\\nnova\n", false);
		try
		{
			Lokaki.SetCurrentLanguage(Lokaki.LANGUAGES.Portuguese);
			Assert.Equal("Carregando", Lokaki.GetText(25));
			Assert.Equal("Sim", Lokaki.GetText("YES"));
			Assert.Equal("Linha\nnova", Lokaki.GetText(218));
			// Not translated: the English text, its tags filled in the chosen language.
			Assert.Equal("You got Sim!", Lokaki.GetText(217));
			// Supported languages are those named in the header row, in that order.
			Assert.Equal(new[] { Lokaki.LANGUAGES.English, Lokaki.LANGUAGES.Portuguese }, Lokaki.GetSupportedLanguages());

			Lokaki.SetCurrentLanguage(Lokaki.LANGUAGES.Spanish);
			// Spanish is not in the database, so the language in use falls back to English.
			Assert.Equal(Lokaki.LANGUAGES.English, Lokaki.GetUsingLanguage());
			Assert.Equal("Loading", Lokaki.GetText("LOADING"));
			Assert.False(Lokaki.HasText(999));
			// An unknown id gives "#" plus the id, and an unknown key gives the key itself.
			Assert.Equal("#999", Lokaki.GetText(999));
			Assert.Equal("NO_SUCH_KEY", Lokaki.GetText("NO_SUCH_KEY"));
		}
		finally
		{
			// The current language is global, so it is reset to English whatever the outcome.
			Lokaki.SetCurrentLanguage(Lokaki.LANGUAGES.English);
		}
	}

	#endregion
	#region Eval

	[Fact]
	public void EvalRunsTextCommandsAgainstTheGamesTypes()
	{
		// Time.timeScale is a global engine value, so it is set back to 1 right after the read.
		Time.timeScale = 0.5f;
		Assert.Equal(0.5f, RenrenorEval.Eval("UnityEngine.Time.timeScale"));
		Time.timeScale = 1f;

		// Eval resolves fully qualified types, calling static methods and reading enum members and
		// properties.
		Assert.Equal(RenrenorCryptoUtility.ToMD5("run", "salt"), RenrenorEval.Eval("Solmevio.Crypto.RenrenorCryptoUtility.ToMD5(\"run\", \"salt\")"));
		Assert.Equal(HashType.SHA_1, RenrenorEval.Eval("Solmevio.FileSystem.HashType.SHA_1"));
		Assert.Equal(6, RenrenorEval.Eval("10 - 4"));
		Assert.Equal("Level2", RenrenorEval.Eval("\"Level\" + 2"));
		Assert.Equal("Level2", RenrenorEval.Eval("\"Level\" + \"2\""));
		Assert.Equal(5, RenrenorEval.Eval("2 * 3 - 1"));
		Assert.Equal(-5, RenrenorEval.Eval("-5"));
		// Statements separated by ";" run in order, and the last one's value is returned.
		Assert.Equal(true, RenrenorEval.Eval("false; true"));

		// A logged error (not thrown) is in the output, and the result tells of it.
		RenrenorEval.EvalResult pResult = RenrenorEval.EvalDebug("NoSuch.Thing.Call()");
		Assert.True(pResult.HasError());
		Assert.Contains("NoSuch", (string)pResult.GetOutput());
	}

	#endregion
}
