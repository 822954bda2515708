// Stand-in for the Google Play Games plug-in: GooglePlayGames.BasicApi.Events.IEventsClient, the player's
// event counters.
namespace GooglePlayGames.BasicApi.Events
{
	public interface IEventsClient
	{
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}
}
