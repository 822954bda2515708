namespace Solmevio.Trigger
{
	/// <summary>
	/// How long a handler added with RenrenorTriggerManager.AddEvent stays registered.
	/// </summary>
	public enum TRIGGER_TIMING
	{
		ALWAYS,
		ONCE,
	}
}
