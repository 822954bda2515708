// Stand-in for the Facebook SDK for Unity: Facebook.Unity.IAppInviteResult, the answer to an app invite.
namespace Facebook.Unity
{
	public interface IAppInviteResult : IResult
	{
	}
}
