// Stand-in for the game's own web server: everything it remembers (players, transfer codes, the
// season), kept in memory and written to "state.json" in the data folder when there is one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public class ServerState
	{
		private static readonly JsonSerializerOptions s_pOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public int NextPlayerId = 1;
		public int NextPreorderId = 1;
		public int Season = 1;
		public Dictionary<int, PlayerRecord> Players = new Dictionary<int, PlayerRecord>();
		public Dictionary<string, AccountCode> Codes = new Dictionary<string, AccountCode>();
		public List<Preorder> Preorders = new List<Preorder>();

		public static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		#region Players

		public PlayerRecord FindPlayer(int iId)
		{
			PlayerRecord pPlayer;
			return Players.TryGetValue(iId, out pPlayer) ? pPlayer : null;
		}

		/// <summary>
		/// A new player under the next free id, or under iId when the client already holds that id
		/// (a server whose data was reset takes the player back).
		/// </summary>
		public PlayerRecord AddPlayer(int iId = 0)
		{
			if (iId <= 0)
			{
				iId = NextPlayerId;
			}
			NextPlayerId = Math.Max(NextPlayerId, iId + 1);

			PlayerRecord pPlayer = new PlayerRecord { Id = iId, Created = Now(), ScoreSeason = Season };
			Players[iId] = pPlayer;
			return pPlayer;
		}

		public PlayerRecord FindPlayerByFbId(string sFbId)
		{
			if (string.IsNullOrEmpty(sFbId))
			{
				return null;
			}
			foreach (PlayerRecord pPlayer in Players.Values)
			{
				if (pPlayer.FbId == sFbId)
				{
					return pPlayer;
				}
			}
			return null;
		}

		#endregion
		#region Codes

		public AccountCode FindCode(string sCode)
		{
			AccountCode pCode;
			return sCode != null && Codes.TryGetValue(sCode.Trim().ToUpperInvariant(), out pCode) ? pCode : null;
		}

		public AccountCode FindActiveCode(int iPlayerId)
		{
			foreach (AccountCode pCode in Codes.Values)
			{
				if (pCode.PlayerId == iPlayerId && pCode.Status == AccountCode.ACTIVE)
				{
					return pCode;
				}
			}
			return null;
		}

		#endregion
		#region File

		public static ServerState Load(string sFile)
		{
			if (sFile == null || !File.Exists(sFile))
			{
				return new ServerState();
			}
			return JsonSerializer.Deserialize<ServerState>(File.ReadAllText(sFile), s_pOptions) ?? new ServerState();
		}

		public void Save(string sFile)
		{
			if (sFile == null)
			{
				return;
			}
			string sTemp = sFile + ".tmp";
			File.WriteAllText(sTemp, JsonSerializer.Serialize(this, s_pOptions));
			File.Move(sTemp, sFile, true);
		}

		#endregion
	}
}
