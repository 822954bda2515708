// Stand-in for the Unity engine: internal, the state behind a Scene handle (a loaded or unloaded scene).
namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		internal int m_iHandle;
		internal string m_sName;
		internal int m_iBuildIndex;
		internal bool m_bLoaded;
	}
}
