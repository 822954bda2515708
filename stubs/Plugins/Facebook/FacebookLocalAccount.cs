// Stand-in for the Facebook service: the one local account that the stand-in SDK logs in, kept in its own
// plain settings file, FacebookLocalAccount.txt under Application.persistentDataPath, one "key=value" a line:
//   id=...             the player's Facebook id
//   name=...           the player's name
//   picture=...        the URL of the player's picture
//   friend=id|name|url a friend who plays the game (any number of lines)
//   invitable=id|name|url a friend who does not play it yet (any number of lines)
//   session=...        the access token of a log-in not yet logged out (with permissions=a,b,c)
// When the file is missing one is made: a new id, a name, two friends and one invitable friend, all with a
// small picture file beside it (FacebookLocalPicture.png) as their picture URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
	internal sealed class FacebookLocalAccount
	{
		private const string FILE_NAME = "FacebookLocalAccount.txt";
		private const string PICTURE_FILE_NAME = "FacebookLocalPicture.png";

		// A 1x1 PNG image.
		private static readonly byte[] PICTURE = {
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
			0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
			0x89, 0x00, 0x00, 0x00, 0x0A, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x00, 0x01, 0x00, 0x00,
			0x05, 0x00, 0x01, 0x0D, 0x0A, 0x2D, 0xB4, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44, 0xAE,
			0x42, 0x60, 0x82 };

		private static readonly System.Random s_pRandom = new System.Random();

		internal FacebookLocalUser Player { get; private set; }

		internal List<FacebookLocalUser> Friends { get; } = new List<FacebookLocalUser>();

		internal List<FacebookLocalUser> Invitable { get; } = new List<FacebookLocalUser>();

		internal string Session { get; set; }

		internal List<string> Permissions { get; } = new List<string>();

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
		}

		internal static FacebookLocalAccount Load()
		{
			FacebookLocalAccount pAccount = new FacebookLocalAccount();
			string sId = null;
			string sName = null;
			string sPicture = null;
			if (File.Exists(FilePath))
			{
				foreach (string sLine in File.ReadAllLines(FilePath))
				{
					int iEquals = sLine.IndexOf('=');
					if (iEquals <= 0)
						continue;

					string sKey = sLine.Substring(0, iEquals).Trim();
					string sValue = sLine.Substring(iEquals + 1).Trim();
					switch (sKey)
					{
						case "id": sId = sValue; break;
						case "name": sName = sValue; break;
						case "picture": sPicture = sValue; break;
						case "friend": AddUser(pAccount.Friends, sValue); break;
						case "invitable": AddUser(pAccount.Invitable, sValue); break;
						case "session": pAccount.Session = sValue; break;
						case "permissions": pAccount.Permissions.AddRange(SplitList(sValue)); break;
					}
				}
			}

			if (string.IsNullOrEmpty(sId))
			{
				string sPictureUrl = MakePicture();
				sId = NewId();
				sName = "Player " + sId.Substring(sId.Length - 4);
				sPicture = sPictureUrl;
				pAccount.Friends.Clear();
				pAccount.Invitable.Clear();
				pAccount.Friends.Add(new FacebookLocalUser(NewId(), "Friend One", sPictureUrl));
				pAccount.Friends.Add(new FacebookLocalUser(NewId(), "Friend Two", sPictureUrl));
				pAccount.Invitable.Add(new FacebookLocalUser(NewId(), "Friend Three", sPictureUrl));
				pAccount.Session = null;
				pAccount.Player = new FacebookLocalUser(sId, sName, sPicture);
				pAccount.Save();
			}
			else
			{
				pAccount.Player = new FacebookLocalUser(sId, sName ?? string.Empty, sPicture ?? string.Empty);
			}
			return pAccount;
		}

		internal void Save()
		{
			StringBuilder pText = new StringBuilder();
			pText.Append("id=").Append(Player.Id).Append('\n');
			pText.Append("name=").Append(Player.Name).Append('\n');
			pText.Append("picture=").Append(Player.PictureUrl).Append('\n');
			foreach (FacebookLocalUser pFriend in Friends)
				pText.Append("friend=").Append(pFriend.Id).Append('|').Append(pFriend.Name).Append('|').Append(pFriend.PictureUrl).Append('\n');
			foreach (FacebookLocalUser pFriend in Invitable)
				pText.Append("invitable=").Append(pFriend.Id).Append('|').Append(pFriend.Name).Append('|').Append(pFriend.PictureUrl).Append('\n');
			if (!string.IsNullOrEmpty(Session))
			{
				pText.Append("session=").Append(Session).Append('\n');
				pText.Append("permissions=").Append(string.Join(",", Permissions)).Append('\n');
			}

			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllText(FilePath, pText.ToString());
			}
			catch (IOException e)
			{
				Debug.LogWarning("Facebook: the local account could not be saved: " + e.Message);
			}
		}

		// The player, a friend or an invitable friend with that id; null for anybody else.
		internal FacebookLocalUser FindUser(string sId)
		{
			if (Player.Id == sId)
				return Player;
			foreach (FacebookLocalUser pFriend in Friends)
				if (pFriend.Id == sId)
					return pFriend;
			foreach (FacebookLocalUser pFriend in Invitable)
				if (pFriend.Id == sId)
					return pFriend;
			return null;
		}

		internal static List<string> SplitList(string sValue)
		{
			List<string> lItems = new List<string>();
			foreach (string sItem in sValue.Split(','))
				if (sItem.Trim().Length > 0)
					lItems.Add(sItem.Trim());
			return lItems;
		}

		private static void AddUser(List<FacebookLocalUser> lUsers, string sValue)
		{
			string[] vParts = sValue.Split('|');
			if (vParts[0].Trim().Length > 0)
				lUsers.Add(new FacebookLocalUser(vParts[0].Trim(), vParts.Length > 1 ? vParts[1].Trim() : string.Empty, vParts.Length > 2 ? vParts[2].Trim() : string.Empty));
		}

		private static string NewId()
		{
			lock (s_pRandom)
			{
				return "10" + s_pRandom.Next(100000000, 999999999).ToString() + s_pRandom.Next(1000, 9999).ToString();
			}
		}

		// The picture file beside the account file, as a file:// URL.
		private static string MakePicture()
		{
			string sPath = Path.Combine(Application.persistentDataPath, PICTURE_FILE_NAME);
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(sPath));
				if (!File.Exists(sPath))
					File.WriteAllBytes(sPath, PICTURE);
			}
			catch (IOException e)
			{
				Debug.LogWarning("Facebook: the local picture could not be made: " + e.Message);
			}
			return new Uri(Path.GetFullPath(sPath)).AbsoluteUri;
		}
	}
}
