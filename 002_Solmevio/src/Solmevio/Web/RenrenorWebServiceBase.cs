using System.Collections;
using System.Collections.Generic;
using Solmevio.Crypto;
using Solmevio.Patterns;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;
using Solmevio.Utils.Collections;
using UnityEngine;
using System;
using System.Linq;
using Solmevio.JSON;

namespace Solmevio.Web
{
    /// <summary>
    /// Web service base class. Any game that needs to use the web server infrastructure needs to inherit from this class.
    /// </summary>
    public class RenrenorWebServiceBase: SingletonComponent<RenrenorWebServiceBase>, IRenrenorAsynchronousWebServer
    {
        protected RenrenorWebServerConfig m_pConfig;
        protected RenrenorServerConfig m_pSelectedServer;
        private bool m_bReady = false;
        protected bool m_bRequestDumpEnabled = false;
        protected IStringCompressionUtility m_pCompressionUtility = null;

        /// <summary>
        /// The cache manager, in charge of caching responses.
        /// </summary>
        protected RenrenorCachedSignedTypeManager<RenrenorWebRequestResponse> m_CacheManager = new RenrenorCachedSignedTypeManager<RenrenorWebRequestResponse>();

        /// <summary>
        /// List of actions that will be monitored by the scalability system.
        /// </summary>
        protected List<string> m_lMonitoredActions = new List<string>();

        /// <summary>
        /// The non critical actions. Client and Server will give lower priority to processing this actions, fire and forget kind of actions.
        /// </summary>
        protected List<string> m_lNonCriticalActions = new List<string>();

        /// <summary>
        /// The list of servers available.
        /// </summary>
        protected List< RenrenorServerConfig> m_lServers = new List<RenrenorServerConfig>();

        /// <summary>
        /// A table of key->value of callbacks.
        /// </summary>
        protected Dictionary<string, RenrenorWebRequestCallback> m_lCallbacks = new Dictionary<string, RenrenorWebRequestCallback>();
      
        public RenrenorWebServiceBase()
        {
        }
        
        #region web server interface implementation

        public List<RenrenorServerConfig> Servers
        {
            get { return m_lServers;}
        }
       
        public RenrenorServerConfig Server
        {
            get { return m_pSelectedServer;}
        }

        public RenrenorCachedSignedTypeManager<RenrenorWebRequestResponse> CacheManager
        {
            get { return m_CacheManager; }
        }

        public List<string> MonitoredActions
        {
            get { return m_lMonitoredActions; }
        }

        public List<string> NonCriticalActions
        {
            get { return m_lNonCriticalActions; }
        }

        public Dictionary<string, RenrenorWebRequestCallback> Callbacks
        {
            get { return m_lCallbacks; }
            set { m_lCallbacks = value; }
        }

        public void SetRequestDumpEnabledStatus(bool bEnable)
        {
            m_bRequestDumpEnabled = bEnable;
        }
        
        public void SetCompressionUtility(IStringCompressionUtility pUtility)
        {
            m_pCompressionUtility = pUtility;
        }
        
        public IStringCompressionUtility GetCompressionUtility()
        {
            if (m_pCompressionUtility == null)
            {
                throw new Exception("DEFAULT COMPRESSION UTILITY NOT SET");
            }

            return m_pCompressionUtility;
        }
        
        #endregion
        #region MonoBehaviour methods

        /// <summary>
        /// Base setup runs first so the singleton is registered before the selected server is
        /// cleared; the service stays not ready until a test call or SetOnline.
        /// </summary>
        protected override void Awake() 
        {
       	   base.Awake();

            m_pSelectedServer.Reset();
        }

        private void Start()
        {
            Log("Start", 4);
        }

        #endregion
        #region Utility methods

        /// <summary>
        /// Shows the loading screen, game specific code.
        /// </summary>
        protected virtual void ShowLoadingScreen() 
        {
        }
        
        /// <summary>
        /// Closes the loading screen, game specific code.
        /// </summary>
        protected virtual void CloseLoadingScreen() 
        {
        }
        
