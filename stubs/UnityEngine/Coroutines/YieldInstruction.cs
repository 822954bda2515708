// Stand-in for the Unity engine: UnityEngine.YieldInstruction (base of the engine's coroutine waits).
namespace UnityEngine
{
	public class YieldInstruction
	{
	}
}
