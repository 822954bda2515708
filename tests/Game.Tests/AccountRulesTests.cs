using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using PlayerNameValidation;
using Solmevio.CoroutineTrees;
using Solmevio.CoroutineTrees.Nodes;
using Solmevio.Utils.Parsers.Conditional;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The rules the start rests on: player-name validation and renaming, the account sync with the
// game server, and the settings files read from the build or downloaded from the server.
public class AccountRulesTests : EngineTest
{
	public AccountRulesTests()
	{
		EngineHost.ResourceFolders.Add(s_sResources);
	}

	public override void Dispose()
	{
		base.Dispose();
		EngineHost.ResourceFolders.Remove(s_sResources);
	}

	#region Setup

	// A device start (in its own folder under the test's): the boot scene's persistent objects, the
	// downloader's object when the settings are downloaded, and, with a server, the web service.
	private void StartDevice(bool bDownloadSettings, string sDevice = "")
	{
		GameObject goData = StartDevice(Directory.CreateDirectory(Path.Combine(m_sDataPath, sDevice)).FullName);
		if (bDownloadSettings)
		{
			UnityEngine.Object.DontDestroyOnLoad(new GameObject("GameDataDownloader"));
		}
		goData.SetActive(true);
		if (m_pServer != null)
		{
			ConnectWebService();
		}
	}

	// Frames with short real sleeps while HTTP runs on other threads.
	private static bool RunWeb(Func<bool> dCondition)
	{
		return RunUntil(dCondition, 2000, 5);
	}

	private static T AddNode<T>(Transform pParent, string sName) where T : BaseCoroutineNode
	{
		GameObject goNode = new GameObject(sName);
		goNode.transform.SetParent(pParent);
		return goNode.AddComponent<T>();
	}

	// The account part of the boot tree: AttemptLogin, SyncAccount [NeedSynchronization], SaveAccount.
	private static bool RunAccountTree()
	{
		GameObject goTree = EngineHost.CreatePrefab("Account");
		goTree.AddComponent<CoroutineTree>();
		Transform pSequence = AddNode<SequenceCoroutineNode>(goTree.transform, "Sequence").transform;
		AddNode<AttemptLoginNode>(pSequence, "AttemptLogin");
		SyncAccountNode pSync = AddNode<SyncAccountNode>(pSequence, "SyncAccount");
		typeof(BaseCoroutineNode).GetField("m_sConditional", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pSync, "NeedSynchronization");
		AddNode<SaveAccountNode>(pSequence, "SaveAccount");
		EngineHost.RegisterResource("Trees/Account", goTree);

		return ExecuteTree("Account", RunWeb);
	}

	// The preload scene until it opens "Gameplay".
	private static void RunPreload()
	{
		EngineHost.RegisterScene("Gameplay", () => { });
		new GameObject("ScenePreload").AddComponent<ScenePreload>();
		Assert.True(RunWeb(() => SceneManager.GetSceneByName("Gameplay").isLoaded));
	}

	private static string Refusal(string sName)
	{
		BaseValidation pFailed = ValidationHelper.ValidateName(sName);
		return pFailed == null ? null : pFailed.GetReason();
	}

	#endregion
	#region Player name

