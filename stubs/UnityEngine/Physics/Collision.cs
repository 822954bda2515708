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
	}
}
