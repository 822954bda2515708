/// <summary>
/// The device's local notification slots: the ids under which the game schedules its local messages (one
/// message a slot, so at most this many are scheduled).
/// </summary>
public static class NotificationServices
{
	public static readonly string[] PUSH_MESSAGES = { "LocalPushMessage1", "LocalPushMessage2", "LocalPushMessage3" };
}
