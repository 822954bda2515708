namespace Solmevio.Analytics
{
	/// <summary>
	/// None is zero, so it is the default event type.
	/// </summary>
	public enum RenrenorAnalyticsEventType
	{
		None,
		Design,
		Business,
		Progression,
		Resource,
		Error,
		Other,

		// Spellings used by the game.
		DESIGN = Design,
		BUSINESS = Business,
		PROGRESSION = Progression,
		RESOURCE = Resource,
		ERROR = Error,
		// Player interactions carry a design event id ("Flow:Action:Name"), so they are design events.
		UserInteraction = Design
	}
}