        /// <summary>
        /// Generates the signature for a signed request.
        /// </summary>
        /// <param name="pRequest">Web request on which to generate the signature.</param>
        protected virtual void GenerateSignature(RenrenorWebRequest pRequest)
        {
			string sig = string.Empty;
			// The signature covers the action name followed by the raw request body, so changing
			// either order or content changes the signature.
			string tmp = pRequest.RequestData.sAct + pRequest.RequestRaw;
			
			// Only "md5" produces a signature; any other method leaves it empty, and the empty
			// value is still set on the request and sent as the "sig" header.
			if( m_pConfig.sSignMethod == "md5" )
			{
				sig = RenrenorCryptoUtility.ToMD5(tmp, m_pConfig.sSecret);
			}

            // The signature is stored on the request data as well as in the header because the
            // response cache is keyed by action plus signature.
            pRequest.SetSignature(sig);
            pRequest.AddHeader("sig", sig);
        }

        /// <summary>
        /// Generates the signature.
        /// </summary>
        /// <param name="sJson">The json from which to generate the signature.</param>
        protected virtual string GenerateSignature(string sJson)
        {
            string sig = string.Empty;
            string tmp = sJson;
            
            // Same rule as the request overload: an unknown sign method returns an empty string
            // rather than failing.
            if( m_pConfig.sSignMethod == "md5" )
            {
                sig = RenrenorCryptoUtility.ToMD5(tmp, m_pConfig.sSecret);
            }
            
            return sig;
        }
        #endregion
        #region callback methods

        /// <summary>
        /// Triggered when a web request fails.
        /// </summary>
        /// <param name="pRequest">Request that experienced the error.</param>
        protected virtual void OnRequestError(RenrenorWebRequest pRequest)
        {
            Log("OnRequestError [" + pRequest.RequestData.sAct + "]: " + pRequest.ToString() + ". Error: " + pRequest.RequestResponse.sResponse, 2, true);
            
            RenrenorWebRequestResponse pResponse = pRequest.RequestResponse;
            
            if (pRequest.RequestData.bCloseLoadScreen && pRequest.ShowingLoading)
            {
                CloseLoadingScreen();
            }

            // A retry rebuilds the request against whichever server is selected at this moment,
            // then waits on it again; the caller's callbacks fire only once retries are exhausted.
            if (pRequest.CanAutoRetry())
            {
                Log("auto retry");
                
				// PrepareToRetry runs before CreateRequest so the new request is built from the
				// reset state.
				pRequest.PrepareToRetry();
                pRequest.CreateRequest(m_pSelectedServer);

                TriggerCallback(RenrenorWSStandardCallback.OnRetry.ToString(), pRequest);

                StartCoroutine(WaitRequestResponse(pRequest));               
            }
            else
            {
                // The finish callback and the request callbacks run only on the final failure,
                // never on an intermediate retry.
                TriggerCallback(RenrenorWSStandardCallback.OnRequestFinish.ToString(), pRequest);
                pRequest.Callback();
            }
        }

        /// <summary>
        /// Triggers when the web request receives a response (without errors).
        /// </summary>
        /// <param name="pRequest">Request that got a response.</param>
        protected virtual void OnRequestResponseReceived(RenrenorWebRequest pRequest)
        {
            RenrenorWebRequestResponse pResponse = pRequest.RequestResponse;
            WWW pWww = pRequest.WWW;
            
            // The body is copied only when the transfer has no error; an expired request keeps the
            // "EXPIRED" text set in ProcessRequest.
            if( pWww.error == null )
            {
                pResponse.sResponse = pWww.text;
            }
            
            pRequest.RequestResponse = pResponse;
        }

        /// <summary>
        /// Callback triggered when test server call is completed.
        /// </summary>
        /// <param name="pRequest">The #test request data.</param>
        /// <param name="pResponse">Server response data to the #test request.</param>
        protected void OnTestServerDone( RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse )
        {
            // A failed test leaves the service not ready and skips the OnTestServer callback;
            // callbacks passed to the test call still run through the request itself.
            if( !pResponse.Passed() )
            {
                m_bReady = false;
                return;
            }

            m_bReady = true;

            TriggerCallback(RenrenorWSStandardCallback.OnTestServer.ToString(), pRequest, pResponse);
        }

