// Stand-in for the Facebook SDK for Unity: Facebook.Unity.IResult, the answer to an SDK call.
namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }

		string RawResult { get; }

		bool Cancelled { get; }
	}
}
