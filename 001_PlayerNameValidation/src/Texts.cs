/// <summary>
/// Texts looked up by key: Lokaki.GetText(Enum) reads the text whose key is the member's name.
/// </summary>
public static class Texts
{
	public enum TEXT_ID
	{
		LBL_LOGIN_ALERT,
		OPTIONS_SELECT_NAME,
		GEN_SYNC_TEXT_03,
	}
}
