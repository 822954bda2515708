// Stand-in for the Unity engine: UnityEngine.Collision (what OnCollisionEnter/Stay/Exit receive: the other collider).
namespace UnityEngine
{
	public class Collision
	{
		private readonly Collider m_pCollider;

		internal Collision(Collider pOther)
		{
			m_pCollider = pOther;
		}

		public Collider collider { get { return m_pCollider; } }
		public Rigidbody rigidbody { get { return m_pCollider != null ? m_pCollider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return m_pCollider != null ? m_pCollider.gameObject : null; } }

		public Transform transform
		{
			get
			{
				Rigidbody pBody = rigidbody;
				if (pBody != null)
				{
					return pBody.transform;
				}
				return m_pCollider != null ? m_pCollider.transform : null;
			}
		}
	}
}
