/*
 * Tests a game web service and a download queue against an HTTP server run inside the test on the
 * loopback address. Each test starts a LoopbackServer whose answer function picks a status and
 * body from the request path and that path's call index, drives the client, pumps the engine with
 * RunWeb until a callback fires, then inspects the recorded calls. CreateGameServer answers the
 * server-list and api-root paths, so ConnectedService can bring a GameService to ready state
 * before a test's own requests run. The recorded headers and form fields let the tests check
 * signatures, compression and client-info fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Solmevio.Crypto;
using Solmevio.Web;
using UnityEngine;
using Xunit;

public class WebTests : EngineTest
{
	// A loopback HTTP server answering by path; it records what each request carried.
	private sealed class LoopbackServer : IDisposable
	{
		public sealed class Call
		{
			public string m_sPath;
			public Dictionary<string, string> m_dHeaders = new Dictionary<string, string>();
			public Dictionary<string, string> m_dFields = new Dictionary<string, string>();
		}

		private readonly HttpListener m_pListener = new HttpListener();
		private readonly List<Call> m_lCalls = new List<Call>();
		private readonly Func<Call, int, KeyValuePair<int, string>> m_dAnswer;
		public readonly string m_sUrl;

		public LoopbackServer(Func<Call, int, KeyValuePair<int, string>> dAnswer)
		{
			// Binding to port 0 makes the OS pick a free port; the probe is stopped so
			// HttpListener can claim that port under the prefix built from it.
			TcpListener pProbe = new TcpListener(IPAddress.Loopback, 0);
			pProbe.Start();
			int iPort = ((IPEndPoint)pProbe.LocalEndpoint).Port;
			pProbe.Stop();
			m_sUrl = "http://127.0.0.1:" + iPort + "/";
			m_dAnswer = dAnswer;
			m_pListener.Prefixes.Add(m_sUrl);
			m_pListener.Start();
			// Only one asynchronous accept is armed here; OnContext arms each following one.
			m_pListener.BeginGetContext(OnContext, null);
		}

		public Call[] Calls(string sPath)
		{
			// OnContext runs on thread-pool threads, so reads take the same lock and return a
			// snapshot array.
			lock (m_lCalls)
			{
				return m_lCalls.Where(pCall => pCall.m_sPath == sPath).ToArray();
			}
		}

		private void OnContext(IAsyncResult pResult)
		{
			HttpListenerContext pContext;
			try
			{
				pContext = m_pListener.EndGetContext(pResult);
				// Re-arming before handling lets the next request be accepted while this one is
				// still being answered, such as during the download test's 300 ms sleep.
				m_pListener.BeginGetContext(OnContext, null);
			}
			catch (Exception)
			{
				// EndGetContext throws once Dispose has closed the listener; returning ends the
				// accept chain.
				return;
			}

			Call pCall = new Call { m_sPath = pContext.Request.Url.AbsolutePath };
			foreach (string sKey in pContext.Request.Headers.AllKeys)
			{
				pCall.m_dHeaders[sKey] = pContext.Request.Headers[sKey];
			}
			string sBody = new StreamReader(pContext.Request.InputStream).ReadToEnd();
			// The body is read as form-urlencoded pairs; a key with no '=' is stored with an empty
			// value.
			foreach (string sPair in sBody.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] vPair = sPair.Split('=');
				pCall.m_dFields[WebUtility.UrlDecode(vPair[0])] = WebUtility.UrlDecode(vPair.Length > 1 ? vPair[1] : string.Empty);
			}
			int iIndex;
			lock (m_lCalls)
			{
				// Counting earlier calls to the same path before adding gives a zero-based index:
				// the first call to a path gets 0, the second 1. Counting and adding under one
				// lock keeps concurrent requests from sharing an index.
				iIndex = m_lCalls.Count(pOther => pOther.m_sPath == pCall.m_sPath);
				m_lCalls.Add(pCall);
			}

			// The answer function runs outside the lock, so a slow answer does not block Calls.
			KeyValuePair<int, string> pAnswer = m_dAnswer(pCall, iIndex);
			byte[] vBytes = Encoding.UTF8.GetBytes(pAnswer.Value);
			pContext.Response.StatusCode = pAnswer.Key;
			pContext.Response.ContentLength64 = vBytes.Length;
			pContext.Response.OutputStream.Write(vBytes, 0, vBytes.Length);
			pContext.Response.Close();
		}

		public void Dispose()
		{
			m_pListener.Close();
		}
	}

	/// <summary>
	/// Gives the tests a concrete component type to pass to AddComponent.
	/// </summary>
	public class GameService : RenrenorGameWebServiceBase
	{
	}

	private const string SECRET = "web-secret";
	/// <summary>
	/// Builds 0 to 119 as a JSON array: 250 digits, 119 commas and 15 wrapping characters, 384
	/// characters in all. The first test expects this field to arrive gzipped.
	/// </summary>
	private static readonly string s_sBigJson = "{\"distance\":[" + string.Join(",", Enumerable.Range(0, 120)) + "]}";

	private static KeyValuePair<int, string> Answer(int iStatus, string sBody)
	{
		return new KeyValuePair<int, string>(iStatus, sBody);
	}

	private static string Gunzip(string sBase64)
	{
		// Reverses the client's encoding of a field: Base64 text to bytes, then a gzip stream read
		// as UTF-8.
		using (GZipStream pZip = new GZipStream(new MemoryStream(Convert.FromBase64String(sBase64)), CompressionMode.Decompress))
		{
			return new StreamReader(pZip, Encoding.UTF8).ReadToEnd();
		}
	}

	private static bool RunWeb(Func<bool> dCondition)
	{
		return RunUntil(dCondition, 500, 20);
	}

	private GameService ConnectedService(LoopbackServer pServer)
	{
		GameService pService = new GameObject("GameWebService").AddComponent<GameService>();
		// The "ci" entry in the config is expected to appear both as a posted field and at the end
		// of the signed string.
		pService.Init(new RenrenorWebServerConfig(SECRET, 5f, 100f, new Dictionary<string, string> { { "ci", "runner.12.1-1.0" } }, true, "md5", true, 15f));
		bool bConnected = false;
		string sFailure = null;
		// The connect callbacks set either flag; RunWeb waits for whichever comes first, and the
		// failure text becomes the assertion message.
		pService.TryConnect(pServer.m_sUrl + "servers.list.1.0", "http://127.0.0.1:1/unused/", 5, () => bConnected = true, sError => sFailure = sError);
		Assert.True(RunWeb(() => bConnected || sFailure != null));
		Assert.True(bConnected, sFailure);
		return pService;
	}

	private static LoopbackServer CreateGameServer(Func<LoopbackServer.Call, int, KeyValuePair<int, string>> dActs)
	{
		LoopbackServer pServer = null;
		// pServer is declared first so the answer lambda can capture it; the lambda reads m_sUrl
		// only when a request arrives, after the constructor has returned.
		pServer = new LoopbackServer((pCall, iIndex) =>
		{
			if (pCall.m_sPath == "/servers.list.1.0")
			{
				// The server list names this server's api root, so every later action is routed
				// back here.
				return Answer(200, pServer.m_sUrl + "api/\n");
			}
			// "#test" is a URL fragment, so the test call reaches the api root.
			if (pCall.m_sPath == "/api/")
			{
				return Answer(200, "OK");
			}
			return dActs(pCall, iIndex);
		});
		return pServer;
	}

	[Fact]
	public void WebServiceConnectsThroughTheServerListAndSendsSignedCompressedRequests()
	{
		using (LoopbackServer pServer = CreateGameServer((pCall, iIndex) => Answer(200, "{\"result\":\"saved\"}")))
		{
			GameService pService = ConnectedService(pServer);
			Assert.True(pService.IsReady());
			Assert.Equal(pServer.m_sUrl + "api/", pService.Server.GetUrl(string.Empty));
			// Connecting makes exactly one test call to the api root.
			Assert.Single(pServer.Calls("/api/"));

			RenrenorWebRequestResponse pReply = default(RenrenorWebRequestResponse);
			bool bDone = false;
			pService.CallWebServer(new RenrenorWebRequestData("ProcessSavePlayerProgress",
				new Dictionary<string, string> { { "player_id", "42" }, { "player_json", s_sBigJson } }, false, false, true, 1),
				(pData, pResponse) => { pReply = pResponse; bDone = true; });
			Assert.True(RunWeb(() => bDone));

			Assert.True(pReply.Passed());
			Assert.Equal("{\"result\":\"saved\"}", pReply.sResponse);
			LoopbackServer.Call pCall = pServer.Calls("/api/ProcessSavePlayerProgress").Single();
			// The expected signature hashes the action name, the field values in insertion order
			// and the client-info value, with the raw JSON rather than the gzipped form.
			Assert.Equal(RenrenorCryptoUtility.ToMD5("ProcessSavePlayerProgress" + "42" + s_sBigJson + "runner.12.1-1.0", SECRET), pCall.m_dHeaders["sig"]);
			Assert.Equal("1", pCall.m_dHeaders["b"]);
			Assert.Equal("42", pCall.m_dFields["player_id"]);
			Assert.Equal(s_sBigJson, Gunzip(pCall.m_dFields["player_json"]));
			Assert.Equal("runner.12.1-1.0", pCall.m_dFields["ci"]);

			// A dumped request loads back with its result code.
			RenrenorWebRequest pDumped = new RenrenorWebRequest(new RenrenorWebRequestData("ProcessSavePlayerProgress", null, false, false, true, 1), null);
			// A response is attached by hand before ToJson so the result code has something to
			// survive the round trip into a fresh request.
			pDumped.RequestResponse = new RenrenorWebRequestResponse("ProcessSavePlayerProgress", pReply.sResponse, RenrenorWebRequestResponseCode.Success);
			RenrenorWebRequest pLoaded = new RenrenorWebRequest(new RenrenorWebRequestData("ProcessSavePlayerProgress", null, false, false, true, 1), null);
			pLoaded.FromJson(pDumped.ToJson());
			Assert.Equal(RenrenorWebRequestResponseCode.Success, pLoaded.RequestResponse.ResultCode);
		}
	}

	[Fact]
	public void WebServiceRetriesFailuresStopsAtFatalErrorsAndCachesRecentReplies()
	{
		using (LoopbackServer pServer = CreateGameServer((pCall, iIndex) =>
		{
			switch (pCall.m_sPath)
			{
				// A 503 on the first call and success on the second shows one retry: the OnRetry
				// callback fires once and the server sees two calls.
				case "/api/RequestCurrentSeason": return iIndex == 0 ? Answer(503, "busy") : Answer(200, "{\"result\":5}");
				// A 200 body starting with "[ERROR]" counts as fatal, and the server sees one
				// call, so it is not retried.
				case "/api/ProcessAddTag": return Answer(200, "[ERROR] banned");
				// Embedding the call index in the body shows where a reply came from: two
				// leaderboard calls both get "[0]" from one server call, and only after expiry
				// does a new call return "[1]".
				default: return Answer(200, "{\"result\":[" + iIndex + "]}");
			}
		}))
		{
			GameService pService = ConnectedService(pServer);
			int iRetries = 0;
			pService.SetCallbacks(RenrenorWSStandardCallback.OnRetry.ToString(), (pData, pResponse) => iRetries++);
			List<RenrenorWebRequestResponse> lReplies = new List<RenrenorWebRequestResponse>();
			RenrenorWebRequestCallback dReply = (pData, pResponse) => lReplies.Add(pResponse);

			pService.CallWebServer(new RenrenorWebRequestData("RequestCurrentSeason", null, false, false, true, 2), dReply);
			Assert.True(RunWeb(() => lReplies.Count == 1));
			Assert.True(lReplies[0].Passed());
			Assert.Equal("{\"result\":5}", lReplies[0].sResponse);
			Assert.Equal(1, iRetries);
			Assert.Equal(2, pServer.Calls("/api/RequestCurrentSeason").Length);

			pService.CallWebServer(new RenrenorWebRequestData("ProcessAddTag", new Dictionary<string, string> { { "tag", "cheater" } }, false, false, true, 3), dReply);
			Assert.True(RunWeb(() => lReplies.Count == 2));
			Assert.True(lReplies[1].IsFatalError());
			Assert.Single(pServer.Calls("/api/ProcessAddTag"));

			Dictionary<string, string> dPage = new Dictionary<string, string> { { "offset", "0" }, { "limit", "10" } };
			pService.CallWebServer(new RenrenorWebRequestData("RequestGlobalLeaderboard", dPage, false, false, true, 1), dReply);
			Assert.True(RunWeb(() => lReplies.Count == 3));
			pService.CallWebServer(new RenrenorWebRequestData("RequestGlobalLeaderboard", dPage, false, false, true, 1), dReply);
			Assert.True(RunWeb(() => lReplies.Count == 4));
			Assert.Equal(lReplies[2].sResponse, lReplies[3].sResponse);
			Assert.Single(pServer.Calls("/api/RequestGlobalLeaderboard"));

			// Cached replies last ten seconds.
			EngineHost.RunSeconds(11f);
			pService.CallWebServer(new RenrenorWebRequestData("RequestGlobalLeaderboard", dPage, false, false, true, 1), dReply);
			Assert.True(RunWeb(() => lReplies.Count == 5));
			Assert.Equal("{\"result\":[1]}", lReplies[4].sResponse);
			Assert.Throws<ServerNotTestedException>(() =>
			{
				pService.SetOffline();
				pService.CallWebServer(new RenrenorWebRequestData("RequestCurrentSeason", null, false, false, true, 1));
			});
		}
	}

	[Fact]
	public void DownloadQueueSharesOneDownloadPerUrlAndServesRepeatsFromItsCache()
	{
		// The queue and cache are static, so they are reset to keep other tests' downloads from
		// leaking in.
		UtilityWWW.CancelAllDownloads();
		UtilityWWW.ClearCache();
		// The answer takes a moment, so the download is still pending when the same file is asked again.
		using (LoopbackServer pServer = new LoopbackServer((pCall, iIndex) =>
		{
			System.Threading.Thread.Sleep(300);
			return Answer(200, "quests v" + iIndex);
		}))
		{
			string sUrl = pServer.m_sUrl + "files/Quests.json";
			List<string> lLoaded = new List<string>();
			UtilityWWW.Callback dLoaded = pObject => lLoaded.Add((string)pObject.GetTarget());

			Assert.Equal(UtilityWWW.ADD_RESULT.CreatedNew, UtilityWWW.AddToList(new TextToDownload(dLoaded, sUrl)));
			// The second request for the same URL joins the pending download, so both callbacks
			// get "quests v0" from one server call.
			Assert.Equal(UtilityWWW.ADD_RESULT.AddedToList, UtilityWWW.AddToList(new TextToDownload(dLoaded, sUrl)));
			Assert.True(RunWeb(() => lLoaded.Count == 2));
			Assert.Equal(new[] { "quests v0", "quests v0" }, lLoaded);

			TextToDownload pCached = new TextToDownload(dLoaded, sUrl);
			// A cache hit fills the target at once, before any engine pumping.
			Assert.Equal(UtilityWWW.ADD_RESULT.LoadedFromCache, UtilityWWW.AddToList(pCached));
			Assert.Equal("quests v0", pCached.GetTarget());
			Assert.Single(pServer.Calls("/files/Quests.json"));

			UtilityWWW.ClearCache();
			// Once the cache is cleared, a new download starts; it is the server's second call to
			// this path, so it returns "quests v1".
			Assert.Equal(UtilityWWW.ADD_RESULT.CreatedNew, UtilityWWW.AddToList(new TextToDownload(dLoaded, sUrl)));
			Assert.True(RunWeb(() => lLoaded.Contains("quests v1")));
			// A request with no callback is refused as NotLoadable.
			Assert.Equal(UtilityWWW.ADD_RESULT.NotLoadable, UtilityWWW.AddToList(new TextToDownload(null, sUrl)));
		}
	}
}
