// Stand-in for the Unity engine: UnityEngine.UI.Graphic, the base of drawn uGUI elements (draws nothing).
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
	}
}
