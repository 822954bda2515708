/*
 * Sends Facebook Graph API requests through an IFBImplementation and turns the JSON replies into
 * FBUserData, FBRequest and FBObject values for caller callbacks. Each public method stores the
 * caller's delegate in a field, then calls API with a path and a private completion handler. That
 * handler parses result and calls the stored delegate, or passes null, status 0 or false when
 * error is non-empty. Only one delegate is kept per request kind, so a second request of the same
 * kind started before the first reply arrives sends both replies to the newer callback. Friend and
 * invitable-friend replies add to one shared list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

using Solmevio.Types;
using Solmevio.JSON;
using Solmevio.Utils.Attributes;

namespace Solmevio.Social.Facebook
{
	public class RenrenorFacebookRequester 
	{
		//////
		// Fields
		//////
		
		// Facebook implementation
        private IFBImplementation m_pFBImpl;

		// Callback delegate for GetPlayerFB
		private Action<int, FBUserData>	m_delOnGetPlayerInfo;
		/// <summary>
		/// Set by both GetFriends and GetInvitableFriends, so whichever set it last receives the
		/// replies to both kinds of request.
		/// </summary>
		private Action<FBUserData[]>	m_delOnGetFriendsList;
		private Action					m_delOnPlayerLogout;
		private Action<FBRequest[]>		m_delOnGetAppRequests;
		private Action<FBRequest>		m_delOnGetRequestInfo;
		private Action<FBObject>		m_delOnGetObjectInfo;

		// FBFriends list
		private List<FBUserData> m_vFriendsListResult;

		/// <summary>
		/// Not reset after use, unlike the app-request, request-info and object-info delegates, so
		/// a later DeleteRequest with a null callback reports to the previous one.
		/// </summary>
		private Action<bool> m_delOnDeleteRequest;
        public RenrenorFacebookRequester(IFBImplementation pImpl)
        {
			m_vFriendsListResult = new List<FBUserData>();
            m_pFBImpl = pImpl;
        }
		
		~RenrenorFacebookRequester()
		{
			m_delOnGetAppRequests = null;
			m_delOnGetFriendsList = null;
			m_delOnGetPlayerInfo = null;
			m_delOnPlayerLogout = null;
		}
		
		public void Logout()
		{
			m_pFBImpl.Logout();
		}
		
		// Gets the players facebook name
		public void GetPlayerFacebookInfo(Action<int, FBUserData> delOnGetPlayer)
		{
			// Replaces any callback from an earlier call whose reply has not arrived yet.
			m_delOnGetPlayerInfo = delOnGetPlayer;

			// https://developers.facebook.com/docs/graph-api/reference/v2.2/user
			// /me/picture?height=128&width=128
			m_pFBImpl.API("/me?fields=id,name,picture.height(128).width(128)", RenrenorFBApiMethod.GET, OnGetPlayerInfo);
		}

		/// <summary>
		/// Expects a JSON object with id, name and picture.data.url. The callback gets 1 and the
		/// parsed user on success. It gets 0 and null when error is set or on any exception, such
		/// as KeyNotFoundException for a missing key or a null dictionary left by a failed cast
		/// being indexed.
		/// </summary>
		private void OnGetPlayerInfo(string result, string error)
		{
			try
			{
				if(string.IsNullOrEmpty(error))
				{
					Dictionary<string, object> dDict = MiniJSON.Deserialize(result) as Dictionary<string,object>;
					
					Dictionary<string, object> dPicture = dDict["picture"] as Dictionary<string,object>;
					Dictionary<string, object> dData = dPicture["data"] as Dictionary<string,object>;
					
					// Save userdata locally
					FBUserData mUserInfo = new FBUserData(dDict["id"].ToString(), dDict["name"].ToString(), dData["url"].ToString());
					
					if (m_delOnGetPlayerInfo != null)
					{
						m_delOnGetPlayerInfo(1, mUserInfo);
					}			
				}
				else
				{
					if (m_delOnGetPlayerInfo != null)
					{
						m_delOnGetPlayerInfo(0, null);
					}	
				}
			}
			catch (Exception e)
			{
				// Only the stack trace is logged, not the exception message.
				Debug.LogError("An exception has occurred while fetching info:" + e.StackTrace);

				if (m_delOnGetPlayerInfo != null)
				{
					m_delOnGetPlayerInfo(0, null);
				}
			}
		}
		
		public void GetFriends(Action<FBUserData[]> delOnGetFriends)
		{
			// Starts a fresh accumulated list, so a reply from an earlier request that arrives
			// later is appended to this one.
			m_vFriendsListResult.Clear();
			// A null argument keeps the previously stored callback instead of clearing it.
			if (delOnGetFriends != null)
			{
				m_delOnGetFriendsList = delOnGetFriends;
			}
		
			// Friends are nested under a friends field of /me, each with id, name and a 128-pixel
			// picture, which are the three keys ParseFbUserData requires.
			m_pFBImpl.API("/me?fields=friends.fields(id,name,picture.width(128).height(128))", RenrenorFBApiMethod.GET, OnGetFriendsCallback);
		}

		public void GetInvitableFriends(Action<FBUserData[]> delOnGetFriends)
		{
			m_vFriendsListResult.Clear();
			if (delOnGetFriends != null)
			{
				m_delOnGetFriendsList = delOnGetFriends;
			}
		
			// Invitable friends come back as a top-level data array, which is why a different
			// handler from GetFriends is used.
			m_pFBImpl.API("/me/invitable_friends/", RenrenorFBApiMethod.GET, OnGetInvitableFriendsCallBack);
		}
		
		/// <summary>
		/// Sends a page path through the same handler, so its entries are appended to the existing
		/// list instead of replacing it.
		/// </summary>
		private void GetFriendsNextPage(string sNext)
		{
			m_pFBImpl.API(sNext, RenrenorFBApiMethod.GET, OnGetFriendsCallback);
		}
		
        private void GetInvitableFriendsNextPage(string sNext)
        {
            m_pFBImpl.API(sNext, RenrenorFBApiMethod.GET, OnGetInvitableFriendsCallBack);
        }
		
        /// <summary>
        /// Results are appended to m_vFriendsListResult, which is cleared when a new friends or
        /// invitable-friends request starts. Each callback gets every friend gathered since then.
        /// </summary>
        private void OnGetInvitableFriendsCallBack(string result, string error) 
		{
			if (String.IsNullOrEmpty(error))
			{
				Dictionary<string, object> dResultDictionary = MiniJSON.Deserialize(result) as Dictionary<string, object>;
				
				// A reply without data still fires the callback with what has been gathered so
				// far, possibly an empty array.
				if (dResultDictionary.ContainsKey("data"))
				{
					List<object> dList = dResultDictionary["data"] as List<object>;

					if (dList != null)
					{
						foreach (object obj in dList)
						{
							// Entries missing picture, name or id come back as null and are
							// skipped, as are entries with an empty name.
							FBUserData mUserData = this.ParseFbUserData(obj as Dictionary<string, object>);

							if(mUserData == null)
							{
								continue;	
							}

							if(string.IsNullOrEmpty(mUserData.name))
							{
								continue;
							}

							m_vFriendsListResult.Add(mUserData);
						}
					}
				}

				if (m_delOnGetFriendsList != null)
				{		
					m_delOnGetFriendsList(m_vFriendsListResult.ToArray());
				}
			}
			else
			{
				// On error the callback gets null rather than the entries already accumulated.
				if (m_delOnGetFriendsList != null)
				{
					m_delOnGetFriendsList(null);
				}	
			}
        }
		
		private void OnGetFriendsCallback(string result, string error) 
		{
			List<FBUserData> vResultList = new List<FBUserData>();

			if (String.IsNullOrEmpty(error))
			{
				Dictionary<string, object> dResultDictionary = MiniJSON.Deserialize(result) as Dictionary<string, object>;

				// When the reply has no friends field, the callback still fires with the current
				// list, which may be empty.
				if (dResultDictionary.ContainsKey("friends"))
				{
					Dictionary<string, object> dFriendsDictionary = dResultDictionary["friends"] as Dictionary<string, object>;
					
					if (dFriendsDictionary != null && dFriendsDictionary.ContainsKey("data") && dFriendsDictionary["data"] != null)
					{
						List<object> dList = dFriendsDictionary["data"] as List<object>;

						if (dList != null)
						{
							foreach (object obj in dList)
							{
								FBUserData mUserData = new FBUserData();
								
								mUserData = this.ParseFbUserData(obj as Dictionary<string, object>);
								
								if (mUserData == null)
								{
									Debug.LogError("Invalid Request data from friend");
									continue;
								}

                                if (string.IsNullOrEmpty(mUserData.name))
                                {
                                    continue;
                                }

                                m_vFriendsListResult.Add(mUserData);
							
							}
						}
					}
				}

				if (m_delOnGetFriendsList != null)
				{		
					m_delOnGetFriendsList(m_vFriendsListResult.ToArray());
				}
			}
			else
			{
				if (m_delOnGetFriendsList != null)
				{
					m_delOnGetFriendsList(null);
				}	
			}
		}

        /// <summary>
        /// Returns null unless the dictionary has picture, name and id keys, and url stays unset
        /// when picture has no data dictionary. For example,
        /// {"id":"7","name":"Ann","picture":{"data":{"url":"u"}}} gives fbId 7, name Ann and url u.
        /// </summary>
        private FBUserData ParseFbUserData(Dictionary<string, object> pUserData)
        {
            if (pUserData != null && pUserData.ContainsKey("picture") && pUserData.ContainsKey("name") && pUserData.ContainsKey("id"))
            {
                FBUserData mFriendData = new FBUserData();

                mFriendData.name = pUserData["name"].ToString();
                mFriendData.fbId = pUserData["id"].ToString();
                
                Dictionary<string, object> dPicture = pUserData["picture"] as Dictionary<string, object>;

                Dictionary<string, object> dPictureData = dPicture["data"] as Dictionary<string, object>;

                if (dPictureData != null)
                {
                    mFriendData.url = dPictureData["url"].ToString();
                }

                return mFriendData;
            }

            return null;
        }

		public void DeleteRequest(string sRequestId, Action<bool> delOnDeleteRequest)
		{
			if (delOnDeleteRequest != null)
			{
				this.m_delOnDeleteRequest = delOnDeleteRequest;
			}
			
			// The request id becomes the path, so id 123 sends DELETE to /123.
			m_pFBImpl.API("/" + sRequestId, RenrenorFBApiMethod.DELETE, OnDeleteRequest);
		}
		
		/// <summary>
		/// Reports true only when error is empty, the reply parses as JSON and its success field is
		/// true. With no stored callback the reply is ignored.
		/// </summary>
		protected void OnDeleteRequest(string result, string error)
		{
			if(m_delOnDeleteRequest == null)
			{
				return;
			}
			
			if(string.IsNullOrEmpty(error))
			{
				JsonObjectHelper oJson = new JsonObjectHelper(result);
				
				if(oJson.IsInitialized())
				{
					if(oJson.GetBool("success"))
					{
						m_delOnDeleteRequest(true);
					}
					else
					{
						// Couldn't delete app connecting request
						m_delOnDeleteRequest(false);
						
					}
				}
				else
				{
					// json result wasn't valid
					m_delOnDeleteRequest(false);
				}
			}
			else
			{
				// Failed or canceled
				m_delOnDeleteRequest(false);
			}
		}

		public void GetAppRequests(Action<FBRequest[]> delOnGetRequests)
		{
			// A null argument keeps the earlier callback, but the handler clears it after each
			// reply. A call with null after a completed request therefore gets no callback and its
			// reply is ignored.
			if(delOnGetRequests != null)
			{
				this.m_delOnGetAppRequests = delOnGetRequests;
			}
			
			m_pFBImpl.API("/me/apprequests", RenrenorFBApiMethod.GET, OnGetAppRequests);
		}
		
		private void OnGetAppRequests(string result, string error)
		{
			if(m_delOnGetAppRequests == null)
			{
				return;
			}
			
			if(string.IsNullOrEmpty(error))
			{
				List<FBRequest> pResult = new List<FBRequest>();
					
				// then we create a json object
				JsonObjectHelper oJson = new JsonObjectHelper(result);
				
				// and then we convert the "data" field as an array List 
				ArrayList arrData = oJson.ToArray("data");
					
				// if we don't have data, or the request failed, we asume there are no invites
				if(arrData != null)
				{
					// The foreach casts each data element to Hashtable, throwing
					// InvalidCastException for any other element type.
					foreach(System.Collections.Hashtable hRequest in arrData)
					{
						FBRequest pRequest = new FBRequest();
						pRequest.FromHashtable(hRequest);
						
						pResult.Add(pRequest);
					}
				}
				
				// When ToArray gives null the callback gets an empty array, whereas an error
				// string gives null, so callers can tell no invites apart from a failed request.
				m_delOnGetAppRequests(pResult.ToArray());
			}
			else
			{
				m_delOnGetAppRequests(null);
			}
			
			// Reset delegate after use
			m_delOnGetAppRequests = null;
		}
		
		public void GetRequestInfo(string sRequestId, Action<FBRequest> delOnGetRequestInfo)
		{
			if(delOnGetRequestInfo != null)
			{
				this.m_delOnGetRequestInfo = delOnGetRequestInfo;
			}
			
			m_pFBImpl.API("/" + sRequestId, RenrenorFBApiMethod.GET, OnGetRequestInfo);
		}
		
		private void OnGetRequestInfo(string result, string error)
		{
			if(m_delOnGetRequestInfo == null)
			{
				return;
			}
			
			if(string.IsNullOrEmpty(error))
			{
				FBRequest pResult = new FBRequest();
				
				pResult.FromJson(result);

				m_delOnGetRequestInfo(pResult);
			}
			else
			{
				m_delOnGetRequestInfo(null);
			}
			
			// Reset delegate after use
			m_delOnGetRequestInfo = null;
		}
		
		public void GetObjectInfo(string sId, Action<FBObject> delOnGetObjectInfo)
		{
			if(delOnGetObjectInfo != null)
			{
				this.m_delOnGetObjectInfo = delOnGetObjectInfo;
			}
			
			// Passes the private overload GetObjectInfo(string, string) as the completion handler,
			// picked by its parameter list.
			m_pFBImpl.API("/" + sId, RenrenorFBApiMethod.GET, GetObjectInfo);
		}
				
		private void GetObjectInfo(string result, string error)
		{
			if(m_delOnGetObjectInfo == null)
			{
				return;
			}
			
			if(string.IsNullOrEmpty(error))
			{
				FBObject pResult = new FBObject();
				
				pResult.FromJson(result);
				m_delOnGetObjectInfo(pResult);
			}
			else
			{
				m_delOnGetObjectInfo(null);
			}
			
			// Reset delegate after use
			m_delOnGetObjectInfo = null;
		}
		
        /// <summary>
        /// Calls are removed at compile time unless DEBUG is defined.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void Log(string msg, bool printAll = false)
        {
            // Splitting happens only when printAll is set; otherwise even a long message goes to a
            // single Debug.Log call.
            if (msg.Length > 500 && printAll)
            { // Unity can only trace logs that are smaller than 500 chars

                // Prints 500-character slices until Substring throws on a shorter remainder, then
                // prints that remainder. For example, a 1200-character message logs 500, 500 and
                // then 200 characters.
                while (true) // loop thru it until we hit an exception
                {
                    try
                    {
                        string tmp = msg.Substring(0, 500);
                        Debug.Log(tmp);
                        msg = msg.Remove(0, 500);
                    }
                    catch (System.ArgumentOutOfRangeException)
                    {
                        string lastpart = msg.Substring(0, msg.Length); // print last fraction of msg
                        Debug.Log(lastpart);
                        break;
                    }
                }
            }
            else
            {
                Debug.Log(msg);
            }
        }
	}
}
