using Solmevio.Trigger;

/// <summary>
/// An achievement the achievements manager follows: the trigger event it listens to, and what it does when
/// that event fires.
/// </summary>
public interface IRenrenorAchievement
{
	string EventName { get; }

	void OnEventTriggered(RenrenorTriggerEvent pEvent);
}
