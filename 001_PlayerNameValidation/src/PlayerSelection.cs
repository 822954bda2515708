/// <summary>
/// The character chosen on the character screen (a CharacterName value), kept for the next game
/// scene; -1 while none was chosen, so the player keeps its own default.
/// </summary>
public static class PlayerSelection
{
	static int m_iPlayerSelected = -1;

	public static int PlayerSelected
	{
		get { return m_iPlayerSelected; }
		set { m_iPlayerSelected = value; }
	}
}
