// Stand-in for the Unity engine: UnityEngine.Renderer. Draws nothing; keeps enabled and materials,
// reports bounds at the transform and isVisible when an enabled camera's view holds the bounds.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private bool m_Enabled = true;
		[SerializeField]
		private Material m_SharedMaterial;
		private Material m_pInstanceMaterial;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public bool isVisible
		{
			get { return m_Enabled && gameObject.activeInHierarchy && Camera.AnySees(bounds); }
		}

		// The first read makes this renderer's own copy of the shared material, as in Unity.
		public Material material
		{
			get
			{
				if (m_pInstanceMaterial == null)
				{
					m_pInstanceMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
					m_pInstanceMaterial.name = (m_SharedMaterial != null ? m_SharedMaterial.name : m_pInstanceMaterial.name) + " (Instance)";
				}
				return m_pInstanceMaterial;
			}
			set { m_pInstanceMaterial = value; }
		}
	}
}
