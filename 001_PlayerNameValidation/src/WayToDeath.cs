/// <summary>
/// How the runner died: fell below the platforms, or lost the last life to an obstacle.
/// </summary>
public enum WayToDeath
{
	PlatformFall,
	NoLives,
}
