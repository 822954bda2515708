// Stand-in for the game's own web server: a purchase announced before it is paid (ProcessCreatePreorder).
namespace GameServer
{
	public class Preorder
	{
		public int Id;
		public int PlayerId;
		public string Store;
		public string ProductName;
		public string Payload;
		public long Created;
	}
}