        /// <summary>
        /// Compresses the request, using the Compression utility set and/or the default compression utility, depending on this implementation configuration.
        /// </summary>
        /// <param name="pRequest">The request that will be compressed.</param>
        protected virtual void CompressTheRequest(RenrenorWebRequest pRequest)
        {
            // Counts the values that were compressed; the count is sent in the "b" header, so 0
            // means none of the form values were compressed.
            int iCounter = 0;

            Dictionary<string, string> auxDict = new Dictionary<string, string>();
            
            foreach (KeyValuePair<string, string> kvp in pRequest.FormData)
            {
                string sVal = kvp.Value;
                string sKey = kvp.Key;
                
                // only compress those strings larger than the max length defined in the server configuration.
                if( sVal.Length > m_pConfig.fDefaultMinSizeCompression )
                {
                    sVal = GetCompressionUtility().Compress(sVal);
                    auxDict.Add(sKey, sVal);
                    iCounter++;
                }
            }
            
            // Replacements are applied in a second pass because changing FormData while
            // enumerating it would throw.
            foreach (KeyValuePair<string, string> kvp in auxDict)
            {
                string sVal = kvp.Value;
                string sKey = kvp.Key;
                pRequest.FormData[sKey] = sVal;
            }
            
            pRequest.AddHeader("b", iCounter.ToString());
        }
        
        /// <summary>
        /// Parses the response and checks if we have to uncompress it (configuration/compression header tags).
        /// </summary>
        /// <returns>The response.</returns>
        /// <param name="www">WWW unity object.</param>
        protected virtual string ParseResponse(WWW www) 
        {
            string error = string.Empty;
            
            if (www.error == null) 
            {
                string s = www.text;

                // GetCompressionUtility throws when no utility has been set, so a successful
                // response needs one even if request compression is off.
                if( GetCompressionUtility().IsCompressed(s) )
                {
                    s = GetCompressionUtility().UnCompress(s);
                }
            }
            else 
            {
                error = www.error;
            }
            
            return error;
        }

        /// <summary>
        /// Triggers the specified action callbacks, if found.
        /// </summary>
        /// <param name="sCallbackName">Callback name.</param>
        /// <param name="pRequestData">The Server request data.</param>
        /// <param name="pResponse">Response from the server.</param>
        protected void TriggerCallback( string sCallbackName, RenrenorWebRequestData pRequestData, RenrenorWebRequestResponse pResponse)
        {
            if( Callbacks.ContainsKey(sCallbackName) )
            {
                RenrenorWebRequestCallback pCallback = Callbacks[sCallbackName];
                
                if( pCallback != null )
                {
                    // Called through the dictionary again rather than through pCallback; both
                    // refer to the same entry.
                    Callbacks[sCallbackName](pRequestData, pResponse);
                }
            }
        } 
        
        /// <summary>
        /// Triggers the actions callbacks, if found.
        /// </summary>
        /// <param name="sCallbackName">Callback name.</param>
        /// <param name="pRequest">Web request.</param>
        protected void TriggerCallback( string sCallbackName, RenrenorWebRequest pRequest)
        {
            TriggerCallback(sCallbackName, pRequest.RequestData, pRequest.RequestResponse);
        }

        /// <summary>
        /// Callback method triggered when the response from the server is completed and done.
        /// </summary>
        /// <param name="pRequest">The web request for which the response is completed and done.</param>
        protected void OnRequestResponseDone(RenrenorWebRequest pRequest)
        {
			// Every successful response, including cache replays, is stored under action plus
			// signature, which refreshes the cache entry each time.
			m_CacheManager.CacheIt(pRequest.RequestData.sAct, pRequest.RequestData.sSignature, pRequest.RequestResponse);

            TriggerCallback(RenrenorWSStandardCallback.OnRequestFinish.ToString(), pRequest);
            pRequest.Callback();
            
            // The loading screen closes after the callbacks run, and only if this request actually
            // opened it.
            if ( pRequest.RequestData.bCloseLoadScreen && pRequest.ShowingLoading)
            {
                CloseLoadingScreen();
            }
        }

        #endregion

        #region Coroutines

