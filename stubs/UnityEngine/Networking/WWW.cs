// Stand-in for the Unity engine: UnityEngine.WWW, a real HTTP request (one shared HttpClient) or a file
// read for file:// URLs, running in the background while the game polls isDone or yields the WWW.
// A request with post data is a POST, else a GET. error is null on success, "<code> <reason>" for an HTTP
// status of 400 or more (the body is still in text/bytes), or a message when no answer came.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_pClient = new HttpClient(new SocketsHttpHandler { AutomaticDecompression = DecompressionMethods.All });
		// Requests not answered yet (EngineHost.PendingWebRequests).
		internal static int s_iPending;

		private readonly CancellationTokenSource m_pCancel = new CancellationTokenSource();
		private volatile bool m_bDone;
		private byte[] m_pBytes = new byte[0];
		private string m_sError;
		private string m_sCharset;
		private string m_sText;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Dictionary<string, string> pHeaders = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
			Interlocked.Increment(ref s_iPending);
			Task.Run(() => Run(url, postData, pHeaders));
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return m_bDone; }
		}

		public override bool keepWaiting
		{
			get { return !m_bDone; }
		}

		public string error
		{
			get { return m_bDone ? m_sError : null; }
		}

		public byte[] bytes
		{
			get { return m_bDone ? m_pBytes : new byte[0]; }
		}

		// The body decoded with the charset the server named, else UTF-8 (a byte order mark is dropped).
		public string text
		{
			get
			{
				if (!m_bDone)
					return string.Empty;
				if (m_sText == null)
				{
					Encoding pEncoding = Encoding.UTF8;
					try
					{
						if (!string.IsNullOrEmpty(m_sCharset))
							pEncoding = Encoding.GetEncoding(m_sCharset.Trim('"'));
					}
					catch (ArgumentException)
					{
					}
					m_sText = pEncoding.GetString(m_pBytes).TrimStart('\uFEFF');
				}
				return m_sText;
			}
		}

		// A new texture on every read, as in Unity; its size comes from the image header.
		public Texture2D texture
		{
			get
			{
				Texture2D pTexture = new Texture2D(2, 2);
				pTexture.LoadImage(bytes);
				return pTexture;
			}
		}

		public void Dispose()
		{
			m_pCancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return HttpUtility.UrlEncode(s, Encoding.UTF8);
		}

		private async Task Run(string sUrl, byte[] pPostData, Dictionary<string, string> pHeaders)
		{
			try
			{
				Uri pUri;
				if (!Uri.TryCreate(sUrl, UriKind.Absolute, out pUri))
					m_sError = "Malformed URL";
				else if (pUri.IsFile)
					await ReadFile(pUri.LocalPath);
				else if (!pUri.IsLoopback)
					// This machine has no network beyond itself: other hosts are not asked.
					m_sError = "Cannot resolve destination host";
				else
					await Send(pUri, pPostData, pHeaders);
			}
			catch (HttpRequestException e)
			{
				SocketException pSocket = e.InnerException as SocketException;
				if (pSocket != null && pSocket.SocketErrorCode == SocketError.HostNotFound)
					m_sError = "Cannot resolve destination host";
				else if (pSocket != null)
					m_sError = "Cannot connect to destination host";
				else
					m_sError = e.Message;
			}
			catch (OperationCanceledException)
			{
				m_sError = m_pCancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
			}
			catch (Exception e)
			{
				m_sError = e.Message;
			}
			finally
			{
				m_bDone = true;
				Interlocked.Decrement(ref s_iPending);
			}
		}

		private async Task ReadFile(string sPath)
		{
			if (File.Exists(sPath))
				m_pBytes = await File.ReadAllBytesAsync(sPath, m_pCancel.Token);
			else
				m_sError = "Couldn't open file " + sPath;
		}

		private async Task Send(Uri pUri, byte[] pPostData, Dictionary<string, string> pHeaders)
		{
			using (HttpRequestMessage pRequest = new HttpRequestMessage(pPostData != null ? HttpMethod.Post : HttpMethod.Get, pUri))
			{
				if (pPostData != null)
				{
					pRequest.Content = new ByteArrayContent(pPostData);
					pRequest.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				foreach (KeyValuePair<string, string> pHeader in pHeaders)
				{
					if (pRequest.Content != null && pHeader.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						pRequest.Content.Headers.Remove(pHeader.Key);
						pRequest.Content.Headers.TryAddWithoutValidation(pHeader.Key, pHeader.Value);
					}
					else if (!pHeader.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
						pRequest.Headers.TryAddWithoutValidation(pHeader.Key, pHeader.Value);
				}

				using (HttpResponseMessage pResponse = await s_pClient.SendAsync(pRequest, m_pCancel.Token))
				{
					m_pBytes = await pResponse.Content.ReadAsByteArrayAsync(m_pCancel.Token);
					m_sCharset = pResponse.Content.Headers.ContentType != null ? pResponse.Content.Headers.ContentType.CharSet : null;

					if ((int)pResponse.StatusCode >= 400)
						m_sError = (int)pResponse.StatusCode + " " + pResponse.ReasonPhrase;
				}
			}
		}
	}
}
