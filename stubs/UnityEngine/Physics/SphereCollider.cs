// Stand-in for the Unity engine: UnityEngine.SphereCollider (a sphere of radius around center; the largest scale axis scales it).
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center;
		[SerializeField]
		private float m_Radius = 0.5f;

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		internal override Bounds ComputeBounds()
		{
			Vector3 vScale = Abs(transform.lossyScale);
			float fRadius = Math.Abs(m_Radius) * Math.Max(vScale.x, Math.Max(vScale.y, vScale.z));
			return WorldBox(m_Center, new Vector3(fRadius, fRadius, fRadius));
		}
	}
}