        /// <summary>
        /// Coroutine in charge of showing the loading screen to the player.
        /// </summary>
        /// <param name="pRequest">Web request.</param>
        /// <remarks>Needed because we cannot start a coroutine if we are in the middle of a update cycle, or if a coroutine is being stopped at the run.</remarks>
        private IEnumerator MayShowLoading(RenrenorWebRequest pRequest)
        {
            while(true)
            {
                // Stops polling once the response completes, so fast responses never show the
                // loading screen.
                if( pRequest.RequestResponse.Completed() )
                {
                    break;
                }
                
                // Shows the screen at most once per request; the loop ends after the first time it
                // is shown.
                if (pRequest.MayShowLoading(0.1f))
                {
                    pRequest.ShowingLoading = true;
                    ShowLoadingScreen();
                    break;
                }
                
                yield return new WaitForSecondsRealTime(0.1f);
            }
        }

        /// <summary>
        /// Finish the process of a web request.
        /// </summary>
        /// <param name="pRequest">The web request.</param>
        /// <param name="sResponseData">The response data from the server.</param>
        protected virtual void ProcessRequest(RenrenorWebRequest pRequest,string sResponseData)
        {
            WWW pWWW = pRequest.WWW;
            RenrenorWebRequestResponse pResponse = pRequest.RequestResponse;
            pResponse.sResponse = sResponseData;
            // Completed is added for every outcome, including errors and expiry, so Completed() on
            // its own does not mean success.
            pResponse.ResultCode = EnumerationExtensions.Add(pResponse.ResultCode, RenrenorWebRequestResponseCode.Completed);

            // Transport errors are checked only when the request has not expired, so a timeout
            // always reports "EXPIRED" instead of the WWW error.
            if(!pRequest.Expired && pWWW.error != null )
            {
                pResponse.ResultCode = EnumerationExtensions.Add(pResponse.ResultCode, RenrenorWebRequestResponseCode.Error);
                pResponse.sResponse = pWWW.error;
            }

            else if (pRequest.Expired)
            {
                pResponse.ResultCode = EnumerationExtensions.Add(pResponse.ResultCode, RenrenorWebRequestResponseCode.Error);
                pResponse.sResponse = "EXPIRED";                
            }
            else if (sResponseData.StartsWith("[ERROR]"))
            {
                pResponse.ResultCode = EnumerationExtensions.Add(pResponse.ResultCode, RenrenorWebRequestResponseCode.Error);
                pResponse.ResultCode = EnumerationExtensions.Add(pResponse.ResultCode, RenrenorWebRequestResponseCode.FatalError);
                pResponse.sResponse = sResponseData;
            }

            else
            {
                pResponse.ResultCode = EnumerationExtensions.Add(pResponse.ResultCode, RenrenorWebRequestResponseCode.Passed);
            }
            
            pRequest.RequestResponse = pResponse;

            // Errors go to the retry path; successes read the body, are cached, and then finish.
            if( pResponse.IsError() )
            {
                OnRequestError(pRequest);
            }
            else
            {
                OnRequestResponseReceived(pRequest);
                OnRequestResponseDone(pRequest);
            }

			if( m_bRequestDumpEnabled )
			{
				pRequest.Dump();
			}
        }

        /// <summary>
        /// Checks if the request has timeout. Would call ProcessRequest in that case, with error and expired on the response.
        /// </summary>
        /// <returns>Coroutine routine.</returns>
        /// <param name="pRequest">The web request.</param>
        /// <param name="pRoutine">The Unity coroutine routine.</param>
        private IEnumerator HandleTimeout(RenrenorWebRequest pRequest, IEnumerator pRoutine)
        {
            float fElapsedTime = 0f;

            while(true)
            {
                // Counts whole seconds before each wait, so with fTimeOut 3 the request expires
                // after about 3 seconds of real time, checked once per second.
                fElapsedTime++;

                yield return new WaitForSecondsRealTime(1f);

                if(fElapsedTime > pRequest.RequestData.fTimeOut)
                {
                    // Stops the wait routine so it cannot process the same request a second time
                    // after the timeout.
                    StopCoroutine(pRoutine);
                    
                    pRequest.Expired = true;
                    
                    // send a wrong response to remove the http request WWW.
                    ProcessRequest(pRequest, "EXPIRED");

					Debug.LogError("expired");
                    yield break;
                }
            }
        }

