namespace Solmevio.NotificationCenter
{
	/// <summary>
	/// OnSetItems is zero, so it is the default event.
	/// </summary>
	public enum NOTIFICATION_EVENT
	{
		OnSetItems,
		OnItemChangedRead,
		OnItemIgnored
	}
}
