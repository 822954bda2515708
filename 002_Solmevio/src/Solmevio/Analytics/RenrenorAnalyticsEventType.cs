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
		Other
	}
}
