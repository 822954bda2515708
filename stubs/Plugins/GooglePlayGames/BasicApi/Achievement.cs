// Stand-in for the Google Play Games plug-in: GooglePlayGames.BasicApi.Achievement, the player's state of one
// achievement (steps for an incremental one).
namespace GooglePlayGames.BasicApi
{
	public class Achievement
	{
		internal Achievement(string sId, bool bUnlocked, bool bRevealed, int iCurrentSteps, int iTotalSteps)
		{
			Id = sId;
			IsUnlocked = bUnlocked;
			IsRevealed = bRevealed;
			CurrentSteps = iCurrentSteps;
			TotalSteps = iTotalSteps;
		}

		public string Id { get; private set; }

		public bool IsUnlocked { get; private set; }

		public bool IsRevealed { get; private set; }

		public int CurrentSteps { get; private set; }

		public int TotalSteps { get; private set; }
	}
}
