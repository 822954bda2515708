/*
 * Wraps Graph API and app-request calls made through the implementation object taken from the
 * owning RenrenorFacebook, and turns the raw result and error strings into FBRequest objects, id
 * arrays or success flags for caller callbacks. Each public call starts an asynchronous request
 * and routes the response to a handler that returns early when no callback was given and reports
 * failure with null, false or an "Error" string. GetRequestsOfType keeps the last fetched array in
 * m_vRequests and filters it through FilterRequests, so passing bForceReloadRequests as false
 * reuses that array only once a fetch has filled it.
 */
using System.Collections;
using System.Collections.Generic;
using Solmevio.Types;
using System;
using Solmevio.JSON;
using UnityEngine;

namespace Solmevio.Social.Facebook {

	/**
	 * A demi is object handling the requests created by the main FB object (RenrenorFacebook).
	 * A demi gets created inside of the main FB object constructor.
	 * The demi has a reference to the FB-SDK Unity/C# implementation ;-) and also a reference to the main RenrenorFacebook object.
	 */
	public class RenrenorFacebookRequestModule {

		/// <summary>
		/// Every request and app request of this module goes through this object.
		/// </summary>
		protected IFBImplementation m_pFBImpl;

		// reference to main object (the object that created the demi)
		protected RenrenorFacebook m_pRenrenorFacebook;

		/// <summary>
		/// Unfiltered array from the last fetch made by GetRequestsOfType; null before the first
		/// fetch completes and set back to null when a fetch fails, because OnGetAppRequests then
		/// passes null.
		/// </summary>
		protected FBRequest[] m_vRequests;
		private RenrenorFBRequestType m_eCurrentFilter;
		
		/**
		 * take the reference to the main FB object. OUR DEMI GETS CREATED BY THE CONSTRUCTOR OF THE MAIN OBJECT!
		 * YOU SHOULD ALWAYS SEE A CALL LIKE THIS IN THE CONSTRUCTOR: "m_pDemiScript = new (NAME OF YOUR DEMISCRIPT HERE) (this)"
		 * 
		 * In the Constructor we store the local IFBImplementation (== real FBSDK implemenation), pull it from the main RenrenorFB-object.
		 */
		public RenrenorFacebookRequestModule(RenrenorFacebook pRenrenorFacebook) {
			m_pRenrenorFacebook = pRenrenorFacebook;
			// The implementation is read once here, so this module keeps using the object returned
			// at construction.
			m_pFBImpl = pRenrenorFacebook.GetFBImplementation();
		}
		
		~RenrenorFacebookRequestModule(){
		}
		
		public void GetRequestInfo(string sRequestId, Action<FBRequest> delOnGetRequestInfo) {
			// The Graph path is "/" plus the request id, so an id of "123" queries "/123".
			m_pFBImpl.API("/" + sRequestId,
			              RenrenorFBApiMethod.GET,
			              (string result, string error) => {
							OnGetRequestInfo(result, error, delOnGetRequestInfo);
						  },
						  null);
		}
		
		private void OnGetRequestInfo(string result, string error, Action<FBRequest> delOnGetRequestInfo) {
			if(delOnGetRequestInfo == null) {
				return;
			}
			
			// Any non-empty error gives the callback null; otherwise the result JSON is parsed
			// into a new FBRequest.
			if(string.IsNullOrEmpty(error)) {
				FBRequest pRequest = new FBRequest();
				pRequest.FromJson(result);
				delOnGetRequestInfo(pRequest);
			} else {
				delOnGetRequestInfo(null);
			}
		}

		public void DeleteRequest(string sRequestIdToDelete, Action<string, bool> delOnDeleteRequest) {
			m_pFBImpl.API("/" + sRequestIdToDelete,
						  RenrenorFBApiMethod.DELETE,
						  (string result, string error) => {
							OnDeleteRequest(sRequestIdToDelete, result, error, delOnDeleteRequest);
						  },
						  null);
		}

		public void OnDeleteRequest(string sRequestIdToDelete, string result, string error, Action<string, bool> delOnDeleteRequest) {
			if(delOnDeleteRequest == null) {
				return;
			}

			// True is reported only when there is no error, the result parses and its "success"
			// field is true; every other path reports false with the same id.
			if(string.IsNullOrEmpty(error)) {
				JsonObjectHelper jsonResult = new JsonObjectHelper(result);

				if(jsonResult.IsInitialized()) {
					if(jsonResult.GetBool("success")) {
						delOnDeleteRequest(sRequestIdToDelete, true);
						
					} else {
						delOnDeleteRequest(sRequestIdToDelete, false);
						
					}
					
				} else {
					delOnDeleteRequest(sRequestIdToDelete, false);
					
				}

			} else {
				delOnDeleteRequest(sRequestIdToDelete, false);
				
			}
		}
		
		public void GetAppRequests(Action<FBRequest[]> delOnGetRequests) {
			m_pFBImpl.API("/me/apprequests",
						  RenrenorFBApiMethod.GET,
						  (string result, string error) => {
							OnGetAppRequests(delOnGetRequests, result, error);
						  },
						  null);
		}
		
