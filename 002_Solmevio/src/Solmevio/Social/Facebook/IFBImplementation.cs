/*
 * Contract for a Facebook SDK wrapper. It exposes login and init state and the user id, and
 * supports init, login, logout, app requests, Graph API calls, feed posts and app invites. Every
 * method returns void, so results arrive only through the delegate callbacks passed in.
 */
using Solmevio.Types;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Solmevio.Social.Facebook
{
	public interface IFBImplementation
	{
		bool IsLoggedIn
		{
			get;
		}
		bool IsInitialized
		{
			get;
		}
		void ActivateApp();
		string UserId
		{
			get;
		}
		/// <summary>
		/// Only initDelegate is required. onHideUnityDelegate defaults to null and authResponse to
		/// an empty string.
		/// </summary>
		void Init(Action initDelegate, Action<bool> onHideUnityDelegate = null, string authResponse = "");
		void Logout();
		void Login(string permissions, Action<string, string> loginDelegate = null);
		/// <summary>
		/// Three overloads. The first targets an optional recipient id array. The second needs an
		/// action type and object id. The third needs both of those plus explicit recipients.
		/// </summary>
		void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<string, string> callback = null);
		void AppRequest(string message, string actionType, string objectId, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<string, string> callback = null);
		void AppRequest(string message, string actionType, string objectId, string[] to, string data = "", string title = "", Action<string, string> callback = null);
		/// <summary>
		/// The two API overloads differ only in their callback: one yields text, the other a
		/// Texture2D. wwwform is optional in both.
		/// </summary>
		void API(string endpoint, RenrenorFBApiMethod method, Action<string, string> callback, WWWForm wwwform = null);
		void API(string endpoint, RenrenorFBApiMethod method, Action<Texture2D, string> callback, WWWForm wwwform = null);
		/// <summary>
		/// Every parameter is optional; the callback receives a bool and two strings.
		/// </summary>
		void Feed(string contentUrl = "", string contentTitle = "", string contentDescription = "", string pictureUrl = "", Action<bool, string, string> callback = null);
		void AppInvite(string appLinkUrl, string appImageUrl = "", Action<bool, string, string> callback = null);
	}
}
