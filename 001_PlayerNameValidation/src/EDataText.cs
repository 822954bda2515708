/// <summary>
/// Ids of the notification center's texts (Lokakit 331-335); the member name is also the text's key.
/// </summary>
public enum EDataText
{
	TXT_NOTIFICATION_EXPAND = 331,
	TXT_NOTIFICATIONS_DELETE_MESSAGE = 332,
	TXT_NOTIFICATIONS_DELETE_NO = 333,
	TXT_NOTIFICATIONS_DELETE_YES = 334,
	TXT_NOTIFICATIONS_TITLE = 335,
}
