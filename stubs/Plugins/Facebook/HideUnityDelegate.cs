// Stand-in for the Facebook SDK for Unity: Facebook.Unity.HideUnityDelegate, told when a Facebook dialog
// hides or shows the game again.
namespace Facebook.Unity
{
	public delegate void HideUnityDelegate(bool isUnityShown);
}
