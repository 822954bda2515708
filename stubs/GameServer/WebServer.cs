// Stand-in for the game's own web server: a loopback HTTP server on 127.0.0.1 (a free port).
//   <base>serverlist/server.list[.<version>]  the server list: one server base URL per line, '#' = comment
//   <base>api/                                 the "#test" call (the client's "#test" is a URL fragment)
//   <base>api/<act>                            every call of the game (form POST, or GET for downloads)
// Data lives in memory, or in the data folder given to Start (state.json, notifications.json,
// rewards.json, images/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
	public class WebServer
	{
		#region Constants

		public const string SERVER_LIST_PATH = "serverlist/server.list";
		public const string API_PATH = "api/";
		public const string TEST_ACT = "#test";
		public const string CONFIG_FILE_ACT = "RequestConfigFile";

		/// <summary>
		/// Body of a settings file the server does not have (the client's Defs.SERVER_RESPONSE_ERROR_NO_DATA).
		/// </summary>
		public const string NO_DATA = "SERVER_RESPONSE_ERROR_NO_DATA";

		#endregion
		#region Fields

		private readonly object m_pLock = new object();
		private readonly Dictionary<string, Func<ServerRequest, ServerReply>> m_dActs = new Dictionary<string, Func<ServerRequest, ServerReply>>();
		private HttpListener m_pListener;
		private Thread m_pThread;
		private string m_sStateFile;
		private bool m_bChanged;

		private ServerState m_pState = new ServerState();
		private ContentActs m_pContent;

		#endregion
		#region Public interface

		public WebServer()
		{
			new AccountActs(this).Register(m_dActs);
			new LeaderboardActs(this).Register(m_dActs);
			m_pContent = new ContentActs(this);
			m_pContent.Register(m_dActs);
		}

		/// <summary>
		/// "http://127.0.0.1:&lt;port&gt;/" while running, else null.
		/// </summary>
		public string BaseUrl { get; private set; }

		/// <summary>
		/// The URL to give the game as its server-list URL (it appends "." + version itself).
		/// </summary>
		public string ServerListUrl
		{
			get { return BaseUrl + SERVER_LIST_PATH; }
		}

		/// <summary>
		/// The server base URL listed in the server list; each act is appended to it.
		/// </summary>
		public string ApiUrl
		{
			get { return BaseUrl + API_PATH; }
		}

		public string DataFolder { get; private set; }

		/// <summary>
		/// Folder of the game's settings files served by RequestConfigFile (a "&lt;segment&gt;/" sub-folder
		/// overrides a file for that segment). None: every file answers NO_DATA.
		/// </summary>
		public string ConfigFolder { get; set; }

		/// <summary>
		/// The secret the client signs with (GameWebService.m_sSecret). Null: signatures are not checked.
		/// </summary>
		public string Secret { get; set; }

		public ServerState State
		{
			get { return m_pState; }
		}

		/// <summary>
		/// Starts listening on a free loopback port and returns the base URL. With a data folder the
		/// state is read from it and written back after every change.
		/// </summary>
		public string Start(string sDataFolder = null)
		{
			if (m_pListener != null)
			{
				return BaseUrl;
			}

			// Without a data folder the state of an earlier run of this instance is kept.
			DataFolder = sDataFolder;
			m_sStateFile = null;
			if (sDataFolder != null)
			{
				Directory.CreateDirectory(sDataFolder);
				m_sStateFile = Path.Combine(sDataFolder, "state.json");
				m_pState = ServerState.Load(m_sStateFile);
			}
			m_pContent.CreateDataFiles();

			for (int iAttempt = 0; m_pListener == null; iAttempt++)
			{
				string sUrl = "http://127.0.0.1:" + FreePort() + "/";
				HttpListener pListener = new HttpListener();
				pListener.Prefixes.Add(sUrl);
				try
				{
					pListener.Start();
					m_pListener = pListener;
					BaseUrl = sUrl;
				}
				catch (HttpListenerException)
				{
					pListener.Close();
					if (iAttempt >= 9)
					{
						throw;
					}
				}
			}

			m_pThread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
			m_pThread.Start();
			return BaseUrl;
		}

		public void Stop()
		{
			if (m_pListener == null)
			{
				return;
			}

			HttpListener pListener = m_pListener;
			m_pListener = null;
			pListener.Close();
			m_pThread.Join(2000);
			lock (m_pLock)
			{
				m_pState.Save(m_sStateFile);
			}
			BaseUrl = null;
		}

		#endregion
		#region Helpers for the acts

		/// <summary>
		/// Marks the state as changed: it is written to the data folder when the call ends.
		/// </summary>
		public void Changed()
		{
			m_bChanged = true;
		}

		/// <summary>
		/// The known player named by the call's "player_id" field, or null.
		/// </summary>
		public PlayerRecord FindPlayer(ServerRequest pRequest)
		{
			return m_pState.FindPlayer(pRequest.GetInt("player_id"));
		}

		#endregion
		#region Listening

		private static int FreePort()
		{
			TcpListener pProbe = new TcpListener(IPAddress.Loopback, 0);
			pProbe.Start();
			int iPort = ((IPEndPoint)pProbe.LocalEndpoint).Port;
			pProbe.Stop();
			return iPort;
		}

		private void Listen()
		{
			HttpListener pListener = m_pListener;
			while (pListener.IsListening)
			{
				HttpListenerContext pContext;
				try
				{
					pContext = pListener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Answer(pContext));
			}
		}

		private void Answer(HttpListenerContext pContext)
		{
			ServerReply pReply;
			try
			{
				pReply = Route(pContext.Request);
			}
			catch (Exception e)
			{
				pReply = ServerReply.Error(500, "SERVER_EXCEPTION " + e.Message);
			}

			try
			{
				pContext.Response.StatusCode = pReply.m_iStatus;
				pContext.Response.ContentType = pReply.m_sContentType;
				pContext.Response.ContentLength64 = pReply.m_vBody.Length;
				pContext.Response.OutputStream.Write(pReply.m_vBody, 0, pReply.m_vBody.Length);
				pContext.Response.Close();
			}
			catch (Exception)
			{
				// The client went away (timed out); nothing to answer.
			}
		}

		private ServerReply Route(HttpListenerRequest pRequest)
		{
			string sPath = pRequest.RawUrl;
			int iQuery = sPath.IndexOf('?');
			if (iQuery >= 0)
			{
				sPath = sPath.Substring(0, iQuery);
			}
			sPath = sPath.TrimStart('/');

			if (sPath.StartsWith(SERVER_LIST_PATH, StringComparison.Ordinal))
			{
				return ServerReply.Text("# game server stand-in\n" + ApiUrl + "\n");
			}
			if (sPath + "/" == API_PATH || sPath.StartsWith(API_PATH, StringComparison.Ordinal))
			{
				string sAct = sPath.Length > API_PATH.Length ? Uri.UnescapeDataString(sPath.Substring(API_PATH.Length)) : TEST_ACT;
				return Handle(new ServerRequest(sAct, pRequest));
			}
			return ServerReply.Error(404, "NOT_FOUND");
		}

		private ServerReply Handle(ServerRequest pRequest)
		{
			lock (m_pLock)
			{
				if (Secret != null && !pRequest.IsSignatureValid(Secret))
				{
					return ServerReply.Error(403, "INVALID_SIGNATURE");
				}

				ServerReply pReply;
				Func<ServerRequest, ServerReply> dAct;
				if (pRequest.m_sAct == TEST_ACT)
				{
					pReply = ServerReply.Result(pRequest, "OK");
				}
				else if (pRequest.m_sAct.StartsWith(CONFIG_FILE_ACT + "/", StringComparison.Ordinal))
				{
					pReply = m_pContent.ConfigFile(pRequest);
				}
				else if (m_dActs.TryGetValue(pRequest.m_sAct, out dAct))
				{
					pReply = dAct(pRequest);
				}
				else
				{
					pReply = ServerReply.Error(404, "UNKNOWN_ACT " + pRequest.m_sAct);
				}

				if (m_bChanged)
				{
					m_bChanged = false;
					m_pState.Save(m_sStateFile);
				}
				return pReply;
			}
		}

		#endregion
	}
}
