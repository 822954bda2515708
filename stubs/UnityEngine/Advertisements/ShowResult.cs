// Stand-in for the Unity service: UnityEngine.Advertisements.ShowResult, how an ad ended.
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
