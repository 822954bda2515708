// Stand-in for the Unity engine: UnityEngine.Rigidbody (a body moved by Physics each fixed step: gravity, velocity
// and forces; it does not rotate).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		[SerializeField]
		private float m_fMass = 1f;
		[SerializeField]
		private bool m_bUseGravity = true;
		[SerializeField]
		private bool m_bIsKinematic;
		private Vector3 m_vVelocity;
		// Pending until the next step, as forces are in the engine: acceleration (per second) and velocity change.
		private Vector3 m_vAcceleration;
		private Vector3 m_vVelocityChange;

		public Rigidbody()
		{
			Physics.Register(this);
		}

		public Vector3 velocity
		{
			get { return m_vVelocity; }
			set { m_vVelocity = value; }
		}

		public float mass
		{
			get { return m_fMass; }
			set { m_fMass = value > 1e-7f ? value : 1e-7f; }
		}

		public bool useGravity
		{
			get { return m_bUseGravity; }
			set { m_bUseGravity = value; }
		}

		public bool isKinematic
		{
			get { return m_bIsKinematic; }
			set { m_bIsKinematic = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force:
					m_vAcceleration += force / m_fMass;
					break;
				case ForceMode.Acceleration:
					m_vAcceleration += force;
					break;
				case ForceMode.Impulse:
					m_vVelocityChange += force / m_fMass;
					break;
				case ForceMode.VelocityChange:
					m_vVelocityChange += force;
					break;
			}
		}

		// Applies gravity and the pending forces for one step of fDt seconds.
		internal void Integrate(float fDt, Vector3 vGravity)
		{
			Vector3 vAcceleration = m_vAcceleration;
			if (m_bUseGravity)
			{
				vAcceleration += vGravity;
			}
			m_vVelocity += vAcceleration * fDt + m_vVelocityChange;
			ClearForces();
		}

		internal void ClearForces()
		{
			m_vAcceleration = Vector3.zero;
			m_vVelocityChange = Vector3.zero;
		}

		internal bool IsSimulated()
		{
			return this != null && gameObject.activeInHierarchy;
		}
	}
}
