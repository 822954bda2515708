// Stand-in for the Unity service: the local player of the stand-in social platform. It starts signed out;
// Authenticate signs in the local account kept in its own plain settings file, LocalSocialAccount.txt
// under Application.persistentDataPath ("id=..." and "userName=..." lines), creating one with a new id
// when there is none. A new account has no user name until one is written into that file.
using System;
using System.IO;

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		private const string FILE_NAME = "LocalSocialAccount.txt";
		private const string ID_KEY = "id=";
		private const string NAME_KEY = "userName=";

		public string id { get; private set; } = "0";
		public string userName { get; private set; } = string.Empty;
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			string sPath = Path.Combine(Application.persistentDataPath, FILE_NAME);
			string sId = null;
			string sName = null;
			try
			{
				if (File.Exists(sPath))
				{
					foreach (string sLine in File.ReadAllLines(sPath))
					{
						if (sLine.StartsWith(ID_KEY, StringComparison.Ordinal))
							sId = sLine.Substring(ID_KEY.Length).Trim();
						else if (sLine.StartsWith(NAME_KEY, StringComparison.Ordinal))
							sName = sLine.Substring(NAME_KEY.Length).Trim();
					}
				}
				if (string.IsNullOrEmpty(sId))
				{
					sId = Guid.NewGuid().ToString("N").Substring(0, 16);
					sName = sName ?? string.Empty;
					Directory.CreateDirectory(Path.GetDirectoryName(sPath));
					File.WriteAllText(sPath, ID_KEY + sId + "\n" + NAME_KEY + sName + "\n");
				}

				id = sId;
				userName = sName ?? string.Empty;
				authenticated = true;
			}
			catch (IOException e)
			{
				Debug.LogWarning("Social: the local account could not be read or made: " + e.Message);
				authenticated = false;
			}

			if (callback != null)
				callback(authenticated);
		}
	}
}
