// Stand-in for the game's own web server: a transfer code that lets another device take over a
// player's account ("active" until it is used on another device or cancelled).
namespace GameServer
{
	public class AccountCode
	{
		public const string ACTIVE = "active";
		public const string USED = "used";
		public const string INACTIVE = "inactive";

		public string Code;
		public int PlayerId;
		public string Status;
		public long Created;
	}
}
