using System;
using System.Collections;
using UnityEngine;
using Solmevio.Crypto;
using Solmevio.JSON;
using Solmevio.Patterns;

namespace Solmevio.Web
{
	/// <summary>
	/// Base of a game's web service: connecting (server list, then the "#test" call), the player
	/// segment that selects the server-side settings, and reading the JSON envelope of the replies
	/// ({"passed":…, "act":…, "time":…, "result":…}).
	/// </summary>
	public abstract class RenrenorGameWebServiceBase : RenrenorWebServiceBase
	{
		#region Constants

		private const string PREFS_SEGMENT = "RenrenorGameWebService.Segment";
		private const string CONFIG_FILE_ACT = "RequestConfigFile";
		private const string JSON_RESULT_KEY = "result";

		#endregion
		#region Singleton

		public static new RenrenorGameWebServiceBase GetInstance()
		{
			return SingletonComponent<RenrenorWebServiceBase>.GetInstance() as RenrenorGameWebServiceBase;
		}

		/// <summary>
		/// Replies may come back compressed, so a compression utility is always set.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			if (m_pCompressionUtility == null)
			{
				SetCompressionUtility(new StringCompressionUtility());
			}
		}

		#endregion
		#region Requests

		/// <summary>
		/// A request without its own timeout gets the configured default one.
		/// </summary>
		public override RenrenorWebRequest CallWebServer(RenrenorWebRequestData pData, params RenrenorWebRequestCallback[] pCallbacks)
		{
			if (pData.fTimeOut <= 0f && m_pConfig != null)
			{
				pData.fTimeOut = m_pConfig.fDefaultTimeout;
			}

			if (pData.bIgnoreCache)
			{
				CacheManager.ClearCache(pData.sAct);
			}

			if (!pData.bCritical && !NonCriticalActions.Contains(pData.sAct))
			{
				NonCriticalActions.Add(pData.sAct);
			}

			return base.CallWebServer(pData, pCallbacks);
		}

		/// <summary>
		/// The reply body, uncompressed, or the transfer error; a body starting with "[ERROR]" is
		/// then a fatal error of the call.
		/// </summary>
		protected override string ParseResponse(WWW www)
		{
			if (www.error != null)
			{
				return www.error;
			}

			string sBody = www.text;
			if (GetCompressionUtility().IsCompressed(sBody))
			{
				try
				{
					sBody = GetCompressionUtility().UnCompress(sBody);
				}
				catch (Exception)
				{
					// Plain text that only looks compressed (starts with 'H') stays as it is.
				}
			}
			return sBody;
		}

		/// <summary>
		/// The body is already in the response, uncompressed by ParseResponse.
		/// </summary>
		protected override void OnRequestResponseReceived(RenrenorWebRequest pRequest)
		{
		}

		/// <summary>
		/// The whole reply body as JSON (not initialized when the body is not a JSON object).
		/// </summary>
		public static JsonObjectHelper GetJsonObjectResponse(RenrenorWebRequestResponse pResponse)
		{
			return new JsonObjectHelper(pResponse.sResponse);
		}

		/// <summary>
		/// The "result" object of the reply (not initialized when there is none).
		/// </summary>
		public static JsonObjectHelper GetJsonObjectResult(RenrenorWebRequestResponse pResponse)
		{
			JsonObjectHelper pJson = GetJsonObjectResponse(pResponse);
			Hashtable pResult = null;
			if (pJson.IsInitialized() && pJson.ContainsKey(JSON_RESULT_KEY))
			{
				pResult = pJson.GetHastable(JSON_RESULT_KEY);
			}
			return new JsonObjectHelper(pResult);
		}

		#endregion
		#region Segment and settings

		/// <summary>
		/// The player segment, kept across sessions; empty until the game sets one.
		/// </summary>
		public string GetSegment()
		{
			return PlayerPrefs.GetString(PREFS_SEGMENT, string.Empty);
		}

