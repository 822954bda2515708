// Stand-in for the Unity engine: UnityEngine.CapsuleCollider (a capsule of radius and height along an axis: 0 X, 1 Y, 2 Z).
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center;
		[SerializeField]
		private float m_Radius = 0.5f;
		[SerializeField]
		private float m_Height = 2f;
		[SerializeField]
		private int m_Direction = 1;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		internal override Bounds ComputeBounds()
		{
			// The radius follows the larger scale across the axis, the height the scale along it.
			Vector3 vScale = Abs(transform.lossyScale);
			int iAxis = m_Direction < 0 || m_Direction > 2 ? 1 : m_Direction;
			float fCross = Math.Max(vScale[(iAxis + 1) % 3], vScale[(iAxis + 2) % 3]);
			float fRadius = Math.Abs(m_Radius) * fCross;
			Vector3 vHalf = new Vector3(fRadius, fRadius, fRadius);
			vHalf[iAxis] = Math.Max(Math.Abs(m_Height) * vScale[iAxis] * 0.5f, fRadius);
			return WorldBox(m_Center, vHalf);
		}
	}
}
