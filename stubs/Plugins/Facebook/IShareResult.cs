// Stand-in for the Facebook SDK for Unity: Facebook.Unity.IShareResult, the answer to a shared link.
namespace Facebook.Unity
{
	public interface IShareResult : IResult
	{
	}
}
