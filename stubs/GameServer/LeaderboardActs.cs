// Stand-in for the game's own web server: leaderboards computed from the scores the players send in
// the current season (best score first, then whoever reached it first), the friends board from the
// Facebook friends the players sent, and the season number. Rows are ProfileData objects with a
// 1-based Rank; offset counts rows from the top.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class LeaderboardActs
	{
		private readonly WebServer m_pServer;

		public LeaderboardActs(WebServer pServer)
		{
			m_pServer = pServer;
		}

		public void Register(Dictionary<string, Func<ServerRequest, ServerReply>> dActs)
		{
			dActs["ProcessAddLeaderboardScoreV2"] = AddScore;
			dActs["RequestGlobalLeaderboard"] = RequestGlobalLeaderboard;
			dActs["RequestGlobalLeaderboardWithPlayer"] = RequestGlobalLeaderboardWithPlayer;
			dActs["RequestFriendsLeaderboard"] = RequestFriendsLeaderboard;
			dActs["ProcessFacebookFriends"] = SaveFacebookFriends;
			dActs["RequestFriends"] = RequestFriends;
			dActs["RequestCurrentSeason"] = pRequest => ServerReply.Result(pRequest, m_pServer.State.Season);
		}

		#region Scores

		/// <summary>
		/// A score of an earlier season no longer counts.
		/// </summary>
		private int SeasonScore(PlayerRecord pPlayer)
		{
			return pPlayer.HasScore && pPlayer.ScoreSeason == m_pServer.State.Season ? pPlayer.BestScore : 0;
		}

		private bool IsRanked(PlayerRecord pPlayer)
		{
			return pPlayer.HasScore && pPlayer.ScoreSeason == m_pServer.State.Season;
		}

		private int Compare(PlayerRecord pA, PlayerRecord pB)
		{
			int iCompare = SeasonScore(pB).CompareTo(SeasonScore(pA));
			if (iCompare == 0)
			{
				iCompare = (IsRanked(pA) ? pA.BestScoreTime : long.MaxValue).CompareTo(IsRanked(pB) ? pB.BestScoreTime : long.MaxValue);
			}
			return iCompare != 0 ? iCompare : pA.Id.CompareTo(pB.Id);
		}

		private ServerReply AddScore(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			if (!pRequest.Has("score"))
			{
				return ServerReply.Error(400, "MISSING_SCORE");
			}

			string sName = pRequest.Get("player_name", string.Empty);
			if (sName.Length > 0)
			{
				pPlayer.Name = sName;
			}
			string sImageUrl = pRequest.Get("image_url", string.Empty);
			if (sImageUrl.Length > 0)
			{
				pPlayer.ImageUrl = sImageUrl;
			}
			int iCountry = pRequest.GetInt("player_country");
			if (iCountry > 0)
			{
				pPlayer.CountryId = iCountry;
			}

			int iScore = pRequest.GetInt("score");
			if (!IsRanked(pPlayer) || iScore > pPlayer.BestScore)
			{
				pPlayer.HasScore = true;
				pPlayer.ScoreSeason = m_pServer.State.Season;
				pPlayer.BestScore = iScore;
				pPlayer.BestScoreTime = ServerState.Now();
				pPlayer.BestRunJson = pRequest.Get("best_run_json", string.Empty);
			}
			m_pServer.Changed();

			List<PlayerRecord> lBoard = GlobalBoard();
			return ServerReply.Result(pRequest, new JsonObject
			{
				["best"] = pPlayer.BestScore,
				["rank"] = lBoard.IndexOf(pPlayer) + 1,
			});
		}

		#endregion
		#region Boards

		private List<PlayerRecord> GlobalBoard()
		{
			List<PlayerRecord> lBoard = new List<PlayerRecord>();
			foreach (PlayerRecord pPlayer in m_pServer.State.Players.Values)
			{
				if (IsRanked(pPlayer))
				{
					lBoard.Add(pPlayer);
				}
			}
			lBoard.Sort(Compare);
			return lBoard;
		}

		/// <summary>
		/// The players who play among pPlayer's Facebook friends, or who have pPlayer among theirs.
		/// </summary>
		private List<PlayerRecord> Friends(PlayerRecord pPlayer)
		{
			List<PlayerRecord> lFriends = new List<PlayerRecord>();
			foreach (PlayerRecord pOther in m_pServer.State.Players.Values)
			{
				if (pOther != pPlayer && ((pOther.FbId.Length > 0 && pPlayer.FriendFbIds.Contains(pOther.FbId)) || (pPlayer.FbId.Length > 0 && pOther.FriendFbIds.Contains(pPlayer.FbId))))
				{
					lFriends.Add(pOther);
				}
			}
			lFriends.Sort(Compare);
			return lFriends;
		}

		private JsonObject Row(PlayerRecord pPlayer, int iRank)
		{
			return new JsonObject
			{
				["PlayerId"] = pPlayer.Id,
				["Name"] = pPlayer.Name,
				["ImageUrl"] = pPlayer.ImageUrl,
				["FbId"] = pPlayer.FbId,
				["CountryId"] = pPlayer.CountryId,
				["BestRun"] = SeasonScore(pPlayer),
				["BestRunJson"] = IsRanked(pPlayer) ? pPlayer.BestRunJson : string.Empty,
				["Season"] = m_pServer.State.Season,
				["Rank"] = iRank,
			};
		}

		private JsonArray Page(List<PlayerRecord> lBoard, int iOffset, int iLimit)
		{
			JsonArray pRows = new JsonArray();
			iOffset = Math.Max(0, iOffset);
			for (int i = iOffset; i < lBoard.Count && i < iOffset + iLimit; i++)
			{
				pRows.Add(Row(lBoard[i], i + 1));
			}
			return pRows;
		}

		private ServerReply RequestGlobalLeaderboard(ServerRequest pRequest)
		{
			return ServerReply.Result(pRequest, Page(GlobalBoard(), pRequest.GetInt("offset"), pRequest.GetInt("limit", 100)));
		}

		/// <summary>
		/// "Find me": limit rows around the player's place (the top rows when the player has no score).
		/// </summary>
		private ServerReply RequestGlobalLeaderboardWithPlayer(ServerRequest pRequest)
		{
			List<PlayerRecord> lBoard = GlobalBoard();
			int iLimit = pRequest.GetInt("limit", 12);
			int iPlace = lBoard.IndexOf(m_pServer.FindPlayer(pRequest));
			int iOffset = iPlace < 0 ? 0 : Math.Max(0, Math.Min(iPlace - iLimit / 2, lBoard.Count - iLimit));
			return ServerReply.Result(pRequest, Page(lBoard, iOffset, iLimit));
		}

		/// <summary>
		/// The player and the friends who play, ranked among themselves.
		/// </summary>
		private ServerReply RequestFriendsLeaderboard(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			List<PlayerRecord> lBoard = Friends(pPlayer);
			lBoard.Add(pPlayer);
			lBoard.Sort(Compare);
			return ServerReply.Result(pRequest, Page(lBoard, pRequest.GetInt("offset"), pRequest.GetInt("limit", 25)));
		}

		#endregion
		#region Friends

		/// <summary>
		/// friends_json: [{"name","fbid","url"}…]; the reply is the number of them who play.
		/// </summary>
		private ServerReply SaveFacebookFriends(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}

			JsonArray pFriends;
			try
			{
				pFriends = JsonNode.Parse(pRequest.Get("friends_json", "[]")) as JsonArray;
			}
			catch (JsonException)
			{
				pFriends = null;
			}
			if (pFriends == null)
			{
				return ServerReply.Error(400, "INVALID_FRIENDS_JSON");
			}

			pPlayer.FriendFbIds.Clear();
			foreach (JsonNode pFriend in pFriends)
			{
				JsonValue pFbId = pFriend is JsonObject ? pFriend["fbid"] as JsonValue : null;
				string sFbId = pFbId != null ? pFbId.ToString() : string.Empty;
				if (sFbId.Length > 0 && !pPlayer.FriendFbIds.Contains(sFbId))
				{
					pPlayer.FriendFbIds.Add(sFbId);
				}
			}
			m_pServer.Changed();
			return ServerReply.Result(pRequest, Friends(pPlayer).Count);
		}

		private ServerReply RequestFriends(ServerRequest pRequest)
		{
			PlayerRecord pPlayer = m_pServer.FindPlayer(pRequest);
			if (pPlayer == null)
			{
				return ServerReply.Error(404, "PLAYER_NOT_FOUND");
			}
			List<PlayerRecord> lFriends = Friends(pPlayer);
			return ServerReply.Result(pRequest, Page(lFriends, 0, lFriends.Count));
		}

		#endregion
	}
}