	[Fact]
	public void NameRulesRefuseEachBadNameWithItsOwnMessageAndTakeAGoodOne()
	{
		StartDevice(false);
		Profile.GetInstance().ProfileData.SetName("Bob Runner");

		// SelectNamePopup's check; the limits come from the built-in ServerDefs (3 to 15 characters).
		Assert.Equal("This name contains words that are not allowed.", Refusal("SuperIdiot99"));
		Assert.Equal("This name contains words that are not allowed.", Refusal("Crap Runner"));
		Assert.Equal("Names need at least 3 characters.", Refusal("Al"));
		Assert.Equal("Names must be shorter than 16 characters.", Refusal("Sixteen Letters1"));
		Assert.Equal("Names can only use letters, numbers and spaces.", Refusal("Ana_Runner"));
		Assert.Equal("That is already your name.", Refusal("Bob Runner"));
		Assert.Null(Refusal("Ana"));
		Assert.Null(Refusal("Scrappy Runner1"));

		// SelectNameNode's check at boot leaves out NoChange: a valid current name passes, a stored
		// name that breaks a rule makes the node ask for a new one.
		BaseValidation[] vBoot = ValidationHelper.GetAllValidatorsExcept(new[] { typeof(NoChange) });
		ProfileData pData = Profile.GetInstance().ProfileData;
		Assert.Null(ValidationHelper.ValidateName(pData, pData.GetName(), vBoot));
		pData.SetName("Al");
		Assert.IsType<CharacterCountMinimun>(ValidationHelper.ValidateName(pData, pData.GetName(), vBoot));
	}

	[Fact]
	public void ARenameIsSavedAndASecondWithinTheCooldownIsRefusedAlsoAfterARestart()
	{
		StartDevice(false);
		Profile pProfile = Profile.GetInstance();
		Assert.True(pProfile.MayRename());

		// SelectNamePopup.OnConfirmName
		pProfile.SetPlayerName("Ana Runner");
		PlayerDataManager.GetInstance().SavePlayerProgress();
		Assert.Equal("Ana Runner", pProfile.ProfileData.GetDisplayName());
		Assert.False(pProfile.MayRename());

		StartDevice(false);
		pProfile = Profile.GetInstance();
		Assert.Equal("Ana Runner", pProfile.ProfileData.GetName());
		Assert.Equal(1, pProfile.GetRenameData().GetRenameCount());
		Assert.False(pProfile.MayRename());

		// Once the cooldown (86400 s) has passed since the latest rename, renaming is open again.
		RenameData pOld = new RenameData();
		pOld.AddName("Ana Runner", DateTime.UtcNow.AddDays(-2));
		pProfile.ProfileData.RenameJson = pOld.ToJson();
		pProfile.LoadFromJson(pProfile.ProfileData);
		Assert.True(pProfile.MayRename());
	}

	#endregion
	#region Account sync

	[Fact]
	public void BootGivesANewDeviceAServerIdAndTheNextStartKeepsItAndSavesOnTheServerAndASeasonCheckKeepsTheSeason()
	{
		StartServer();
		StartDevice(false);
		Assert.True(RunAccountTree());

		// The id arrives only inside the server's player_data, taken because the reply is mandatory.
		int iId = Profile.GetInstance().ProfileData.PlayerId;
		Assert.True(iId > 0);
		Assert.Single(m_pServer.State.Players);
		Assert.Equal(iId, PlayerPrefs.GetInt("LoggedPlayerId"));

		// A season check (on a resume in a new hour) takes up the server's season, 1, for the update
		// it starts: the profile keeps it and is saved, and a check in that season updates nothing.
		PlayerDataManager.GetInstance().RequestSeason();
		Assert.True(RunWeb(() => !Loading.IsShowLoading(PlayerDataManager.INPUT_LOCK_KEY_SEASON)));
		Assert.Equal(1, Profile.GetInstance().ProfileData.Season);
		Assert.Equal("1", XDocument.Load(Path.Combine(EngineHost.PersistentDataPath, ProfileData.FileName + ".xml")).Root.Element("Season").Value);

		Profile.GetInstance().SetPlayerName("Ana Runner");
		PlayerDataManager.GetInstance().SavePlayerProgress();

		StartDevice(false);
		Assert.True(RunAccountTree());
		Assert.Equal(iId, Profile.GetInstance().ProfileData.PlayerId);
		Assert.Single(m_pServer.State.Players);
		Assert.Equal("Ana Runner", m_pServer.State.FindPlayer(iId).Name);
	}

