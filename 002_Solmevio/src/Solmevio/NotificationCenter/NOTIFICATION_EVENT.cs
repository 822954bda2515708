namespace Solmevio.NotificationCenter
{
	/// <summary>
	/// OnSetItems is zero, so it is the default event.
	/// </summary>
	public enum NOTIFICATION_EVENT
	{
		OnSetItems,
		OnItemChangedRead,
		OnItemIgnored,

		/// <summary>
		/// Notifications arrived and at least one is unread.
		/// </summary>
		NEW,

		/// <summary>
		/// The last unread notification was read or deleted.
		/// </summary>
		READ_ALL,

		/// <summary>
		/// The notification list was emptied.
		/// </summary>
		CLEAR_ALL,

		NOTIFICATION_ALL_ITEM = OnSetItems,
		NOTIFICATION_ITEM_IGNORED = OnItemIgnored,
		NOTIFICATION_ADD_ITEM = NEW,
	}
}
