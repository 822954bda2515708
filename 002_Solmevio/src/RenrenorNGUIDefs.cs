/// <summary>
/// Trigger keys raised through RenrenorTriggerManager by every UIRenrenorPanel (windows, popups,
/// frames) as it goes through its life cycle; the panel is the event's parameter 0, and a handler
/// may Cancel() the event to keep the handlers after it from hearing it.
/// </summary>
public static class RenrenorNGUIDefs
{
	public const string EVENT_PANEL_ON_WAKE = "RENRENOR_NGUI_PANEL_ON_WAKE";
	public const string EVENT_PANEL_AFTER_WAKE = "RENRENOR_NGUI_PANEL_AFTER_WAKE";
	public const string EVENT_PANEL_ON_SLEEP = "RENRENOR_NGUI_PANEL_ON_SLEEP";
	public const string EVENT_PANEL_ON_CLOSE = "RENRENOR_NGUI_PANEL_ON_CLOSE";
}