		public void SetSegment(string sSegment)
		{
			PlayerPrefs.SetString(PREFS_SEGMENT, sSegment ?? string.Empty);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Base URL of the settings files of this build ("ci" default parameter) and segment on the
		/// selected server: "…/RequestConfigFile/&lt;ci&gt;/&lt;segment&gt;/", to which a file name is appended.
		/// </summary>
		public string GetDownloadSettingsUrl()
		{
			string sCi = null;
			if (m_pConfig != null)
			{
				m_pConfig.lDefaultParams.TryGetValue("ci", out sCi);
			}
			return Server.GetUrl(CONFIG_FILE_ACT + "/" + sCi + "/" + GetSegment() + "/");
		}

		#endregion
		#region Connection

		/// <summary>
		/// Reads the server list from sServerListUrl (within iTimeOut seconds), or from the inline
		/// sServerList when the URL gives no server, then tests the first server. dOnSuccess runs when
		/// the test passes, dOnFailure with the reason otherwise (the service then stays offline).
		/// The list holds one server base URL per line (or separated by commas); '#' starts a comment.
		/// </summary>
		public void TryConnect(string sServerListUrl, string sServerList, int iTimeOut, Action dOnSuccess = null, Action<string> dOnFailure = null)
		{
			StartCoroutine(TryConnectRoutine(sServerListUrl, sServerList, iTimeOut, dOnSuccess, dOnFailure));
		}

		private IEnumerator TryConnectRoutine(string sServerListUrl, string sServerList, int iTimeOut, Action dOnSuccess, Action<string> dOnFailure)
		{
			string sError = null;
			string sList = null;
			float fTimeOut = iTimeOut > 0 ? iTimeOut : (m_pConfig != null ? m_pConfig.fConnectTimeout : 0f);

			if (!string.IsNullOrEmpty(sServerListUrl))
			{
				WWW pWWW = new WWW(sServerListUrl);
				float fStart = Time.realtimeSinceStartup;
				while (!pWWW.isDone && (fTimeOut <= 0f || Time.realtimeSinceStartup - fStart < fTimeOut))
				{
					yield return null;
				}

				if (!pWWW.isDone)
				{
					sError = "Server list timed out";
				}
				else if (!string.IsNullOrEmpty(pWWW.error))
				{
					sError = pWWW.error;
				}
				else
				{
					sList = pWWW.text;
				}
			}

			ClearServers();
			AddServers(sList);
			if (Servers.Count == 0)
			{
				AddServers(sServerList);
			}

			if (Servers.Count == 0)
			{
				SetOffline();
				Log("TryConnect: no server. " + sError, 2, true);
				if (dOnFailure != null)
				{
					dOnFailure(sError ?? "No server available");
				}
				yield break;
			}

			bool bDone = false;
			RenrenorWebRequestResponse pTestResponse = default(RenrenorWebRequestResponse);
			TestServer((RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse) =>
			{
				pTestResponse = pResponse;
				bDone = true;
			});

			while (!bDone)
			{
				yield return null;
			}

			if (pTestResponse.Passed())
			{
				if (dOnSuccess != null)
				{
					dOnSuccess();
				}
			}
			else
			{
				SetOffline();
				if (dOnFailure != null)
				{
					dOnFailure(string.IsNullOrEmpty(pTestResponse.sResponse) ? "Server test failed" : pTestResponse.sResponse);
				}
			}
		}

		/// <summary>
		/// Adds each absolute URL of the list.
		/// </summary>
		private void AddServers(string sList)
		{
			if (sList == null)
			{
				return;
			}

			foreach (string sLine in sList.Split('\n', '\r', ','))
			{
				string sUrl = sLine.Trim();
				if (!sUrl.StartsWith("#") && Uri.IsWellFormedUriString(sUrl, UriKind.Absolute))
				{
					AddServer(new RenrenorServerConfig(sUrl));
				}
			}
		}

		#endregion
	}
}
