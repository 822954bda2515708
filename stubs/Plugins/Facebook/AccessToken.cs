// Stand-in for the Facebook SDK for Unity: Facebook.Unity.AccessToken, the session of a logged-in user.
namespace Facebook.Unity
{
	public class AccessToken
	{
		internal AccessToken(string sTokenString, string sUserId)
		{
			TokenString = sTokenString;
			UserId = sUserId;
		}

		internal string TokenString { get; private set; }

		public string UserId { get; private set; }
	}
}
