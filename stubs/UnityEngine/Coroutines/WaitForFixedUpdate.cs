// Stand-in for the Unity engine: UnityEngine.WaitForFixedUpdate (resumes after the next physics step).
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