        /// <summary>
        /// Waits for a response from the server, and if needed shows a loading screen. This method also checks if a web request has a time out and would handle it if that's the case.
        /// </summary>
        /// <returns>Coroutine routine</returns>
        /// <param name="pRequest">The request to track.</param>
        private IEnumerator WaitRequestResponse(RenrenorWebRequest pRequest)
        {
			if( m_bRequestDumpEnabled )
			{
				pRequest.Dump();
			}
			
			IEnumerator pTimeOutHandler = null;

            // A timeout watcher starts only when a positive timeout is set and the routine is
            // registered; retries start WaitRequestResponse without registering it, so retries get
            // no timeout.
            if(pRequest.RequestData.fTimeOut > 0 && pRequest.GetRequestRoutine() != null)
            {
                pTimeOutHandler = HandleTimeout(pRequest, pRequest.GetRequestRoutine());
                StartCoroutine(pTimeOutHandler);
            }

            WWW pWWW = pRequest.WWW;
            
            if (pRequest.RequestData.bShowLoadScreen)
            {
                StartCoroutine(MayShowLoading(pRequest));
            }
			
            yield return pWWW;
            
            // The watcher is stopped once the response arrives so it cannot mark a finished
            // request as expired.
            if(pTimeOutHandler != null)
            {
                StopCoroutine(pTimeOutHandler);
            }

            string sResponseData = ParseResponse(pWWW);
            ProcessRequest(pRequest, sResponseData);
		}
        
        /// <summary>
        /// Fakes a web request process by returning the cached response immediatly, and calling OnRequestResponseDone.
        /// </summary>
        /// <returns>Coroutine routine</returns>
        /// <param name="pRequest">Fake web request.</param>
        private IEnumerator SimulateRequest(RenrenorWebRequest pRequest)
        {
            // Delays the cached reply by 0.1 s so callbacks never run inside CallWebServer, before
            // the caller has the returned request.
            yield return new WaitForSecondsRealTime(0.1f);
            
            Log("SimulateRequest:" + pRequest.RequestData.sAct+ " sig: " + pRequest.RequestData.sSignature + " " + pRequest.RequestRaw);
            
            OnRequestResponseDone(pRequest);
        }
        #endregion
        #region IRenrenorAsynchronousWebServer methods

        /// <summary>
        /// Performs a web request operation. This method would check for cache, compression and server status.
        /// </summary>
        /// <param name='pData'>The web request data to use.</param>
		/// <param name='pCallbacks'>List of callbacks (as parameters) to call when the response is completed and done.</param>
        /// <returns>The web request object, as used for by the server.</returns>
        public virtual RenrenorWebRequest CallWebServer(RenrenorWebRequestData pData, params RenrenorWebRequestCallback[] pCallbacks)
        {
            // Only the "#test" action may run before the server has been tested or set online;
            // anything else throws.
            if (!IsReady() && pData.sAct != "#test")
            {
                throw new ServerNotTestedException();
            }
            
            RenrenorWebRequest pRequest = new RenrenorWebRequest(pData, pCallbacks);
            // Default parameters are added before signing and compressing, so they are part of the
            // signed and compressed data.
            pRequest.AddParameters(m_pConfig.lDefaultParams);

            if ( m_pConfig.bSignedRequestEnabled )
            {
                GenerateSignature(pRequest);
            }
            
            if( m_pConfig.bCompressionEnabled )
            {
                CompressTheRequest(pRequest);
            }
            
            // check if we need to clear the cache for any action, and clear it.
            m_CacheManager.CheckClearCacheTriggers(pRequest.RequestData.sAct);
            
            // check if a previous call cached has been done with the same data and it is valid, no need to call the server.
            RenrenorWebRequestResponse pCachedResponse;
            
            bool bHasCachedResponse = m_CacheManager.TryGetValue( pRequest.RequestData.sAct, pRequest.RequestData.sSignature, out pCachedResponse );
            if( bHasCachedResponse )
            {
                // A cached response counts as expired after the limit of 10 passed to IsExpired;
                // an expired hit clears the whole cache for that action, not only this signature.
                if( !pCachedResponse.IsExpired( 10 ) )
                {
                    pRequest.RequestResponse =  pCachedResponse;
                    StartCoroutine(SimulateRequest(pRequest));
                    return pRequest;
                }
                else
                {
                    // if the cache hit, but expired, we clear the action cache.
                    m_CacheManager.ClearCache(pRequest.RequestData.sAct);
                }
            }

            // Real requests go to the selected server; cached replies never reach the network.
            pRequest.CreateRequest(Server);

            IEnumerator routine = WaitRequestResponse(pRequest);
            // The routine is registered before it starts so the timeout watcher can stop it.
            pRequest.SetRequestRoutine(routine);
            
            StartCoroutine(routine);
            
			return pRequest;
        }

