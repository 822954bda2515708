/// <summary>
/// Entry point of the server-driven settings (ServerDefs file), shared by the whole game.
/// </summary>
public static class GameServerDefs
{
	private static GameSettingsData m_pData;

	public static GameSettingsData GetData()
	{
		if (m_pData == null)
		{
			m_pData = new GameSettingsData();
		}
		return m_pData;
	}
}
