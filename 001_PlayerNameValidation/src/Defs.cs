/// <summary>
/// Build constants of the game (identity, version and download limits). The game server's address
/// is not here: it is the server list URL set on GameWebService.
/// </summary>
public static class Defs
{
	#region Build

	public const string SKU = "runner";
	public const string PACKAGE_NAME = "com.example.runner";
	public const int GAME_VERSION_NUMBER = 1;
	public const string VERSION_NAME = "1.0.0";

	#endregion
	#region Downloads

	/// <summary>
	/// Attempts per settings file before its download is given up.
	/// </summary>
	public const int DOWNLOAD_MAX_ATTEMPTS_XML = 3;

	/// <summary>
	/// Body the server sends for a settings file it does not have.
	/// </summary>
	public const string SERVER_RESPONSE_ERROR_NO_DATA = "SERVER_RESPONSE_ERROR_NO_DATA";

	#endregion
}
