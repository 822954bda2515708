// Stand-in for the Facebook SDK for Unity: Facebook.Unity.OGActionType, the action of an app request
// (send an object, ask for one, take a turn). The game converts its own request-type names to it by name.
namespace Facebook.Unity
{
	public enum OGActionType
	{
		SEND,
		ASKFOR,
		TURN
	}
}
