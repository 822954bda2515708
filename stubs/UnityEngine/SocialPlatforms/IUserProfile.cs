// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.IUserProfile, a player of a social platform.
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }

		string id { get; }
	}
}
