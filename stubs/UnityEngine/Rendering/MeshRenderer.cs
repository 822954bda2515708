// Stand-in for the Unity engine: UnityEngine.MeshRenderer (no mesh is drawn).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
