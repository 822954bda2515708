/*
 * Implements the game's client for a web backend as a Unity component built on a shared
 * web-service base class. On Start it configures the connection with the secret, a build
 * identifier and the compression flag, registers a test-server callback, and connects through a
 * versioned server-list URL. After that, each Call… method packs its arguments, and often the
 * current player's id, into a string dictionary and hands a named endpoint request to
 * CallWebServer, returning the request handle. Many of them read
 * PlayerDataManager.Data.ProfileData directly, so player data must be loaded first. Awake keeps
 * some account, code and receipt endpoints out of the cache.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Web;
using Solmevio.Patterns;
using Solmevio.Debugger;
using Solmevio.Utils;

/// <summary>
/// Scene component; other code reaches it through GetInstance rather than by holding a reference.
/// </summary>
public class GameWebService : RenrenorGameWebServiceBase 
{
	public bool m_bDebug;
	/// <summary>
	/// Read only in Start, where it is forwarded to Init; changing it afterwards has no effect on
	/// the active configuration.
	/// </summary>
	public bool bCompressionEnabled = false;

	/// <summary>
	/// Passed as the second argument to TryConnect on every Connect call.
	/// </summary>
	public string m_sServerList = string.Empty;
	public string m_sServerListUrl     = "http://127.0.0.1/olympic-runner-server/www/serverlist/server.list";
	/// <summary>
	/// Passed to Init in Start as the secret for the server configuration.
	/// </summary>
	public string m_sSecret = string.Empty;
	/// <summary>
	/// Forwarded to TryConnect by Connect.
	/// </summary>
	public int m_iTryConnectTimeOut = 5; // in seconds

	public GameWebService() {}
	/// <summary>
	/// return a specific instance of the GameWebService. You will only get a result once GameWebService has been added to a gameobject, this will happen automatically if you are using the Master Game Scene
	/// </summary>
	public static GameWebService GetInstance()
	{
		// The singleton is looked up under the base type, so whichever RenrenorWebServiceBase
		// component registered is returned.
		RenrenorWebServiceBase l_pInstance = SingletonComponent<RenrenorWebServiceBase>.GetInstance();
		
		// A null lookup result casts to null, but a registered instance of another subclass makes
		// this cast throw InvalidCastException.
		return (GameWebService)l_pInstance;
	}

	protected override void Awake()
	{
		// The base Awake runs before the ignore-list entries are added below.
		base.Awake();
		// These strings must match the endpoint names passed to RenrenorWebRequestData below
		// character for character. Renaming an endpoint without updating its entry here leaves it
		// off the ignore list.
		CacheManager.AddToIgnoreList("ProcessVerifyAccountSynchronization");
		CacheManager.AddToIgnoreList("ProcessVerifyPlayerSyncFacebook");
		CacheManager.AddToIgnoreList("RequestCodeStatus");
		CacheManager.AddToIgnoreList("ProcessDeactiveAccountCode");
		CacheManager.AddToIgnoreList("ProcessActiveAccountCode");
		CacheManager.AddToIgnoreList("ProcessVerifyAccountCode");
		CacheManager.AddToIgnoreList("ProcessReceiptValidation");
	}
	
	protected override void ShowLoadingScreen()
	{
		// We are blocking ui on request now so no need to show the usual loading screen!
	}
	
	/// <summary>
	/// Left empty to match ShowLoadingScreen, since requests block the UI.
	/// </summary>
	protected override void CloseLoadingScreen()
	{
	}

	/** Return build identifier */
	public string GetCi()
	{
		// Application.platform is a RuntimePlatform enum; casting to int puts its numeric value in
		// the identifier instead of its name.
		var platform = (int) Application.platform;
		// Format is SKU.version.platform-name; for example SKU "abc", version 3, platform 11 and
		// name "rc" give "abc.3.11-rc".
		return Defs.SKU+"."+Defs.GAME_VERSION_NUMBER+"."+platform+"-"+Defs.VERSION_NAME;
	}

	/** Return version name */
	public string GetVersionName()
	{
		return Defs.VERSION_NAME;
	}

	/** Initializes game webservice 
      * Needs to be called before any webservice call.
	  */
	public void Init(string sScret, bool bCompressionEnabled = false)
	{
		// These parameters carry the build identifier; RequestConfigFile later looks up "ci" in
		// m_pConfig.lDefaultParams.
		var parameters = new Dictionary<string, string>();
		parameters.Add("ci", GetCi());
		
		RenrenorWebServerConfig l_pWebServerConfig = new RenrenorWebServerConfig(sScret, 5f, 1f, parameters, true, "md5", bCompressionEnabled, 15f);
		((RenrenorWebServiceBase)RenrenorGameWebServiceBase.GetInstance()).Init(l_pWebServerConfig);
	}

	void Start()
	{
		// Init runs first because it must precede any webservice call, including the Connect
		// below.
		Init(m_sSecret, bCompressionEnabled);
		// The callback is registered under the enum value's name string.
		SetCallbacks(RenrenorWSStandardCallback.OnTestServer.ToString(), OnTestServer);

		// Both handlers are empty, so the result of this startup connection is not acted on here.
		Connect(OnSuccess, OnFailure);
	}

	public void Connect(Action dOnSuccess = null, Action<string> dOnFailure=null)
	{
		// The version name is appended with a dot, so a list URL ending in "server.list" and
		// version "rc" fetches "server.list.rc"; each build reads its own list.
		TryConnect(m_sServerListUrl + "." + GetVersionName(), m_sServerList, m_iTryConnectTimeOut, dOnSuccess, dOnFailure);
	}

	private void OnSuccess()
	{
	}

	private void OnFailure(string sMessage)
	{
	}

	///called when the the game webservice has performed a sucessfull test on the server
	private void OnTestServer(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
	{
	}

	
	/// <summary>
	/// Sends only the current segment from GetSegment, with no player id.
	/// </summary>
	public RenrenorWebRequest CallRequestSettingsChangedDates(RenrenorWebRequestCallback pCallback = null)
	{
		var sParameters = new Dictionary<string, string>();
        
        string _segment = GetSegment();
        sParameters.Add("segment", _segment);


		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestSettingsChangedDates", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}

	public RenrenorWebRequest CallProcessCollectReward(int reward_id, RenrenorWebRequestCallback pCallback = null)
	{
		var sParameters = new Dictionary<string, string>();
        
		// Reads the loaded profile without null checks, so profile data must exist before this is
		// called.
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
		sParameters.Add("reward_id", reward_id.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessCollectReward", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallRequestPlayerPedingRewards(RenrenorWebRequestCallback pCallback = null)
	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestPlayerPedingRewards", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessGetCollectableImage(string collectable_id, bool portrait, RenrenorWebRequestCallback pCallback = null)
	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
		// Calling ToString on a null string argument throws NullReferenceException before any
		// request is built; the same applies to every string argument converted this way below.
		sParameters.Add("collectable_id", collectable_id.ToString());
		// bool.ToString sends "True" or "False".
		sParameters.Add("portrait", portrait.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessGetCollectableImage", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public string GetCollectableImageUrl(string collectable_id, bool portrait = false)
	{
		// The signature covers the collectable id followed by the player id as text; for ids "42"
		// and 1001 the signed input is "421001". Builds a plain GET URL and issues no request
		// itself.
		string hash = GenerateSignature(collectable_id+PlayerDataManager.Data.ProfileData.PlayerId);
		return Server.GetUrl("ProcessGetCollectableImage")+"?collectable_id="+collectable_id+"&portrait="+portrait+"&player_id="+PlayerDataManager.Data.ProfileData.PlayerId+"&hash="+hash;
	}
	
	/// <summary>
	/// Unlike most calls, the player id arrives as a string argument rather than from the profile.
	/// This endpoint is on the cache ignore list set in Awake.
	/// </summary>
	public RenrenorWebRequest CallProcessReceiptValidation(string player_id, string store, string purchase_data, string preorder_id, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("store", store.ToString());
		sParameters.Add("purchase_data", purchase_data.ToString());
		sParameters.Add("preorder_id", preorder_id.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessReceiptValidation", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessCreatePreorder(string player_id, string store, string product_name, string payload, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("store", store.ToString());
		sParameters.Add("product_name", product_name.ToString());
		sParameters.Add("payload", payload.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessCreatePreorder", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	/// <summary>
	/// The player id is passed in as an int, not read from the profile.
	/// </summary>
	public RenrenorWebRequest CallProcessVerifyPlayerSyncFacebook(int player_id, string player_json, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("player_json", player_json.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessVerifyPlayerSyncFacebook", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessVerifyAccountSynchronization(int player_id, string player_json, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("player_json", player_json.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessVerifyAccountSynchronization", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessSavePlayerProgress(int player_id, string player_json, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("player_json", player_json.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessSavePlayerProgress", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	/// <summary>
	/// Sends only the code and no player id; also excluded from caching.
	/// </summary>
	public RenrenorWebRequest CallProcessVerifyAccountCode(string code, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("code", code.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessVerifyAccountCode", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	/// <summary>
	/// Identifies the player only by the profile's id.
	/// </summary>
	public RenrenorWebRequest CallProcessActiveAccountCode(RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessActiveAccountCode", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessDeactiveAccountCode(string code, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("code", code.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessDeactiveAccountCode", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallRequestCodeStatus(string code, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("code", code.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestCodeStatus", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallRequestPlayerActiveCodes(int player_id, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestPlayerActiveCodes", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}

	/// <summary>
	/// Defaults to the first 25 entries; offset and limit are sent as given, without range checks.
	/// </summary>
	public RenrenorWebRequest CallRequestFriendsLeaderboard(int player_id, int offset = 0, int limit = 25, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("offset", offset.ToString());
		sParameters.Add("limit", limit.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestFriendsLeaderboard", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}

	/// <summary>
	/// Fills in the current profile's player id; takes offset, limit and callback, all of them
	/// required.
	/// </summary>
	public RenrenorWebRequest CallRequestFriendsLeaderboard(int offset, int limit, RenrenorWebRequestCallback pCallback)
	{
		return CallRequestFriendsLeaderboard(PlayerDataManager.Data.ProfileData.PlayerId, offset, limit, pCallback);
	}

	/// <summary>
	/// Current player, offset 0, limit 25, the same values as the defaults of the full overload.
	/// </summary>
	public RenrenorWebRequest CallRequestFriendsLeaderboard(RenrenorWebRequestCallback pCallback)
	{
		return CallRequestFriendsLeaderboard(PlayerDataManager.Data.ProfileData.PlayerId, 0, 25, pCallback);
	}
	
	/// <summary>
	/// Sends an empty dictionary rather than null, unlike RequestConfigFile.
	/// </summary>
	public RenrenorWebRequest CallRequestCurrentSeason(RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestCurrentSeason", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}

	public RenrenorWebRequest CallRequestGlobalLeaderboard(int offset = 0, int limit = 100, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("offset", offset.ToString());
		sParameters.Add("limit", limit.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestGlobalLeaderboard", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}

	/// <summary>
	/// Takes no offset, only the player and a limit.
	/// </summary>
	public RenrenorWebRequest CallRequestGlobalLeaderboardWithPlayer(int player_id, int limit, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("limit", limit.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestGlobalLeaderboardWithPlayer", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}

	/// <summary>
	/// Shorthand for offset 0 and limit 100.
	/// </summary>
	public RenrenorWebRequest CallRequestGlobalLeaderboard(RenrenorWebRequestCallback pCallback)
	{
		return CallRequestGlobalLeaderboard(0, 100, pCallback);
	}

	/// <summary>
	/// Posts to the ProcessAddLeaderboardScoreV2 endpoint. player_name and image_url throw on null
	/// because of ToString, while best_run_json is added as is.
	/// </summary>
	public RenrenorWebRequest CallProcessAddLeaderboardScore(int player_id, int score, string player_name, string image_url, int player_country, string best_run_json, RenrenorWebRequestCallback pCallback = null)
    {
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("score", score.ToString());
		sParameters.Add("player_name", player_name.ToString());
		sParameters.Add("image_url", image_url.ToString());
		sParameters.Add("player_country", player_country.ToString());
		// Added without ToString, so a null best_run_json reaches the dictionary as a null value
		// instead of throwing here.
		sParameters.Add("best_run_json", best_run_json);

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessAddLeaderboardScoreV2", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);
    }

	/// <summary>
	/// Fills the fields from the loaded profile; returns null without sending anything, or invoking
	/// pCallback, when there is no PlayerDataManager instance or its profile is null.
	/// </summary>
	public RenrenorWebRequest CallProcessAddLeaderboardScore(int score, RenrenorWebRequestCallback pCallback = null)
	{
		RenrenorWebRequest l_pRequest = null;
		if(PlayerDataManager.HasInstance())
		{
			ProfileData l_pProfileData = PlayerDataManager.Data.ProfileData;
			if(l_pProfileData != null)
			{
				// The profile's name comes from GetName(), not a field.
				l_pRequest = CallProcessAddLeaderboardScore(l_pProfileData.PlayerId, score, l_pProfileData.GetName(), l_pProfileData.ImageUrl, l_pProfileData.CountryId, l_pProfileData.BestRunJson, pCallback);
			}
		}
		return l_pRequest;
	}
	
	
	public RenrenorWebRequest CallProcessFacebookFriends(int player_id, string friends_json, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());
		sParameters.Add("friends_json", friends_json.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessFacebookFriends", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallRequestFriends(string mode, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
		sParameters.Add("mode", mode.ToString());
		
		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestFriends", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessSaveInstalledApplications(string appList, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
		sParameters.Add("appList", appList.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessSaveInstalledApplications", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessUpdatePlayerSegments(string segments, RenrenorWebRequestCallback pCallback = null)	{
        // Stores the segments first, then sends whatever GetSegment returns afterwards, not
        // necessarily the raw argument.
        SetSegment(segments);

		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
        string _segment = GetSegment();
        sParameters.Add("segments", _segment);

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessUpdatePlayerSegments", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);
	}
	
	public RenrenorWebRequest CallRequestPlayerNotifications(RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestPlayerNotifications", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessMarkMessageAsOpened(int message_id, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
		sParameters.Add("message_id", message_id.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessMarkMessageAsOpened", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessAddTag(string tag, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
		sParameters.Add("tag", tag.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessAddTag", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallProcessRemoveTag(int player_id, string tag, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
		sParameters.Add("tag", tag.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessRemoveTag", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	public RenrenorWebRequest CallRequestPlayerTags(int player_id, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", player_id.ToString());

		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("RequestPlayerTags", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}

	public RenrenorWebRequest CallProcessSaveCrashReports(string sData, RenrenorWebRequestCallback pCallback = null)	{
		var sParameters = new Dictionary<string, string>();
        
		sParameters.Add("player_id", PlayerDataManager.Data.ProfileData.PlayerId.ToString());
		sParameters.Add("reports", sData.ToString());
		
		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData("ProcessSaveCrashReports", sParameters, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}
	
	/// <summary>
	/// Encodes the build identifier, segment and file name in the endpoint path instead of in
	/// parameters.
	/// </summary>
	public RenrenorWebRequest RequestConfigFile(string file, RenrenorWebRequestCallback pCallback = null)	{
        string _ci = string.Empty;
        // When the key is missing, TryGetValue sets the out value to null, which the next check
        // turns into an empty string.
        m_pConfig.lDefaultParams.TryGetValue("ci", out _ci);

        if (_ci == null)
            _ci = string.Empty;

        string _segment = GetSegment();

		var sParameters = new Dictionary<string, string>();
		// For ci "abc.3.11-rc", segment "A" and file "levels.json" the endpoint is
		// "RequestConfigFile/abc.3.11-rc/A/levels.json"; an empty ci or segment leaves a double
		// slash.
		string _sURL = "RequestConfigFile" + "/" + _ci + "/" + _segment + "/" + file;
        
		RenrenorWebRequestData sRequestData = new RenrenorWebRequestData(_sURL, null, false, false, true, 1);
        return CallWebServer(sRequestData, pCallback);;
	}

	/// <summary>
	/// Returns a multi-line diagnostic text: one line each for readiness, selected server, build
	/// identifier and three configuration values.
	/// </summary>
	public string Dump()
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendLine("IsReady: " + IsReady());
        builder.AppendLine("Selected Server: " + Server.GetServerUrl());
		builder.AppendLine("CI: " + GetCi());
		builder.AppendLine("SignedRequest Enabled: " + m_pConfig.bSignedRequestEnabled);
		builder.AppendLine("Compression Enabled: " + m_pConfig.bCompressionEnabled);
		builder.AppendLine("DefaultTimeout: " + m_pConfig.fDefaultTimeout);
		return builder.ToString();
	}

	/// <summary>
	/// There for testing in editor. Call it STRAIGHT after launching the playmode and let it finish or you'll only get null callbacks. 
	/// </summary>
	public void CallTestPrototype(string sResultJson, RenrenorWebRequestCallback pCallback)
	{
		// Builds a fake successful response whose body is the given JSON, without contacting a
		// server.
		RenrenorWebRequestResponse pResponse = new RenrenorWebRequestResponse("test", sResultJson, RenrenorWebRequestResponseCode.Success);
		// Calls pCallback after a 0.3 delay through Scheduler.Execute with default request data,
		// so the callback must not depend on request details; a null pCallback throws only when
		// the delay ends.
		Scheduler.Execute(()=> { pCallback(default(RenrenorWebRequestData), pResponse); }, 0.3f);
	}
}
