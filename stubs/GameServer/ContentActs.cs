// Stand-in for the game's own web server: what it serves from its own plain data. Notifications and
// pending rewards come from notifications.json and rewards.json in the data folder (written with a
// small default set on the first start; built in when there is no data folder). The game's settings
// files come from the config folder; collectable pictures from images/ or a drawn placeholder.
// Billing is unpaid: every receipt is invalid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class ContentActs
	{
		private const string NOTIFICATIONS_FILE = "notifications.json";
		private const string REWARDS_FILE = "rewards.json";
		private const string IMAGES_FOLDER = "images";

		private readonly WebServer m_pServer;
		private JsonArray m_pDefaultNotifications;
		private JsonArray m_pDefaultRewards;

		public ContentActs(WebServer pServer)
		{
			m_pServer = pServer;
		}

		public void Register(Dictionary<string, Func<ServerRequest, ServerReply>> dActs)
		{
			dActs["RequestPlayerNotifications"] = RequestPlayerNotifications;
			dActs["ProcessMarkMessageAsOpened"] = MarkMessageAsOpened;
			dActs["RequestPlayerPedingRewards"] = RequestPendingRewards;
			dActs["ProcessCollectReward"] = CollectReward;
			dActs["RequestSettingsChangedDates"] = RequestSettingsChangedDates;
			dActs["ProcessGetCollectableImage"] = GetCollectableImage;
			dActs["ProcessReceiptValidation"] = pRequest => ServerReply.Result(pRequest, "RECEIPT_INVALID", false);
			dActs["ProcessCreatePreorder"] = CreatePreorder;
		}

		#region Data files

		/// <summary>
		/// The default message and reward set, dated now; written to the data folder unless it is
		/// already there (then that file is the data and may be edited).
		/// </summary>
		public void CreateDataFiles()
		{
			long iNow = ServerState.Now();
			m_pDefaultNotifications = new JsonArray
			{
				new JsonObject
				{
					["id"] = 1, ["date"] = iNow, ["title"] = "Welcome!",
					["description"] = "Thanks for playing! Run, jump and collect coins to beat your friends' best distances. News from the game team will appear here.",
					["short_description"] = "Thanks for playing!",
					["action"] = "", ["action_param"] = "", ["action_text"] = "", ["read"] = false,
				},
				new JsonObject
				{
					["id"] = 2, ["date"] = iNow, ["title"] = "A gift is waiting",
					["description"] = "A welcome gift is waiting for you in the reward center.",
					["short_description"] = "A gift is waiting for you.",
					["action"] = "OpenPopup", ["action_param"] = "RewardCenterPopup", ["action_text"] = "Open", ["read"] = false,
				},
			};
			m_pDefaultRewards = new JsonArray
			{
				Reward(1, "Welcome gift", "<Param1> coins to start your career.", "SOFT_CURRENCY", 500),
				Reward(2, "A second chance", "<Param1> free second chance for your next runs.", "SecondChance", 1),
			};

			WriteIfMissing(NOTIFICATIONS_FILE, m_pDefaultNotifications);
			WriteIfMissing(REWARDS_FILE, m_pDefaultRewards);
		}

		private static JsonObject Reward(int iId, string sName, string sDescription, string sType, int iAmount)
		{
			return new JsonObject
			{
				["id"] = iId,
				["remaining"] = -1,
				["data"] = new JsonObject
				{
					["name_tid"] = -1, ["description_tid"] = -1,
					["name_English"] = sName, ["description_English"] = sDescription,
					["params_English"] = new JsonArray(iAmount.ToString()),
				},
				["reward_json"] = new JsonArray(new JsonObject { ["type"] = sType, ["amount"] = iAmount, ["data"] = "" }),
			};
		}

		private void WriteIfMissing(string sName, JsonArray pDefault)
		{
			if (m_pServer.DataFolder == null)
			{
				return;
			}
			string sFile = Path.Combine(m_pServer.DataFolder, sName);
			if (!File.Exists(sFile))
			{
				File.WriteAllText(sFile, pDefault.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
			}
		}

		/// <summary>
		/// The list in the data folder (read on every call, so edits apply at once), else the default.
		/// </summary>
		private JsonArray ReadList(string sName, JsonArray pDefault)
		{
			string sFile = m_pServer.DataFolder != null ? Path.Combine(m_pServer.DataFolder, sName) : null;
			JsonArray pList = sFile != null && File.Exists(sFile) ? JsonNode.Parse(File.ReadAllText(sFile)) as JsonArray : pDefault;
			return (JsonArray)(pList ?? new JsonArray()).DeepClone();
		}

		private static int ItemId(JsonNode pItem)
		{
			int iId;
			JsonValue pValue = pItem is JsonObject ? pItem["id"] as JsonValue : null;
			return pValue != null && pValue.TryGetValue(out iId) ? iId : -1;
		}

		private static JsonObject FindItem(JsonArray pList, int iId)
		{
			foreach (JsonNode pItem in pList)
			{
				if (ItemId(pItem) == iId)
				{
					return (JsonObject)pItem;
				}
			}
			return null;
		}

		#endregion
		#region Notifications

		private ServerReply RequestPlayerNotifications(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			JsonArray pResult = new JsonArray();
			foreach (JsonNode pItem in ReadList(NOTIFICATIONS_FILE, m_pDefaultNotifications))
			{
				JsonObject pMessage = pItem as JsonObject;
				if (pMessage == null)
				{
					continue;
				}
				if (pPlayer != null && pPlayer.ReadNotifications.Contains(ItemId(pMessage)))
				{
					pMessage["read"] = true;
				}
				pResult.Add(pMessage.DeepClone());
			}
			return ServerReply.Result(pRequest, pResult);
		}

		private ServerReply MarkMessageAsOpened(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			int iMessageId = pRequest.GetInt("message_id", -1);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			if (FindItem(ReadList(NOTIFICATIONS_FILE, m_pDefaultNotifications), iMessageId) == null)
			{
				return ServerReply.Error(404, "MESSAGE_NOT_FOUND");
			}
			if (!pPlayer.ReadNotifications.Contains(iMessageId))
			{
				pPlayer.ReadNotifications.Add(iMessageId);
				m_pServer.Changed();
			}
			return ServerReply.Result(pRequest, true);
		}

		#endregion
		#region Rewards

		/// <summary>
		/// The rewards the player has not collected. A reward with "expires" (unix seconds) is sent
		/// with the seconds "remaining" until then, and no more once it has expired.
		/// </summary>
		private List<JsonObject> PendingRewards(PlayerRecord pPlayer)
		{
			List<JsonObject> lPending = new List<JsonObject>();
			long iNow = ServerState.Now();
			foreach (JsonNode pItem in ReadList(REWARDS_FILE, m_pDefaultRewards))
			{
				JsonObject pReward = pItem as JsonObject;
				if (pReward == null || pPlayer.CollectedRewards.Contains(ItemId(pReward)))
				{
					continue;
				}
				long iExpires;
				JsonValue pExpires = pReward["expires"] as JsonValue;
				if (pExpires != null && pExpires.TryGetValue(out iExpires))
				{
					if (iExpires <= iNow)
					{
						continue;
					}
					pReward["remaining"] = iExpires - iNow;
				}
				lPending.Add(pReward);
			}
			return lPending;
		}

		private ServerReply RequestPendingRewards(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			JsonArray pResult = new JsonArray();
			foreach (JsonObject pReward in PendingRewards(pPlayer))
			{
				pResult.Add(pReward.DeepClone());
			}
			return ServerReply.Result(pRequest, pResult);
		}

		/// <summary>
		/// Marks a pending reward collected and answers it, so the client grants its items once.
		/// </summary>
		private ServerReply CollectReward(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			int iRewardId = pRequest.GetInt("reward_id", -1);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			if (pPlayer.CollectedRewards.Contains(iRewardId))
			{
				return ServerReply.Error(409, "REWARD_ALREADY_COLLECTED");
			}
			foreach (JsonObject pReward in PendingRewards(pPlayer))
			{
				if (ItemId(pReward) == iRewardId)
				{
					pPlayer.CollectedRewards.Add(iRewardId);
					m_pServer.Changed();
					return ServerReply.Result(pRequest, pReward.DeepClone());
				}
			}
			return ServerReply.Error(404, "REWARD_NOT_FOUND");
		}

		#endregion
		#region Settings files

		/// <summary>
		/// The file of the segment's sub-folder, else of the config folder itself; null when neither
		/// has it (names with a path are refused).
		/// </summary>
		private string FindConfigFile(string sSegment, string sName)
		{
			string sFolder = m_pServer.ConfigFolder;
			if (sFolder == null || sName.Length == 0 || sName != Path.GetFileName(sName) || sName.StartsWith(".", StringComparison.Ordinal))
			{
				return null;
			}
			if (sSegment.Length > 0 && sSegment == Path.GetFileName(sSegment) && !sSegment.StartsWith(".", StringComparison.Ordinal))
			{
				string sSegmentFile = Path.Combine(sFolder, sSegment, sName);
				if (File.Exists(sSegmentFile))
				{
					return sSegmentFile;
				}
			}
			string sFile = Path.Combine(sFolder, sName);
			return File.Exists(sFile) ? sFile : null;
		}

		/// <summary>
		/// Act "RequestConfigFile/&lt;ci&gt;/&lt;segment&gt;/&lt;file&gt;": the file text, or NO_DATA.
		/// </summary>
		public ServerReply ConfigFile(ServerRequest pRequest)
		{
			string[] vParts = pRequest.m_sAct.Split('/');
			string sName = vParts[vParts.Length - 1];
			string sSegment = vParts.Length > 3 ? string.Join("/", vParts, 2, vParts.Length - 3) : string.Empty;
			string sFile = FindConfigFile(sSegment, sName);
			if (sFile == null)
			{
				return ServerReply.Text(WebServer.NO_DATA);
			}
			return new ServerReply(200, File.ReadAllBytes(sFile), "text/plain; charset=utf-8");
		}

		/// <summary>
		/// {"&lt;file name&gt;": "&lt;last change, UTC&gt;"} for every settings file the segment gets.
		/// </summary>
		private ServerReply RequestSettingsChangedDates(ServerRequest pRequest)
		{
			JsonObject pDates = new JsonObject();
			string sSegment = pRequest.Get("segment", string.Empty);
			if (m_pServer.ConfigFolder != null && Directory.Exists(m_pServer.ConfigFolder))
			{
				List<string> lNames = new List<string>();
				foreach (string sFile in Directory.GetFiles(m_pServer.ConfigFolder))
				{
					lNames.Add(Path.GetFileName(sFile));
				}
				lNames.Sort(StringComparer.Ordinal);
				foreach (string sName in lNames)
				{
					string sFile = FindConfigFile(sSegment, sName);
					if (sFile != null)
					{
						pDates[sName] = File.GetLastWriteTimeUtc(sFile).ToString("yyyy-MM-dd HH:mm:ss");
					}
				}
			}
			return ServerReply.Result(pRequest, pDates);
		}

		#endregion
		#region Collectable images

		/// <summary>
		/// images/&lt;id&gt;_portrait or images/&lt;id&gt; (.png, .jpg) from the data folder, else a placeholder
		/// picture. The GET link is signed: hash = MD5(collectable_id + player_id + secret).
		/// </summary>
		private ServerReply GetCollectableImage(ServerRequest pRequest)
		{
			string sId = pRequest.Get("collectable_id", string.Empty);
			bool bPortrait = string.Equals(pRequest.Get("portrait"), "True", StringComparison.OrdinalIgnoreCase);
			if (sId.Length == 0 || sId != Path.GetFileName(sId) || sId.StartsWith(".", StringComparison.Ordinal))
			{
				return ServerReply.Error(400, "INVALID_COLLECTABLE");
			}
			if (pRequest.Has("hash") && m_pServer.Secret != null && pRequest.Get("hash") != ServerRequest.ToMD5(sId + pRequest.Get("player_id", string.Empty) + m_pServer.Secret))
			{
				return ServerReply.Error(403, "INVALID_HASH");
			}

			if (m_pServer.DataFolder != null)
			{
				string sFolder = Path.Combine(m_pServer.DataFolder, IMAGES_FOLDER);
				foreach (string sName in bPortrait ? new[] { sId + "_portrait", sId } : new[] { sId })
				{
					foreach (string sExtension in new[] { ".png", ".jpg" })
					{
						string sFile = Path.Combine(sFolder, sName + sExtension);
						if (File.Exists(sFile))
						{
							return new ServerReply(200, File.ReadAllBytes(sFile), sExtension == ".png" ? "image/png" : "image/jpeg");
						}
					}
				}
			}
			return new ServerReply(200, PlaceholderImage.Create(sId, bPortrait), "image/png");
		}

		#endregion
		#region Purchases

		private ServerReply CreatePreorder(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			Preorder pPreorder = new Preorder
			{
				Id = m_pServer.State.NextPreorderId++,
				PlayerId = pPlayer.Id,
				Store = pRequest.Get("store", string.Empty),
				ProductName = pRequest.Get("product_name", string.Empty),
				Payload = pRequest.Get("payload", string.Empty),
				Created = ServerState.Now(),
			};
			m_pServer.State.Preorders.Add(pPreorder);
			m_pServer.Changed();
			return ServerReply.Result(pRequest, new JsonObject { ["preorder_id"] = pPreorder.Id });
		}

		#endregion
	}
}
