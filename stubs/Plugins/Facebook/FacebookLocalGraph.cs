// Stand-in for the Facebook service: the Graph API as it answers for the stand-in's local account
// (FacebookLocalAccount). GET of a user ("me", a friend or an invitable friend) with "fields" (id, name,
// picture with .width()/.height(), and for the player friends with .fields()), the player's edges friends,
// invitable_friends, apprequests and picture; GET and DELETE of an app request; POST to the player's feed.
// Answers are the service's JSON; an error answers with the service's message as the error and its JSON as
// the raw result. The app requests, shared links and app invites sent through the SDK are kept here for the
// run, and the requests answer GET and DELETE by their id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Facebook.Unity
{
	internal static class FacebookLocalGraph
	{
		private const int DEFAULT_PICTURE_SIZE = 50;

		private static long s_lNextId = 1;

		internal static readonly List<Dictionary<string, object>> Requests = new List<Dictionary<string, object>>();
		internal static readonly List<Dictionary<string, object>> Shares = new List<Dictionary<string, object>>();
		internal static readonly List<Dictionary<string, object>> Invites = new List<Dictionary<string, object>>();

		internal static FacebookResult Answer(FacebookLocalAccount pAccount, string sQuery, HttpMethod eMethod, IDictionary<string, string> dForm)
		{
			string sPath = sQuery ?? string.Empty;
			Dictionary<string, string> dParams = new Dictionary<string, string>();
			int iQuestion = sPath.IndexOf('?');
			if (iQuestion >= 0)
			{
				foreach (string sPair in sPath.Substring(iQuestion + 1).Split('&'))
				{
					int iEquals = sPair.IndexOf('=');
					if (iEquals > 0)
						dParams[Uri.UnescapeDataString(sPair.Substring(0, iEquals))] = Uri.UnescapeDataString(sPair.Substring(iEquals + 1));
				}
				sPath = sPath.Substring(0, iQuestion);
			}
			if (dForm != null)
			{
				foreach (KeyValuePair<string, string> pEntry in dForm)
					dParams[pEntry.Key] = pEntry.Value;
			}

			List<string> lSegments = new List<string>();
			foreach (string sSegment in sPath.Split('/'))
				if (sSegment.Length > 0)
					lSegments.Add(sSegment);
			if (lSegments.Count > 0 && Regex.IsMatch(lSegments[0], @"^v\d+(\.\d+)?$"))
				lSegments.RemoveAt(0);
			if (lSegments.Count == 0 || lSegments.Count > 2)
				return Unsupported(eMethod, sPath);

			string sNode = lSegments[0] == "me" ? pAccount.Player.Id : lSegments[0];
			string sEdge = lSegments.Count > 1 ? lSegments[1] : null;
			FacebookLocalUser pUser = pAccount.FindUser(sNode);
			Dictionary<string, object> dRequest = FindRequest(sNode);
			bool bPlayer = pUser == pAccount.Player;
			string sFields;
			dParams.TryGetValue("fields", out sFields);

			if (eMethod == HttpMethod.DELETE && dRequest != null && sEdge == null)
			{
				Requests.Remove(dRequest);
				return Json(new Dictionary<string, object> { { "success", true } });
			}
			if (eMethod == HttpMethod.POST && bPlayer && sEdge == "feed")
			{
				string sLink;
				string sMessage;
				dParams.TryGetValue("link", out sLink);
				dParams.TryGetValue("message", out sMessage);
				return Json(new Dictionary<string, object> { { "id", AddShare(pAccount, sLink, sMessage, null, null) } });
			}
			if (eMethod != HttpMethod.GET)
				return Unsupported(eMethod, sPath);

			if (dRequest != null && sEdge == null)
				return Json(dRequest);
			if (pUser == null)
				return Unsupported(eMethod, sPath);

			switch (sEdge)
			{
				case null:
					return UserFields(pAccount, pUser, sFields ?? "id,name");
				case "friends":
				case "invitable_friends":
					if (bPlayer)
					{
						Dictionary<string, object> dList = sEdge == "friends"
							? FriendList(pAccount, pAccount.Friends, sFields ?? "id,name", true)
							: FriendList(pAccount, pAccount.Invitable, sFields ?? "id,name,picture", false);
						if (dList != null)
							return Json(dList);
					}
					break;
				case "apprequests":
					if (bPlayer)
					{
						List<object> lData = new List<object>();
						foreach (Dictionary<string, object> dEach in Requests)
							if (((List<object>)dEach["to"]).Contains(pUser.Id))
								lData.Add(dEach);
						return Json(new Dictionary<string, object> { { "data", lData } });
					}
					break;
				case "picture":
					return Picture(pUser);
			}
			return Error("(#100) Tried accessing nonexisting field (" + sEdge + ") on node type (User)", "OAuthException", 100);
		}

		// Keeps an app request from the player; the answer's raw result names the request and its recipients.
		internal static string AddRequest(FacebookLocalAccount pAccount, List<string> lTo, string sMessage, string sData, string sTitle, string sActionType, string sObjectId)
		{
			string sId = NextId();
			List<object> lRecipients = new List<object>(lTo);
			Dictionary<string, object> dRequest = new Dictionary<string, object>
			{
				{ "id", sId },
				{ "created_time", Now() },
				{ "from", new Dictionary<string, object> { { "id", pAccount.Player.Id }, { "name", pAccount.Player.Name } } },
				{ "to", lRecipients },
				{ "message", sMessage ?? string.Empty },
				{ "data", sData ?? string.Empty },
				{ "title", sTitle ?? string.Empty }
			};
			if (sActionType != null)
			{
				dRequest["action_type"] = sActionType;
				dRequest["object"] = sObjectId ?? string.Empty;
			}
			Requests.Add(dRequest);
			Debug.Log("Facebook: app request " + sId + " sent to " + lTo.Count + " friend(s): " + sMessage);
			return ToJson(new Dictionary<string, object> { { "request", sId }, { "to", lRecipients } });
		}

		// Keeps a link shared on the player's feed; returns the post's id.
		internal static string AddShare(FacebookLocalAccount pAccount, string sLink, string sTitle, string sDescription, string sPicture)
		{
			string sId = pAccount.Player.Id + "_" + NextId();
			Shares.Add(new Dictionary<string, object>
			{
				{ "id", sId },
				{ "created_time", Now() },
				{ "link", sLink ?? string.Empty },
				{ "title", sTitle ?? string.Empty },
				{ "description", sDescription ?? string.Empty },
				{ "picture", sPicture ?? string.Empty }
			});
			Debug.Log("Facebook: shared on the feed of " + pAccount.Player.Name + ": " + sTitle + " " + sLink);
			return sId;
		}

		// Keeps an app invite sent to the player's invitable friends; returns how many were invited.
		internal static int AddInvite(FacebookLocalAccount pAccount, string sAppLink, string sPreviewImage)
		{
			List<object> lTo = new List<object>();
			foreach (FacebookLocalUser pFriend in pAccount.Invitable)
				lTo.Add(pFriend.Id);
			Invites.Add(new Dictionary<string, object>
			{
				{ "created_time", Now() },
				{ "app_link_url", sAppLink ?? string.Empty },
				{ "preview_image_url", sPreviewImage ?? string.Empty },
				{ "to", lTo }
			});
			Debug.Log("Facebook: app invite " + sAppLink + " sent to " + lTo.Count + " friend(s)");
			return lTo.Count;
		}

		internal static void Reset()
		{
			s_lNextId = 1;
			Requests.Clear();
			Shares.Clear();
			Invites.Clear();
		}

		internal static FacebookResult Error(string sMessage, string sType, int iCode)
		{
			Dictionary<string, object> dError = new Dictionary<string, object> { { "message", sMessage }, { "type", sType }, { "code", iCode } };
			return new FacebookResult(ToJson(new Dictionary<string, object> { { "error", dError } }), sMessage);
		}

		internal static string ToJson(object pValue)
		{
			return JsonSerializer.Serialize(pValue);
		}

		private static FacebookResult Json(object pValue)
		{
			return new FacebookResult(ToJson(pValue), null);
		}

		private static FacebookResult Unsupported(HttpMethod eMethod, string sPath)
		{
			return Error("Unsupported " + eMethod.ToString().ToLowerInvariant() + " request. Object with ID '" + sPath.Trim('/') + "' does not exist, cannot be loaded due to missing permissions, or does not support this operation.", "GraphMethodException", 100);
		}

		private static FacebookResult UserFields(FacebookLocalAccount pAccount, FacebookLocalUser pUser, string sFields)
		{
			string sBadField;
			Dictionary<string, object> dUser = UserData(pAccount, pUser, sFields, out sBadField);
			if (dUser == null)
				return Error("(#100) Tried accessing nonexisting field (" + sBadField + ") on node type (User)", "OAuthException", 100);
			return Json(dUser);
		}

		// The user's fields asked for, or null with the first field a user does not have.
		private static Dictionary<string, object> UserData(FacebookLocalAccount pAccount, FacebookLocalUser pUser, string sFields, out string sBadField)
		{
			sBadField = null;
			Dictionary<string, object> dUser = new Dictionary<string, object>();
			foreach (KeyValuePair<string, Dictionary<string, string>> pField in ParseFields(sFields))
			{
				switch (pField.Key)
				{
					case "id":
						break;
					case "name":
						dUser["name"] = pUser.Name;
						break;
					case "picture":
						dUser["picture"] = PictureData(pUser, pField.Value);
						break;
					case "friends":
						if (pUser != pAccount.Player)
							goto default;
						string sSubFields;
						pField.Value.TryGetValue("fields", out sSubFields);
						dUser["friends"] = FriendList(pAccount, pAccount.Friends, string.IsNullOrEmpty(sSubFields) ? "id,name" : sSubFields, true);
						if (dUser["friends"] == null)
							goto default;
						break;
					default:
						sBadField = pField.Key;
						return null;
				}
			}
			dUser["id"] = pUser.Id;
			return dUser;
		}

		// The friends with the fields asked for; none unless the player granted user_friends. Null when a
		// field is one a friend does not have.
		private static Dictionary<string, object> FriendList(FacebookLocalAccount pAccount, List<FacebookLocalUser> lFriends, string sFields, bool bSummary)
		{
			List<object> lData = new List<object>();
			if (pAccount.Permissions.Contains("user_friends"))
			{
				foreach (FacebookLocalUser pFriend in lFriends)
				{
					string sBadField;
					Dictionary<string, object> dFriend = UserData(pAccount, pFriend, sFields, out sBadField);
					if (dFriend == null)
						return null;
					lData.Add(dFriend);
				}
			}
			Dictionary<string, object> dList = new Dictionary<string, object> { { "data", lData } };
			if (bSummary)
				dList["summary"] = new Dictionary<string, object> { { "total_count", pAccount.Friends.Count + pAccount.Invitable.Count } };
			return dList;
		}

		private static Dictionary<string, object> PictureData(FacebookLocalUser pUser, Dictionary<string, string> dModifiers)
		{
			return new Dictionary<string, object>
			{
				{ "data", new Dictionary<string, object>
					{
						{ "height", Size(dModifiers, "height") },
						{ "is_silhouette", string.IsNullOrEmpty(pUser.PictureUrl) },
						{ "url", pUser.PictureUrl },
						{ "width", Size(dModifiers, "width") }
					}
				}
			};
		}

		// The picture edge answers with the image as a texture.
		private static FacebookResult Picture(FacebookLocalUser pUser)
		{
			try
			{
				// Only a file URI is read here, and any other picture URL, an http one included,
				// ends in the error below, whereas the Graph API serves the picture over the web.
				Uri pUri = new Uri(pUser.PictureUrl);
				if (pUri.IsFile)
				{
					Texture2D pTexture = new Texture2D(2, 2);
					if (pTexture.LoadImage(File.ReadAllBytes(pUri.LocalPath)))
					{
						FacebookResult pResult = new FacebookResult(string.Empty, null);
						pResult.Texture = pTexture;
						return pResult;
					}
				}
			}
			catch (Exception e)
			{
				return Error("The picture of " + pUser.Id + " could not be read: " + e.Message, "GraphMethodException", 100);
			}
			return Error("The picture of " + pUser.Id + " could not be read.", "GraphMethodException", 100);
		}

		private static int Size(Dictionary<string, string> dModifiers, string sName)
		{
			string sValue;
			int iValue;
			if (dModifiers.TryGetValue(sName, out sValue) && int.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
				return iValue;
			return DEFAULT_PICTURE_SIZE;
		}

		// "id,name,picture.width(128).height(128)" as (field, modifiers) pairs.
		private static List<KeyValuePair<string, Dictionary<string, string>>> ParseFields(string sFields)
		{
			List<KeyValuePair<string, Dictionary<string, string>>> lFields = new List<KeyValuePair<string, Dictionary<string, string>>>();
			int i = 0;
			while (i < sFields.Length)
			{
				int iStart = i;
				while (i < sFields.Length && sFields[i] != ',' && sFields[i] != '.' && sFields[i] != '(')
					i++;
				string sName = sFields.Substring(iStart, i - iStart).Trim();

				Dictionary<string, string> dModifiers = new Dictionary<string, string>();
				while (i < sFields.Length && sFields[i] == '.')
				{
					int iModifierStart = ++i;
					while (i < sFields.Length && sFields[i] != '(' && sFields[i] != ',' && sFields[i] != '.')
						i++;
					string sModifier = sFields.Substring(iModifierStart, i - iModifierStart).Trim();
					string sArgument = string.Empty;
					if (i < sFields.Length && sFields[i] == '(')
					{
						int iDepth = 1;
						int iArgumentStart = ++i;
						while (i < sFields.Length && iDepth > 0)
						{
							if (sFields[i] == '(')
								iDepth++;
							else if (sFields[i] == ')')
								iDepth--;
							i++;
						}
						sArgument = sFields.Substring(iArgumentStart, (iDepth == 0 ? i - 1 : i) - iArgumentStart);
					}
					dModifiers[sModifier] = sArgument;
				}

				while (i < sFields.Length && sFields[i] != ',')
					i++;
				i++;
				if (sName.Length > 0)
					lFields.Add(new KeyValuePair<string, Dictionary<string, string>>(sName, dModifiers));
			}
			return lFields;
		}

		private static Dictionary<string, object> FindRequest(string sId)
		{
			foreach (Dictionary<string, object> dRequest in Requests)
				if ((string)dRequest["id"] == sId)
					return dRequest;
			return null;
		}

		private static string NextId()
		{
			return (1000000000L + s_lNextId++).ToString(CultureInfo.InvariantCulture);
		}

		private static string Now()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);
		}
	}
}
