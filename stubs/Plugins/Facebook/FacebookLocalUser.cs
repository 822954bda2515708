// Stand-in for the Facebook service: one user of the stand-in's local account (the player or a friend).
namespace Facebook.Unity
{
	internal sealed class FacebookLocalUser
	{
		internal FacebookLocalUser(string sId, string sName, string sPictureUrl)
		{
			Id = sId;
			Name = sName;
			PictureUrl = sPictureUrl;
		}

		internal string Id { get; private set; }

		internal string Name { get; private set; }

		internal string PictureUrl { get; private set; }
	}
}