        /// <summary>
        /// Stops waiting for every pending request (and everything else this service runs); their
        /// callbacks never fire.
        /// </summary>
        public void StopAllRequests()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Not called: the service keeps no list of its requests to stop one action's.
        /// </summary>
        public void StopRequest(string sAct)
        {
            throw new NotSupportedException();
        }

        public void ClearServers()
        {
            Servers.Clear();
            m_pSelectedServer.Reset();
        }

        public void AddServer(RenrenorServerConfig pServer)
        {
            if( !Servers.Contains(pServer))
            {
                Servers.Add(pServer);
            }
        }

        public void Init( RenrenorWebServerConfig pConfig)
        {
            m_pConfig = pConfig;
        }

        public void OnRequestResponse(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse)
        {
            m_bReady = true;
            
            // Always falls back to the first server, whatever the response contains.
            m_pSelectedServer = Servers[0];
        }

        public void RefreshServer(bool bReset = false)
        {
            if (bReset)
            {
                m_pSelectedServer.Reset();
            }

            // With no current selection, the first server is picked.
            if (m_pSelectedServer.IsNull() && Servers.Count > 0)
            {
                m_pSelectedServer = Servers[0];
            }
            else
            {
                int iFoundServer = -1;
                
                // Picks the first server that is not the current one.
                for (int i = 0; i < Servers.Count; ++i)
                {
                    if (m_pSelectedServer == Servers[i])
                    {
                        continue;
                    }
                    
                    iFoundServer = i;
                    break;
                }

                // A match at index 0 is treated as not found and clears the selection, so with the
                // first server selected and a second one available the selection becomes empty.
                if (iFoundServer > 0)
                {
                    m_pSelectedServer = Servers[iFoundServer];
                }
                else
                {
                    m_pSelectedServer.Reset();
                }
            }
        }


        public bool TestServer(RenrenorWebRequestCallback pCallback = null)
		{
			m_bReady = false;

            RefreshServer(true);
            
            if( !m_pSelectedServer.IsNull() )
            {
				// The test call has a timeout of 3 seconds; both the ready handler and the
				// optional caller callback run when it finishes.
				CallWebServer(new RenrenorWebRequestData("#test", null, false, false, false, 1, true, true, 3.0f),
					new RenrenorWebRequestCallback(OnTestServerDone), pCallback );

				return true;
			}
			else
			{
                // With no server available, listeners still get an OnTestServer callback carrying
                // a NotPassed result.
                RenrenorWebRequestResponse pResponse = new RenrenorWebRequestResponse("test", "false", RenrenorWebRequestResponseCode.NotPassed);
                TriggerCallback(RenrenorWSStandardCallback.OnTestServer.ToString(), new RenrenorWebRequestData(), pResponse);
                return false;
			}
		}

		public void SetCallbacks( string sCallbackName, RenrenorWebRequestCallback pCallback )
		{
			// The first registration of a name wins; later calls with the same name are ignored.
			if( !Callbacks.ContainsKey(sCallbackName) )
			{
				Callbacks.Add(sCallbackName, pCallback);
			}
		}

		public bool IsReady()
		{
			return m_bReady;
		}
		
		public void SetOffline()
		{
            if (Servers.Count > 0)
            {
                m_pSelectedServer = Servers[0];
            }
            else
            {
                m_pSelectedServer.Reset();
            }

			m_bReady = false;
		}

        public void SetOnline()
        {
            m_bReady = true;
        }

		public void Log(string msg, int level = 4, bool bError = false )
		{
			// Only error messages are written; the level is ignored.
			if(bError)
			{
                Debug.LogError("[WS] " + msg);
			}
		}

        public virtual void CreateNewAsyncStoreOrder(int game_id, int price, string currency_code, string description, string order_data, string product_identifier, System.Action<int, string, string, JsonObjectHelper> pCallback)
        { }

        #endregion
    }
}
