// Stand-in for the game's own web server: accounts. Synchronisation creates player ids and keeps each
// player's progress (the SaveDataManager JSON); a transfer code or a Facebook id already known hands
// a new device the account it belongs to. Also tags, segments, installed apps and crash reports.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class AccountActs
	{
		private const string CODE_LETTERS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		private const int CODE_LENGTH = 8;

		private readonly WebServer m_pServer;

		public AccountActs(WebServer pServer)
		{
			m_pServer = pServer;
		}

		public void Register(Dictionary<string, Func<ServerRequest, ServerReply>> dActs)
		{
			dActs["ProcessVerifyAccountSynchronization"] = pRequest => Synchronize(pRequest, false);
			dActs["ProcessVerifyPlayerSyncFacebook"] = pRequest => Synchronize(pRequest, true);
			dActs["ProcessSavePlayerProgress"] = SavePlayerProgress;
			dActs["ProcessVerifyAccountCode"] = VerifyAccountCode;
			dActs["ProcessActiveAccountCode"] = ActivateAccountCode;
			dActs["ProcessDeactiveAccountCode"] = DeactivateAccountCode;
			dActs["RequestCodeStatus"] = RequestCodeStatus;
			dActs["RequestPlayerActiveCodes"] = RequestPlayerActiveCodes;
			dActs["ProcessAddTag"] = pRequest => ChangeTag(pRequest, true);
			dActs["ProcessRemoveTag"] = pRequest => ChangeTag(pRequest, false);
			dActs["RequestPlayerTags"] = RequestPlayerTags;
			dActs["ProcessUpdatePlayerSegments"] = UpdatePlayerSegments;
			dActs["ProcessSaveInstalledApplications"] = SaveInstalledApplications;
			dActs["ProcessSaveCrashReports"] = SaveCrashReports;
		}

		#region Progress

		private static JsonObject ParseProgress(string sJson)
		{
			try
			{
				return string.IsNullOrEmpty(sJson) ? null : JsonNode.Parse(sJson) as JsonObject;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static string ReadString(JsonObject pObject, string sKey)
		{
			JsonValue pValue = pObject[sKey] as JsonValue;
			string sValue;
			return pValue != null && pValue.TryGetValue(out sValue) ? sValue : string.Empty;
		}

		private static JsonObject Profile(JsonObject pProgress)
		{
			JsonObject pProfile = pProgress["profile"] as JsonObject;
			if (pProfile == null)
			{
				pProfile = new JsonObject();
				pProgress["profile"] = pProfile;
			}
			return pProfile;
		}

		/// <summary>
		/// Keeps the save under the player's id and takes the profile's name, picture, country and
		/// Facebook id for the leaderboards.
		/// </summary>
		private void StoreProgress(PlayerRecord pPlayer, JsonObject pProgress)
		{
			JsonObject pProfile = Profile(pProgress);
			pProfile["PlayerId"] = pPlayer.Id;
			pPlayer.Progress = pProgress.ToJsonString();

			string sName = ReadString(pProfile, "Name");
			if (sName.Length > 0 && m_pServer.State.FindCode(sName) == null)
			{
				pPlayer.Name = sName;
			}
			string sImageUrl = ReadString(pProfile, "ImageUrl");
			if (sImageUrl.Length > 0)
			{
				pPlayer.ImageUrl = sImageUrl;
			}
			string sFbId = ReadString(pProfile, "FbId");
			if (sFbId.Length > 0)
			{
				pPlayer.FbId = sFbId;
			}
			int iCountry;
			JsonValue pCountry = pProfile["CountryId"] as JsonValue;
			if (pCountry != null && pCountry.TryGetValue(out iCountry) && iCountry > 0)
			{
				pPlayer.CountryId = iCountry;
			}
			m_pServer.Changed();
		}

		/// <summary>
		/// Custom data the client keeps as a JSON text: the active transfer code, tags and segments.
		/// </summary>
		private string CustomData(PlayerRecord pPlayer)
		{
			JsonObject pData = new JsonObject();
			AccountCode pCode = m_pServer.State.FindActiveCode(pPlayer.Id);
			if (pCode != null)
			{
				pData["account_code"] = pCode.Code;
			}
			pData["tags"] = string.Join(",", pPlayer.Tags);
			pData["segments"] = pPlayer.Segments;
			return pData.ToJsonString();
		}

		/// <summary>
		/// Reply {mandatory, player_data, custom_data}. A device without an id (&lt;= 0) gets the account
		/// of the transfer code its profile name holds, or of its Facebook id, or else a new id; in all
		/// three cases the reply is mandatory, so the client loads player_data and takes the id. The
		/// Facebook call also moves a known device to the account already linked to its Facebook id.
		/// </summary>
		private ServerReply Synchronize(ServerRequest pRequest, bool bFacebook)
		{
			JsonObject pProgress = ParseProgress(pRequest.Get("player_json"));
			if (pProgress == null)
			{
				return ServerReply.Error(400, "INVALID_PLAYER_JSON");
			}

			ServerState pState = m_pServer.State;
			int iPlayerId = pRequest.GetInt("player_id");
			JsonObject pProfile = Profile(pProgress);
			PlayerRecord pLinked = null;

			if (iPlayerId <= 0)
			{
				AccountCode pCode = pState.FindCode(ReadString(pProfile, "Name"));
				if (pCode != null && pCode.Status == AccountCode.ACTIVE)
				{
					pLinked = pState.FindPlayer(pCode.PlayerId);
					if (pLinked != null && pLinked.Progress != null)
					{
						pCode.Status = AccountCode.USED;
					}
				}
				if (pLinked == null || pLinked.Progress == null)
				{
					pLinked = pState.FindPlayerByFbId(ReadString(pProfile, "FbId"));
				}
			}
			else if (bFacebook)
			{
				pLinked = pState.FindPlayerByFbId(ReadString(pProfile, "FbId"));
				if (pLinked != null && pLinked.Id == iPlayerId)
				{
					pLinked = null;
				}
			}

			PlayerRecord pPlayer;
			bool bMandatory;
			if (pLinked != null && pLinked.Progress != null)
			{
				pPlayer = pLinked;
				bMandatory = true;
			}
			else
			{
				pPlayer = iPlayerId > 0 ? pState.FindPlayer(iPlayerId) : null;
				bMandatory = pPlayer == null && iPlayerId <= 0;
				if (pPlayer == null)
				{
					pPlayer = pState.AddPlayer(iPlayerId);
				}
				StoreProgress(pPlayer, pProgress);
			}
			m_pServer.Changed();

			JsonObject pResult = new JsonObject
			{
				["mandatory"] = bMandatory,
				["player_data"] = JsonNode.Parse(pPlayer.Progress),
				["custom_data"] = CustomData(pPlayer),
			};
			return ServerReply.Result(pRequest, pResult);
		}

		private ServerReply SavePlayerProgress(ServerRequest pRequest)
		{
			int iPlayerId = pRequest.GetInt("player_id");
			JsonObject pProgress = ParseProgress(pRequest.Get("player_json"));
			if (iPlayerId <= 0)
			{
				return ServerReply.Error(400, "PLAYER_NOT_SYNCHRONIZED");
			}
			if (pProgress == null)
			{
				return ServerReply.Error(400, "INVALID_PLAYER_JSON");
			}

			PlayerRecord pPlayer = m_pServer.State.FindPlayer(iPlayerId) ?? m_pServer.State.AddPlayer(iPlayerId);
			StoreProgress(pPlayer, pProgress);
			return ServerReply.Result(pRequest, true);
		}

		#endregion
		#region Transfer codes

		private static JsonObject CodeJson(AccountCode pCode)
		{
			return new JsonObject
			{
				["code"] = pCode.Code,
				["status"] = pCode.Status,
				["player_id"] = pCode.PlayerId,
				["created"] = pCode.Created,
			};
		}

		/// <summary>
		/// Passes for an active code; the device then sends the code as its name on synchronisation.
		/// </summary>
		private ServerReply VerifyAccountCode(ServerRequest pRequest)
		{
			AccountCode pCode = m_pServer.State.FindCode(pRequest.Get("code"));
			if (pCode == null || pCode.Status != AccountCode.ACTIVE)
			{
				return ServerReply.Error(404, "CODE_NOT_VALID");
			}
			return ServerReply.Result(pRequest, CodeJson(pCode));
		}

		/// <summary>
		/// The player's active code, or a new one.
		/// </summary>
		private ServerReply ActivateAccountCode(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}

			ServerState pState = m_pServer.State;
			AccountCode pCode = pState.FindActiveCode(pPlayer.Id);
			if (pCode == null)
			{
				string sCode;
				do
				{
					sCode = RandomNumberGenerator.GetString(CODE_LETTERS, CODE_LENGTH);
				}
				while (pState.Codes.ContainsKey(sCode));

				pCode = new AccountCode { Code = sCode, PlayerId = pPlayer.Id, Status = AccountCode.ACTIVE, Created = ServerState.Now() };
				pState.Codes[sCode] = pCode;
				m_pServer.Changed();
			}
			return ServerReply.Result(pRequest, CodeJson(pCode));
		}

		private ServerReply DeactivateAccountCode(ServerRequest pRequest)
		{
			AccountCode pCode = m_pServer.State.FindCode(pRequest.Get("code"));
			if (pCode == null)
			{
				return ServerReply.Error(404, "CODE_NOT_VALID");
			}
			if (pCode.Status == AccountCode.USED)
			{
				return ServerReply.Error(409, "CODE_ALREADY_USED");
			}
			pCode.Status = AccountCode.INACTIVE;
			m_pServer.Changed();
			return ServerReply.Result(pRequest, CodeJson(pCode));
		}

		private ServerReply RequestCodeStatus(ServerRequest pRequest)
		{
			AccountCode pCode = m_pServer.State.FindCode(pRequest.Get("code"));
			if (pCode == null)
			{
				return ServerReply.Error(404, "CODE_NOT_VALID");
			}
			return ServerReply.Result(pRequest, CodeJson(pCode));
		}

		private ServerReply RequestPlayerActiveCodes(ServerRequest pRequest)
		{
			int iPlayerId = pRequest.GetInt("player_id");
			JsonArray pCodes = new JsonArray();
			foreach (AccountCode pCode in m_pServer.State.Codes.Values)
			{
				if (pCode.PlayerId == iPlayerId && pCode.Status == AccountCode.ACTIVE)
				{
					pCodes.Add(CodeJson(pCode));
				}
			}
			return ServerReply.Result(pRequest, pCodes);
		}

		#endregion
		#region Tags, segments, apps, crash reports

		private static JsonArray TagsJson(PlayerRecord pPlayer)
		{
			JsonArray pTags = new JsonArray();
			foreach (string sTag in pPlayer.Tags)
			{
				pTags.Add(sTag);
			}
			return pTags;
		}

		private ServerReply ChangeTag(ServerRequest pRequest, bool bAdd)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			string sTag = (pRequest.Get("tag") ?? string.Empty).Trim();
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			if (sTag.Length == 0)
			{
				return ServerReply.Error(400, "MISSING_TAG");
			}

			if (bAdd && !pPlayer.Tags.Contains(sTag))
			{
				pPlayer.Tags.Add(sTag);
			}
			else if (!bAdd)
			{
				pPlayer.Tags.Remove(sTag);
			}
			m_pServer.Changed();
			return ServerReply.Result(pRequest, TagsJson(pPlayer));
		}

		private ServerReply RequestPlayerTags(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			return pPlayer == null ? ServerReply.Error(404, "PLAYER_NOT_FOUND") : ServerReply.Result(pRequest, TagsJson(pPlayer));
		}

		private ServerReply UpdatePlayerSegments(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			pPlayer.Segments = pRequest.Get("segments", string.Empty);
			m_pServer.Changed();
			return ServerReply.Result(pRequest, pPlayer.Segments);
		}

		private ServerReply SaveInstalledApplications(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			pPlayer.InstalledApps = pRequest.Get("appList", string.Empty);
			m_pServer.Changed();
			return ServerReply.Result(pRequest, true);
		}

		private ServerReply SaveCrashReports(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			pPlayer.CrashReports.Add(pRequest.Get("reports", string.Empty));
			m_pServer.Changed();
			return ServerReply.Result(pRequest, pPlayer.CrashReports.Count);
		}

		#endregion
	}
}
