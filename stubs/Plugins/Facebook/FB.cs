// Stand-in for the Facebook SDK for Unity: Facebook.Unity.FB and FB.Mobile, the calls the game makes.
// Nothing is drawn and nothing goes over the network: the SDK works on the stand-in's local account
// (FacebookLocalAccount, a plain settings file) and its Graph (FacebookLocalGraph). Init loads the account
// and restores a log-in that was not logged out, so a first run starts signed out. The stand-in's user
// accepts every dialog: a log-in succeeds for the local account and grants the permissions asked for; an app
// request goes to every friend its recipients or filters allow; a shared link and an app invite are posted.
// Answers come on a later frame (PluginCallbackRunner), as the SDK's do; calls before FB.Init throw, as the
// SDK's do.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Web;
using PluginStandIns;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		private const float ANSWER_SECONDS = 0.25f;
		private const int TOKEN_DAYS = 60;

		private static FacebookLocalAccount s_pAccount;
		private static AccessToken s_pToken;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return s_pToken != null; }
		}

		// No dialog is drawn, so the game is never hidden and onHideUnity is never called.
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			if (IsInitialized)
				Debug.LogWarning("FB.Init() has already been called. You only need to call this once and only once.");

			PluginCallbackRunner.After(0f, () =>
			{
				s_pAccount = FacebookLocalAccount.Load();
				s_pToken = string.IsNullOrEmpty(s_pAccount.Session) ? null : new AccessToken(s_pAccount.Session, s_pAccount.Player.Id);
				IsInitialized = true;
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		public static void ActivateApp()
		{
			RequireInit();
			Debug.Log("Facebook: app activated");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, true, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, false, callback);
		}

		public static void LogOut()
		{
			RequireInit();
			s_pToken = null;
			s_pAccount.Session = null;
			s_pAccount.Permissions.Clear();
			s_pAccount.Save();
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			RequireInit();
			Answer(callback, () => Graph(query, method, formData));
		}

		// Only a url-encoded form's fields reach the Graph; a multipart form's are not read.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
		{
			RequireInit();
			Dictionary<string, string> dForm = new Dictionary<string, string>();
			if (formData != null && formData.headers["Content-Type"] == "application/x-www-form-urlencoded")
			{
				NameValueCollection pFields = HttpUtility.ParseQueryString(Encoding.ASCII.GetString(formData.data));
				foreach (string sKey in pFields.AllKeys)
					dForm[sKey] = pFields[sKey];
			}
			Answer(callback, () => Graph(query, method, dForm));
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(message, null, null, to, filters, excludeIds, maxRecipients, data, title, callback);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(message, actionType, objectId, null, filters, excludeIds, maxRecipients, data, title, callback);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(message, actionType, objectId, to, null, null, null, data, title, callback);
		}

		// The share dialog posts as the account's player, logged in to the SDK or not.
		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			RequireInit();
			Answer(callback, () =>
			{
				string sPostId = FacebookLocalGraph.AddShare(s_pAccount, contentURL != null ? contentURL.AbsoluteUri : null, contentTitle, contentDescription, photoURL != null ? photoURL.AbsoluteUri : null);
				return new FacebookResult(FacebookLocalGraph.ToJson(new Dictionary<string, object> { { "postId", sPostId } }), null);
			});
		}

		public static class Mobile
		{
			// The invite goes to every invitable friend; with none, the dialog is closed unsent (cancelled).
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				RequireInit();
				if (appLinkUrl == null)
					throw new ArgumentNullException("appLinkUrl");

				Answer(callback, () =>
				{
					if (s_pAccount.Invitable.Count == 0)
						return new FacebookResult(FacebookLocalGraph.ToJson(new Dictionary<string, object> { { "didComplete", false } }), null, true);
					FacebookLocalGraph.AddInvite(s_pAccount, appLinkUrl.AbsoluteUri, previewImageUrl != null ? previewImageUrl.AbsoluteUri : null);
					return new FacebookResult(FacebookLocalGraph.ToJson(new Dictionary<string, object> { { "didComplete", true } }), null);
				});
			}
		}

		internal static void Reset()
		{
			IsInitialized = false;
			s_pAccount = null;
			s_pToken = null;
			FacebookLocalGraph.Reset();
		}

		private static void RequireInit()
		{
			if (!IsInitialized)
				throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
		}

		private static void Answer<T>(FacebookDelegate<T> pCallback, Func<FacebookResult> pMakeResult) where T : IResult
		{
			PluginCallbackRunner.After(ANSWER_SECONDS, () =>
			{
				FacebookResult pResult = pMakeResult();
				if (pCallback != null)
					pCallback((T)(object)pResult);
			});
		}

		private static FacebookResult Graph(string sQuery, HttpMethod eMethod, IDictionary<string, string> dForm)
		{
			if (!IsLoggedIn)
				return FacebookLocalGraph.Error("An active access token must be used to query information about the current user.", "OAuthException", 2500);
			return FacebookLocalGraph.Answer(s_pAccount, sQuery, eMethod, dForm);
		}

		// A read log-in refuses publish and manage permissions, as the SDK checks them (by the names as given).
		// The permissions granted are the names trimmed, added to those of a log-in still open.
		private static void LogIn(IEnumerable<string> pPermissions, bool bRead, FacebookDelegate<ILoginResult> pCallback)
		{
			RequireInit();
			List<string> lAsked = new List<string>(pPermissions ?? new string[0]);
			Answer(pCallback, () =>
			{
				if (bRead)
				{
					foreach (string sPermission in lAsked)
					{
						if (sPermission.StartsWith("publish", StringComparison.Ordinal) || sPermission.StartsWith("manage", StringComparison.Ordinal))
							return new FacebookResult(null, "Cannot pass a publish or manage permission (" + sPermission + ") to a request for read authorization");
					}
				}

				if (s_pToken == null)
					s_pAccount.Permissions.Clear();
				foreach (string sPermission in FacebookLocalAccount.SplitList(string.Join(",", lAsked) + ",public_profile"))
				{
					if (!s_pAccount.Permissions.Contains(sPermission))
						s_pAccount.Permissions.Add(sPermission);
				}
				s_pAccount.Session = Guid.NewGuid().ToString("N");
				s_pAccount.Save();
				s_pToken = new AccessToken(s_pAccount.Session, s_pAccount.Player.Id);

				Dictionary<string, object> dRaw = new Dictionary<string, object>
				{
					{ "access_token", s_pToken.TokenString },
					{ "user_id", s_pToken.UserId },
					{ "granted_permissions", string.Join(",", s_pAccount.Permissions) },
					{ "declined_permissions", string.Empty },
					{ "expiration_timestamp", DateTimeOffset.UtcNow.AddDays(TOKEN_DAYS).ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture) }
				};
				FacebookResult pResult = new FacebookResult(FacebookLocalGraph.ToJson(dRaw), null);
				pResult.AccessToken = s_pToken;
				Debug.Log("Facebook: logged in as " + s_pAccount.Player.Name + " (" + s_pAccount.Player.Id + ")");
				return pResult;
			});
		}

		// The recipients are the friends named in "to", else every friend the filters allow ("app_users": those
		// who play, "app_non_users": those who do not), less the excluded ones, up to the maximum. With nobody
		// to send to, the dialog is closed unsent (cancelled).
		private static void SendRequest(string sMessage, OGActionType? eActionType, string sObjectId, IEnumerable<string> pTo, IEnumerable<object> pFilters, IEnumerable<string> pExcludeIds, int? iMaxRecipients, string sData, string sTitle, FacebookDelegate<IAppRequestResult> pCallback)
		{
			RequireInit();
			if (string.IsNullOrEmpty(sMessage))
				throw new ArgumentNullException("message", "message cannot be null or empty!");
			if (eActionType.HasValue && eActionType.Value != OGActionType.TURN && string.IsNullOrEmpty(sObjectId))
				throw new ArgumentNullException("objectId", "Object ID must be set if and only if action type is SEND or ASKFOR");

			List<string> lTo = pTo != null ? new List<string>(pTo) : new List<string>();
			List<object> lFilters = pFilters != null ? new List<object>(pFilters) : new List<object>();
			List<string> lExclude = pExcludeIds != null ? new List<string>(pExcludeIds) : new List<string>();
			Answer(pCallback, () =>
			{
				if (!IsLoggedIn)
					return FacebookLocalGraph.Error("An active access token must be used to query information about the current user.", "OAuthException", 2500);

				List<string> lRecipients = new List<string>();
				if (lTo.Count > 0)
				{
					foreach (string sId in lTo)
					{
						FacebookLocalUser pUser = s_pAccount.FindUser(sId);
						if (pUser == null || pUser == s_pAccount.Player)
							return FacebookLocalGraph.Error("(#100) Invalid recipient: " + sId, "OAuthException", 100);
						lRecipients.Add(sId);
					}
				}
				else
				{
					string sFilter = lFilters.Count > 0 ? lFilters[0] as string : null;
					if (sFilter != "app_non_users")
						foreach (FacebookLocalUser pFriend in s_pAccount.Friends)
							lRecipients.Add(pFriend.Id);
					if (sFilter != "app_users")
						foreach (FacebookLocalUser pFriend in s_pAccount.Invitable)
							lRecipients.Add(pFriend.Id);
				}
				lRecipients.RemoveAll(lExclude.Contains);
				if (iMaxRecipients.HasValue && lRecipients.Count > iMaxRecipients.Value)
					lRecipients.RemoveRange(iMaxRecipients.Value, lRecipients.Count - iMaxRecipients.Value);
				if (lRecipients.Count == 0)
					return new FacebookResult(FacebookLocalGraph.ToJson(new Dictionary<string, object> { { "cancelled", true } }), null, true);

				string sRaw = FacebookLocalGraph.AddRequest(s_pAccount, lRecipients, sMessage, sData, sTitle, eActionType.HasValue ? eActionType.Value.ToString() : null, sObjectId);
				return new FacebookResult(sRaw, null);
			});
		}
	}
}
