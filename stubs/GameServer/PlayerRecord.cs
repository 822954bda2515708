// Stand-in for the game's own web server: what it keeps of one player (saved progress, leaderboard
// score, Facebook friends, tags and the messages and rewards already handled).
using System.Collections.Generic;

namespace GameServer
{
	public class PlayerRecord
	{
		public int Id;
		public long Created;

		/// <summary>
		/// The latest save the client sent (SaveDataManager JSON), with profile.PlayerId = Id.
		/// </summary>
		public string Progress;

		public string Name = string.Empty;
		public string ImageUrl = string.Empty;
		public int CountryId;
		public string FbId = string.Empty;

		public int ScoreSeason;
		public bool HasScore;
		public int BestScore;
		public long BestScoreTime;
		public string BestRunJson = string.Empty;

		public List<string> FriendFbIds = new List<string>();
		public List<string> Tags = new List<string>();
		public string Segments = string.Empty;
		public string InstalledApps = string.Empty;
		public List<string> CrashReports = new List<string>();
		public List<int> ReadNotifications = new List<int>();
		public List<int> CollectedRewards = new List<int>();
	}
}