		private void OnGetAppRequests(Action<FBRequest[]> delOnGetRequests, string result, string error) {
			if(delOnGetRequests == null) {
				return;
			}
			
			if(string.IsNullOrEmpty(error)) {
				List<FBRequest> vRequests = new List<FBRequest>();
				JsonObjectHelper jsonResult = new JsonObjectHelper(result);
				// A result without a "data" array yields an empty array rather than null, so
				// callers can tell "no requests" (empty) from a failed call (null).
				ArrayList vDataArr = jsonResult.ToArray("data");
			
				if(vDataArr != null) {
					// Each element of "data" is expected to be a Hashtable holding one request.
					foreach(Hashtable hashRequestData in vDataArr) {
						FBRequest pRequest = new FBRequest();
						pRequest.FromHashtable(hashRequestData);
						vRequests.Add(pRequest);
					}
				}
				
				delOnGetRequests(vRequests.ToArray());
				
			} else {
				delOnGetRequests(null);
			}
			
			delOnGetRequests = null;
		}

		public void SendRequest(string sMessage, string sObjectId, string[] vFacebookIds, Action<string, string[]> delOnSendObject = null) {
			// Sends with the Sent type name and no data string.
			m_pFBImpl.AppRequest(sMessage,
								 RenrenorFBRequestType.Sent.ToString(),
								 sObjectId,
								 vFacebookIds,
								 null,
								 string.Empty,
								 (result, error) => {
									OnAppRequestSent(result, error, delOnSendObject);
								 });
		}
		
		public void SendRequest(RenrenorFBRequestType eType, string sMessage, string sObjectId, string[] vFacebookIds, Action<string, string[]> delOnSendObject = null) {
			// eType and sObjectId are serialized with MiniJSON into the data argument of the app
			// request.
			Dictionary<string, string> dictParams = new Dictionary<string, string>();
			dictParams.Add("type", eType.ToString());
			dictParams.Add("object", sObjectId);

			m_pFBImpl.AppRequest(sMessage,
								 RenrenorFBRequestType.Sent.ToString(),
								 sObjectId,
								 vFacebookIds,
								 JSON.MiniJSON.Serialize(dictParams),
								 string.Empty,
								 (result, error) => {
									OnAppRequestSent(result, error, delOnSendObject);
								 });
		}

		public void SendRequest(RenrenorFBRequestType eType, string sMessage, string sObjectId, List<object> lFilters, Action<string, string[]> delOnSendObject = null) {
			Dictionary<string, string> dictParams = new Dictionary<string, string>();
			dictParams.Add("type", eType.ToString());
			dictParams.Add("object", sObjectId);

			// This overload passes lFilters instead of recipient ids and uses eType itself as the
			// action type.
			m_pFBImpl.AppRequest(sMessage,
								 eType.ToString(),
								 sObjectId,
								 lFilters,
								 null,
								 null,
								 JSON.MiniJSON.Serialize(dictParams),
								 string.Empty,
								 (result, error) => {
									OnAppRequestSent(result, error, delOnSendObject);
								 });
		}

		/// <summary>
		/// Returns null for null input; None keeps every request, giving a copy of the whole array,
		/// and any other type keeps only matches, so three requests with one of type eType give a
		/// one-element array.
		/// </summary>
		public FBRequest[] FilterRequests(FBRequest[] vRequests, RenrenorFBRequestType eType) {
			if(vRequests == null) {
				return null;
			}

			List<FBRequest> vFilteredRequests = new List<FBRequest>();

			foreach(FBRequest pRequest in vRequests) {
				if(eType == RenrenorFBRequestType.None || pRequest.GetRequestType() == eType) {
					vFilteredRequests.Add(pRequest);
				}
			}

			return vFilteredRequests.ToArray();
		}

		public void GetRequestsOfType(RenrenorFBRequestType eType, Action<FBRequest[]> delOnLoadRequests, bool bForceReloadRequests = true) {
			// The cached array is reused only when bForceReloadRequests is false and a fetch has
			// already filled it; the default true always fetches again.
			if(m_vRequests == null || bForceReloadRequests) {
				GetAppRequests((FBRequest[] vRequests) => {
								OnGetRequestsOfType(delOnLoadRequests, vRequests, eType);
							});

			} else {
				OnGetRequestsOfType(delOnLoadRequests, m_vRequests, eType);

			}
		}

		protected void OnGetRequestsOfType(Action<FBRequest[]> delOnLoadRequests, FBRequest[] vRequests, RenrenorFBRequestType eType) {
			// The unfiltered array is cached, so a later cached call can filter it by a different
			// type.
			m_vRequests = vRequests;

			delOnLoadRequests(FilterRequests(vRequests, eType));
		}

		protected void OnAppRequestSent(string result, string error, Action<string, string[]> delOnAppRequestSent) {
			if(delOnAppRequestSent == null) {
				return;
			}
			
			if(string.IsNullOrEmpty(error)) {
				JsonObjectHelper jsonResult = new JsonObjectHelper(result);
				
				if(jsonResult.IsInitialized()) {  
					// On success the callback gets the "request" id (null if absent) and the "to"
					// ids; an unparseable result gives two nulls.
					delOnAppRequestSent(jsonResult.GetString("request", null), jsonResult.ToStringArray("to"));
				} else {
					delOnAppRequestSent(null, null);
				}
				
			} else {
				// On error the id argument is the literal "Error" rather than null, so callers
				// must check for it as well.
				delOnAppRequestSent("Error", null);
			}
		
			delOnAppRequestSent = null;
		}

		private void OnGetAppRequests(FBRequest[] vRequests) {
			this.m_vRequests = vRequests;
		}
	}
}
