// Stand-in for the Unity engine: UnityEngine.SkinnedMeshRenderer (no mesh is skinned or drawn).
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
	}
}
