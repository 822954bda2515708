namespace Solmevio.PlayerSegmentSystem
{
	/// <summary>
	/// Segment tags the game checks by name (PlayerSegmentSystem.HasTag(tag.ToString())).
	/// </summary>
	public enum GAME_SEGMENT_TAGS
	{
		GameplayTutorial,
		NewbiePlayer,
	}
}