	[Fact]
	public void SyncOfAKnownIdIsStoredButNotTakenBackAndANewDeviceOfflineStopsTheBoot()
	{
		StartServer();
		StartDevice(false);
		Assert.True(RunAccountTree());
		int iId = Profile.GetInstance().ProfileData.PlayerId;

		// The name changes on the device while the sync is on its way: the reply (mandatory=false)
		// does not overwrite it, and the server keeps what was sent.
		Profile.GetInstance().ProfileData.SetName("Ana Runner");
		bool? bPassed = null;
		PlayerDataManager.GetInstance().SyncAccount((pRequest, pResponse) => bPassed = pResponse.Passed());
		Profile.GetInstance().ProfileData.SetName("Bea Runner");
		Assert.True(RunWeb(() => bPassed != null));
		Assert.True(bPassed.Value);
		Assert.Equal("Bea Runner", Profile.GetInstance().ProfileData.GetName());
		Assert.Equal(iId, Profile.GetInstance().ProfileData.PlayerId);
		Assert.Equal("Ana Runner", m_pServer.State.FindPlayer(iId).Name);

		// A new device that loses the server after connecting keeps its local id and the boot fails.
		StartDevice(false, "SecondDevice");
		m_pServer.Stop();
		Assert.False(RunAccountTree());
		Assert.Equal(-1, Profile.GetInstance().ProfileData.PlayerId);
		Assert.Single(m_pServer.State.Players);
	}

	#endregion
	#region Settings files

	[Fact]
	public void DownloadedSettingsServeTheNextStartsUntilTheServerDateChanges()
	{
		string sConfig = Path.Combine(m_sDataPath, "ServerConfig");
		Directory.CreateDirectory(sConfig);
		foreach (string sFile in Directory.GetFiles(Path.Combine(s_sResources, "GameSettings")))
		{
			File.Copy(sFile, Path.Combine(sConfig, Path.GetFileName(sFile)));
		}
		string sBadWords = Path.Combine(sConfig, "BadWords.txt");
		File.WriteAllText(sBadWords, "dragon\n");
		StartServer(sConfig);

		// The start's name check reads the built-in list before the download; the download's list
		// is then the one checked.
		StartDevice(true);
		Assert.Null(Refusal("Dragon Ana"));
		RunPreload();
		Assert.Equal("dragon\n", GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.BadWords));
		Assert.Equal("This name contains words that are not allowed.", Refusal("Dragon Ana"));
		Assert.Null(Refusal("Idiot Ana"));

		// Same change date on the server: the saved copy is used, though the file changed since.
		DateTime vDate = File.GetLastWriteTimeUtc(sBadWords);
		File.WriteAllText(sBadWords, "goblin\n");
		File.SetLastWriteTimeUtc(sBadWords, vDate);
		StartDevice(true);
		RunPreload();
		Assert.Equal("dragon\n", GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.BadWords));

		File.SetLastWriteTimeUtc(sBadWords, vDate.AddMinutes(5));
		StartDevice(true);
		RunPreload();
		Assert.Equal("goblin\n", GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.BadWords));
	}

	[Fact]
	public void WithoutAServerThePreloadRetriesAndGoesOnWithTheBuiltInFiles()
	{
		StartDevice(true);
		float fStart = Time.realtimeSinceStartup;
		RunPreload();

		// Three attempts, a second apart; nothing saved, the build's own files are read.
		Assert.InRange(Time.realtimeSinceStartup - fStart, 2f, 3f);
		Assert.False(File.Exists(Path.Combine(m_sDataPath, "BadWords.dat")));
		Assert.Equal(File.ReadAllText(Path.Combine(s_sResources, "GameSettings", "BadWords.txt")),
			GameDataDownloader.GetInstance().GetFile(GameDataDownloader.FILES.BadWords));
		Assert.Equal("Names must be shorter than 16 characters.", Refusal("Sixteen Letters1"));
	}

	#endregion
}
